/*
 * Flies toward the item on a target tile: for the first chaseTargetTime seconds it moves straight
 * along Vector3.back, then it homes in each frame. Once within 0.25 units it deactivates and
 * spawns an impact effect. The callback runs only when the target item is an Egg.
 */
using System;
using ZALVALIX;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace DI
{
	public class Bullet : MonoBehaviour
	{
		[SerializeField]
		[ReadOnly]
		private Ground target;

		private Action callback;

		public float speed = 5;
		public float chaseTargetTime = .1f;
		private const float offset = 1;

		private float flyedTime;

		public void SetTarget(Ground target, Action callback)
		{
			this.target = target;
			this.callback = callback;
			// Resetting the timer makes every new target start with the straight backward phase
			// again.
			flyedTime = 0;
		}

		private void Update()
		{
			if (target)
			{
				flyedTime += Time.deltaTime;
				// A tile whose item moved or merged away ends the flight, as a hit on a non-egg does.
				if (target.groundItem == null)
				{
					gameObject.SetActive(false);
					return;
				}
				// Aims 1 unit above the target tile's item.
				var des = target.groundItem.transform.position + Vector3.up * offset;
				var differenceVector = des - transform.position;
				differenceVector.Normalize();

				// With speed 5 and deltaTime 0.02 the bullet moves 0.1 units per frame. For the
				// first 0.1 seconds it moves backward, not toward des.
				transform.position += (flyedTime < chaseTargetTime ? Vector3.back : differenceVector) * Time.deltaTime * speed;

				// A distance of 0.25 or less counts as a hit. A hit on a tile holding a non-egg
				// item still shows the impact but skips the callback.
				if (Vector3.Distance(transform.position, des) <= .25f)
				{
					gameObject.SetActive(false);
					Pool.GetPool(PoolList.DragonImpact, des, Quaternion.identity);
					var egg = target.groundItem as Egg;
					if (egg == null) return;

					if (callback == null) return;
					callback.Invoke();
				}
			}
		}
	}
}
