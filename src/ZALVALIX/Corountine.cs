using System.Collections;
using UnityEngine;

namespace ZALVALIX
{
	public static class Corountine
	{
		public static Coroutine Invoke(IEnumerator routine, MonoBehaviour mono)
		{
			return mono.StartCoroutine(routine);
		}
	}
}
