using UnityEngine;
using ZALVALIX;

namespace DI
{
	public class HealthManager : Singleton<HealthManager>
	{
		[SerializeField] private Health healthPrefab;

		public Health CreateHealth(int maxHealth, Vector3 offset, Transform parent)
		{
			var health = Instantiate(healthPrefab, parent);
			health.transform.localPosition = offset;
			health.maxHealth = maxHealth;
			health.health = maxHealth;
			return health;
		}
	}
}
