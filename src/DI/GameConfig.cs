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
			public int freeEggTime = 5;
			public int maxOfflineEggs = 10;
			public int startExperience = 5;
		}

		[Serializable]
		public class DameDisplayerData
		{
			public float startOffset;
			public float distance = 1;
			public float moveDuration = 0.5f;
		}

		public ItemData itemData;
		public UIData uIData;
		public DameDisplayerData dameDisplayer;
	}
}
