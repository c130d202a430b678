using System;
using System.Collections;
using UnityEngine;

namespace ZALVALIX
{
	public static class Delegate
	{
		public static void Schedule(MonoBehaviour mono, float delay, Action action)
		{
			mono.StartCoroutine(ISchedule(delay, action, null, () => false));
		}

		/// <summary>
		/// After the delay, waits while wait holds, then runs start and at once show.
		/// </summary>
		public static void QueueSchedule(MonoBehaviour mono, float delay, Action show, Action start, Func<bool> wait)
		{
			mono.StartCoroutine(ISchedule(delay, show, start, wait));
		}

		private static IEnumerator ISchedule(float delay, Action action, Action start, Func<bool> wait)
		{
			yield return new WaitForSeconds(delay);
			while (wait())
			{
				yield return null;
			}
			if (start != null) start.Invoke();
			action.Invoke();
		}
	}
}
