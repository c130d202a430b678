using System;
using UnityEngine;
using ZALVALIX;

namespace DI
{
	public class GameConfig : ScriptableSingleton<GameConfig>
	{
		[Serializable]
		public class ItemData
		{
			public Vector3 dragonOffset;
			public Vector3 eggOffset;
			/// <summary>
			/// The prefabs, indexed by kind.
			/// </summary>
			public Egg[] Eggs;
			public Dragon[] Dragons;
		}

		[Serializable]
		public class UIData
		{
			/// <summary>
			/// Minutes for one free egg.
			/// </summary>
			public int freeEggTime;
			public int maxOfflineEggs;
			public int startExperience;
		}

		[Serializable]
		public class DameDisplayerData
		{
			public float startOffset;
			public float distance;
			public float moveDuration;
		}

		public ItemData itemData;
		public UIData uIData;
		public DameDisplayerData dameDisplayer;
	}
}
