using System.Collections.Generic;
using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// Plays the clip of each AudioList, in the list's order.
	/// </summary>
	public class Audio : Singleton<Audio>
	{
		[SerializeField] private AudioSource source;
		[SerializeField] private List<AudioClip> clips;

		public static void Play(AudioList audio)
		{
			instance.source.PlayOneShot(instance.clips[(int)audio]);
		}
	}
}
