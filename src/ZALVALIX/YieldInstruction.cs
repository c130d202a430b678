using System;
using UnityEngine;

namespace ZALVALIX
{
	public static class YieldInstruction
	{
		/// <summary>
		/// Runs step each frame with t from 0 to 1 over the duration, then lets the routine go on.
		/// </summary>
		public class WhileLoop : CustomYieldInstruction
		{
			private readonly float duration;
			private readonly Action<float> step;
			private readonly float startTime;

			public WhileLoop(float duration, Action<float> step)
			{
				this.duration = duration;
				this.step = step;
				startTime = Time.time;
			}

			public override bool keepWaiting
			{
				get
				{
					float t = duration > 0 ? Mathf.Clamp01((Time.time - startTime) / duration) : 1;
					step.Invoke(t);
					return t < 1;
				}
			}
		}
	}
}
