/*
 * Makes an egg on a tile take damage from taps and hatch into a dragon. SetHatches must run first:
 * it chooses the dragon and creates a health bar tied to the tile's saved currentHealth. Each
 * accepted tap computes damage from upgrade levels and defense, then shows a floating number on
 * the UI canvas. At zero health the egg spawns the dragon once, notifies UI and OnHatches, and
 * destroys itself.
 */
using System;
using DG.Tweening;
using ZALVALIX;
using UnityEngine;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;
using Sirenix.OdinInspector;

namespace DI
{
	public class Egg : GroundItem
	{
		public Health Health;

		[FoldoutGroup("Stats")]
		public int startHealth;
		[FoldoutGroup("Stats")]
		public int defense;
		[FoldoutGroup("Stats")]
		public int startCost;

		[Sirenix.OdinInspector.ReadOnly]
		[SerializeField]
		private int dragonId;
		public Action<Egg, Dragon> OnHatches;

		private float birthTime;
		[SerializeField]
		[ZALVALIX.ReadOnly]
		private bool cracked;

		public override Vector3 Offset() => ScriptableSingleton<GameConfig>.instance.itemData.eggOffset;

		public void SetHatches(int dragonId)
		{
			this.dragonId = dragonId;
			// The bar is created with startHealth and then set to the saved value. onValueChanged
			// writes every change back to the tile data.
			Health = HealthManager.instance.CreateHealth(startHealth, Vector3.zero, transform);
			Health.health = ground.data.currentHealth;
			Health.onValueChanged = UpdateHealthData;
			Singleton<TutorialManager>.instance.SetHealthLayer(Health);
		}

		private void UpdateHealthData(int newHealth)
		{
			ground.data.currentHealth = newHealth;
		}

		public override void OnPointerDown()
		{
			base.OnPointerDown();
			OnTouch();
		}

		private float delayAttack = 0.5f;


		private void OnEnable()
		{
			birthTime = Time.realtimeSinceStartup;
		}

		public void OnTouch()
		{
			// A tap is ignored when any of these hold: no health bar yet, egg taps blocked by the
			// tutorial, no hatch listener, or less than 0.5 seconds since the egg was enabled.
			if (Health == null || Singleton<TutorialManager>.instance.BlockEggBtn || OnHatches == null || Time.realtimeSinceStartup < birthTime + delayAttack) return;

			Audio.Play(AudioList.EggCrack);
			DameCallback();
		}

		private void DameCallback()
		{
			int dame = UpgradeManager.instance.dameSkill.currentLevelValue;
			int critical = UpgradeManager.instance.criticalSkill.currentLevelValue;
			// With dame 10 and defense 25, floor(2.5) is 2, giving 1 + 8 = 9. A crit doubles this
			// to 18, and the random factor gives about 13.5 to 22.5 before rounding.
			int dealtDame = 1 + (dame - Int.floor(dame * defense / 100f));
			bool crit = UnityEngine.Random.Range(0, 100) < critical;
			dealtDame = Int.clamp(dealtDame, 1, int.MaxValue);
			dealtDame = dealtDame * (crit ? 2 : 1);
			dealtDame = Int.round(dealtDame * Random.Range(.75f, 1.25f));

			Health.health -= dealtDame;

			var damePool = Pool.GetPool<DameDisplayer>(PoolList.DameDisplayer, true);
			damePool.transform.SetParent(UI.instance.transform, false);
			damePool.SetDigits(dealtDame, crit);
			Vector2 viewport = Camera.main.WorldToViewportPoint(this.transform.position);
			RectTransform rt = damePool.GetComponent<RectTransform>();
			RectTransform CanvasRect = UI.instance.GetComponent<RectTransform>();
			// Viewport 0..1 is mapped to canvas coordinates centred on the canvas. For example, x
			// 0.75 on a 1080-wide canvas gives 810 - 540 = 270.
			Vector2 WorldObject_ScreenPosition = new Vector2(
			((viewport.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
			((viewport.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));
			rt.anchoredPosition = WorldObject_ScreenPosition;
			rt.position += Vector3.up * GameConfig.instance.dameDisplayer.startOffset;
			rt.DOMoveY(rt.position.y + GameConfig.instance.dameDisplayer.distance, GameConfig.instance.dameDisplayer.moveDuration);
			if (Singleton<TutorialManager>.instance.IsTutorial)
			{
				Singleton<TutorialManager>.instance.HideCursor();
			}
			transform.DOShakeScale(.15f, .15f, 0, 0f, true);
			// The cracked flag keeps taps during the 0.35-second destroy delay from hatching a
			// second dragon.
			if (Health.health <= 0 && !cracked)
			{
				cracked = true;
				var dragon = Instantiate(GameConfig.instance.itemData.Dragons[dragonId]);
				// The dragon starts at scale 0 and grows to the prefab's z scale over 0.25
				// seconds.
				dragon.transform.DOScale(0, 0);
				dragon.transform.DOScale(GameConfig.instance.itemData.Dragons[dragonId].transform.localScale.z, .25f);
				UI.instance.OnEggHatches(transform.position, dragonId);
				transform.DOScale(0, .35f);
				Destroy(gameObject, .35f);
				if (OnHatches != null)
				{
					OnHatches.Invoke(this, dragon);
				}
				Audio.Play(AudioList.Success);
			}
		}


	}
}
