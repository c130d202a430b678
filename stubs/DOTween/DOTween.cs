// Replacement for DOTween (DG.Tweening): a small working tween engine over the Unity stand-in,
// ticked each frame by its own behaviour. Only the shortcuts, ease and callback the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutBounce
	}

	public class Tween
	{
		internal readonly Transform target;
		private readonly float duration;
		private readonly Func<Func<float, float>, Action<float>> begin;
		private Action<float> apply;
		private Action onComplete;
		private Ease ease;
		private float elapsed;

		/// <summary>
		/// begin reads the start value (given the eased progress function) and gives the setter
		/// for a progress from 0 to 1. Duration 0 sets the end value at once.
		/// </summary>
		internal Tween(Transform target, float duration, Func<Func<float, float>, Action<float>> begin)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
			apply = begin(Eased);
			if (duration <= 0) apply(1);
			DOTweenComponent.Add(this);
		}

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tween OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		private float Eased(float t)
		{
			if (ease != Ease.OutBounce) return t;
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}

		/// <summary>
		/// Advances the tween; false once it is complete or its target is destroyed.
		/// </summary>
		internal bool Tick(float deltaTime)
		{
			if (target == null) return false;
			elapsed += deltaTime;
			float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
			apply(t);
			if (t < 1) return true;
			onComplete?.Invoke();
			return false;
		}
	}

	public static class ShortcutExtensions
	{
		private static Tween To(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
		{
			return new Tween(target, duration, eased =>
			{
				var from = get();
				var to = end(from);
				return t => set(from + (to - from) * eased(t));
			});
		}

		public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, from => endValue);
		}

		public static Tween DOMoveY(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, from => new Vector3(from.x, endValue, from.z));
		}

		public static Tween DOScale(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, from => Vector3.one * endValue);
		}

		public static Tween DOScaleY(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, from => new Vector3(from.x, endValue, from.z));
		}

		/// <summary>
		/// Shakes the scale by up to strength, dying out, and ends on the scale it started from.
		/// </summary>
		public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
		{
			return new Tween(target, duration, eased =>
			{
				var from = target.localScale;
				return t => target.localScale = t >= 1 ? from : from + Vector3.one * (strength * UnityEngine.Random.Range(-1f, 1f) * (fadeOut ? 1 - t : 1));
			});
		}
	}
}

namespace DG.Tweening.Core
{
	/// <summary>
	/// The behaviour that ticks every running tween once a frame.
	/// </summary>
	public class DOTweenComponent : MonoBehaviour
	{
		private static DOTweenComponent instance;
		private readonly List<Tween> tweens = new List<Tween>();

		internal static void Add(Tween tween)
		{
			if (instance == null) instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			instance.tweens.Add(tween);
		}

		private void Update()
		{
			foreach (var tween in tweens.ToList())
			{
				if (!tween.Tick(Time.deltaTime)) tweens.Remove(tween);
			}
		}
	}
}
