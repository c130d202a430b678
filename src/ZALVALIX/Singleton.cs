using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// The one T of the scene, found when first asked for, so a caller may come before T's Awake.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance;
			}
		}
	}
}
