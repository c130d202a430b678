using UnityEngine;
using ZALVALIX;

namespace DI
{
	public class ShopManager : Singleton<ShopManager>
	{
		[SerializeField] private GameObject notification;

		public void PushNotification()
		{
			notification.SetActive(true);
		}
	}
}
