using System;
using System.Collections.Generic;
using UnityEngine;
using ZALVALIX;

namespace DI
{
	/// <summary>
	/// The tiles: the first groundDatas.Count of them are unlocked, in order.
	/// </summary>
	public class Island : Singleton<Island>
	{
		public class Data : Serializable<Data>
		{
			/// <summary>
			/// One for each unlocked tile; a new save has START_GROUNDS empty ones.
			/// </summary>
			public List<Ground.Data> groundDatas = new List<Ground.Data>();

			public Data()
			{
				for (int i = 0; i < START_GROUNDS; i++)
				{
					groundDatas.Add(Ground.Data.Default);
				}
			}
		}

		private const int START_GROUNDS = 4;

		[SerializeField] private List<Ground> grounds;
		public PrestigeGround prestigeGround;

		public static Camera Camera
		{
			get { return UnityEngine.Camera.main; }
		}

		/// <summary>
		/// Every tile, the prestige spot not among them.
		/// </summary>
		public List<Ground> Grounds
		{
			get { return grounds; }
		}

		private int unlocked
		{
			get { return Serializable<Data>.instance.groundDatas.Count; }
		}

		private void Start()
		{
			for (int i = 0; i < grounds.Count; i++)
			{
				if (i < unlocked)
				{
					grounds[i].Show();
					grounds[i].LoadData(i);
				}
				else
				{
					grounds[i].Hide();
				}
			}
			prestigeGround.Hide();
		}

		public void ShowPrestige()
		{
			prestigeGround.Show();
		}

		public void HintSameType(Ground.Data data, Vector2Int position)
		{
			for (int i = 0; i < unlocked; i++)
			{
				if (grounds[i].Position != position && grounds[i].data == data)
				{
					grounds[i].highlightObject.SetActive(true);
				}
			}
		}

		public void HideHint()
		{
			grounds.ForEach(g => g.highlightObject.SetActive(false));
		}

		/// <summary>
		/// An item of that kind on the first empty unlocked tile, then onAdded; none empty: NoSlot.
		/// </summary>
		public void AddItem(Action onAdded, int itemId)
		{
			for (int i = 0; i < unlocked; i++)
			{
				if (grounds[i].data.itemId == -1)
				{
					grounds[i].CreateEgg(itemId);
					onAdded.Invoke();
					return;
				}
			}
			UI.instance.ShowNoSlot();
		}

		/// <summary>
		/// Unlocks the next tile and shows it in the NewLand popup; all unlocked: nothing.
		/// </summary>
		public void AddGround()
		{
			if (unlocked >= grounds.Count) return;

			Serializable<Data>.instance.groundDatas.Add(Ground.Data.Default);
			var ground = grounds[unlocked - 1];
			ground.Show();
			ground.LoadData(unlocked - 1);
			UI.instance.ShowNewLand(ground);
		}

		public void Select(Ground ground)
		{
			grounds.ForEach(g => g.crossHair.SetActive(g == ground));
		}
	}
}
