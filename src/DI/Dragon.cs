/*
 * Makes a tile item draggable with the mouse. OnMouseDown starts a drag unless the pointer is over
 * UI or early tutorial progress blocks it. It also sets the static isSomeItemMoving lock so only
 * one item moves at a time. Update follows the mouse until the button is released. OnPointerUp
 * then picks an outcome. A drop near the prestige ground removes the dragon. A tile with equal
 * data merges, a different tile swaps, and no tile sends the dragon home. Each outcome clears the
 * lock when its tween or coroutine on Island finishes.
 */
using System.Linq;
using DG.Tweening;
using ZALVALIX;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DI
{
	public class Dragon : GroundItem
	{
		[SerializeField]
		[Sirenix.OdinInspector.ReadOnly]
		private bool isDragging;

		/// <summary>
		/// Shared by every dragon. It is set on pointer down and cleared only at the end of the
		/// chosen drop outcome.
		/// </summary>
		public static bool isSomeItemMoving;

		private Vector3 lastPos;

		private const string HOVER_LAYER = "UI";

		private const string SWAP_LAYER = "Default";

		private const string LANDING_LAYER = "Land";

		private const float FIND_RADIUS = 15f;

		private Ground hitGround;

		private const float moveTweenDur = 0.25f;

		public override Vector3 Offset() => ScriptableSingleton<GameConfig>.instance.itemData.dragonOffset;

		public override bool IsTutorialProgress
		{
			get
			{
				int tutorialProgress = Serializable<TutorialManager.Data>.instance.tutorialProgress;
				// Dragging is blocked below progress 4. For example, progress 3 returns true and
				// OnMouseDown ignores the click.
				return tutorialProgress < 4;
			}
		}

		public override void OnPointerDown()
		{
			if (isDragging || isSomeItemMoving)
			{
				return;
			}

			isSomeItemMoving = true;
			Singleton<Island>.instance.ShowPrestige();
			Singleton<Island>.instance.HintSameType(this.ground.data, this.ground.Position);
			if (Singleton<TutorialManager>.instance.IsTutorial)
			{
				Singleton<TutorialManager>.instance.HideCursor();
			}

			isDragging = true;
			// The sorting layer changes for the drag. A return home ends on LANDING_LAYER, and a
			// swap lets the tile apply its own layer.
			spriteRenderer.sortingLayerName = HOVER_LAYER;
		}

		private void Update()
		{
			if (isDragging)
			{
				OnPointerMove();
				// The drag starts from OnMouseDown, but release is detected by polling. isDragging
				// is cleared first so OnPointerUp runs once.
				if (Input.GetMouseButtonUp(0))
				{
					isDragging = false;
					OnPointerUp();
				}
			}
		}

		private void OnMouseDown()
		{
			if (Bool.IsPointerOverUIObject(EventSystem.current))
			{
				return;
			}

			if (IsTutorialProgress)
			{
				return;
			}

			OnPointerDown();
		}

		public void OnPointerMove()
		{
			var camera = Island.Camera;
			Vector3 mousePos = Input.mousePosition;
			float nearClipPlane = Island.Camera.nearClipPlane;
			// The near clip plane is the depth for ScreenToWorldPoint. The result's z is then
			// forced to 0 so the dragon stays in the tile plane.
			var worldPos = camera.ScreenToWorldPoint(mousePos.set(float.NaN, float.NaN, nearClipPlane)).set(float.NaN, float.NaN, 0f);
			transform.position = worldPos;
		}

		public void OnPointerUp()
		{
			hitGround = null;
			Singleton<Island>.instance.HideHint();
			if (Singleton<TutorialManager>.instance.IsTutorial)
			{
				Singleton<TutorialManager>.instance.ShowCursor();
			}

			var prestigeGround = Singleton<Island>.instance.prestigeGround;
			// The prestige check runs before any tile search, so a drop inside triggerDistance
			// always removes the dragon.
			if (Vector3.Distance(prestigeGround.transform.position, transform.position) < prestigeGround.triggerDistance)
			{
				Corountine.Invoke(IPrestige(ground, prestigeGround), Singleton<Island>.instance);
				return;
			}
			// First pass: any other active tile within 2 units, occupied or not. The own tile is
			// excluded by comparing names.
			var nearestGrounds = Singleton<Island>.instance.Grounds.Where((g) =>
			{
				return g.isActiveAndEnabled && g.name != this.ground.name && Vector3.Distance(g.transform.position, transform.position) < 2f;
			});

			if (nearestGrounds != null && nearestGrounds.Count() > 0)
			{
				float min = nearestGrounds.Min((gg) => { return Vector3.Distance(gg.transform.position, transform.position); });
				// The minimum distance is computed first. The tile at exactly that distance is
				// then looked up in the full Grounds list.
				hitGround = Singleton<Island>.instance.Grounds.FirstOrDefault((g) => { return Vector3.Distance(g.transform.position, transform.position) == min; });
			}

			if (hitGround == null)
			{
				// Fallback: the nearest empty tile within FIND_RADIUS. For example, a drop 5 units
				// from the closest empty tile, with no tile within 2 units, moves the dragon there
				// as a swap with nothing.
				var nearestEmptyGrounds = Singleton<Island>.instance.Grounds.Where((g) =>
				{
					return g.isActiveAndEnabled && g.name != this.ground.name && g.groundItem == null && Vector3.Distance(g.transform.position, transform.position) < FIND_RADIUS;
				});
				if (nearestEmptyGrounds != null && nearestEmptyGrounds.Count() > 0)
				{
					float min = nearestEmptyGrounds.Min((gg) => { return Vector3.Distance(gg.transform.position, transform.position); });
					hitGround = Singleton<Island>.instance.Grounds.FirstOrDefault((g) => { return Vector3.Distance(g.transform.position, transform.position) == min; });
				}
			}

			if (hitGround == null || hitGround == this.ground)
			{
				Singleton<Island>.instance.prestigeGround.Hide();
				// The tween goes to the own tile plus Offset. The lock is released only when the
				// tween completes.
				var move = transform.DOMove((hitGround == null ? this.ground : hitGround).transform.position + Offset(), moveTweenDur);
				move.OnComplete(() => { spriteRenderer.sortingLayerName = LANDING_LAYER; isSomeItemMoving = false; });
				return;
			}

			// Equal tile data means the same item type and level, so the two merge. Otherwise
			// ITrySwap handles both occupied and empty targets.
			if (hitGround.data == this.ground.data)
			{
				Singleton<Island>.instance.prestigeGround.Hide();
				Corountine.Invoke(ITryMerge(this.ground, hitGround), Singleton<Island>.instance);
			}
			else
			{
				Singleton<Island>.instance.prestigeGround.Hide();
				Corountine.Invoke(ITrySwap(this.ground, hitGround), Singleton<Island>.instance);
			}
		}

		private System.Collections.IEnumerator IPrestige(Ground first, Ground second)
		{
			Dragon dragon = first.groundItem as Dragon;
			// The tile is reset to default data and its item reference is cleared before the
			// dragon object is destroyed.
			first.data = Ground.Data.Default;
			first.groundItem = null;
			Destroy(dragon.gameObject);

			isSomeItemMoving = false;
			second.GetComponent<PrestigeGround>().Hide();
			yield return null;
		}

		private System.Collections.IEnumerator ITrySwap(Ground first, Ground second)
		{
			// Both items are captured before the tile data is exchanged, because the references
			// are reassigned below.
			var dragon = first.groundItem;
			var other = second.groundItem;
			dragon.spriteRenderer.sortingLayerName = SWAP_LAYER;
			if (other)
			{
				other.spriteRenderer.sortingLayerName = SWAP_LAYER;
			}

			var dragonDes = second.transform.position + dragon.Offset();
			dragon.transform.DOMove(dragonDes, moveTweenDur);
			if (second.groundItem)
			{
				var otherDes = first.transform.position + other.Offset();
				other.transform.DOMove(otherDes, moveTweenDur);
			}

			// Data, item references and each item's back-reference to its tile are swapped at
			// once. The movement tweens are still running at this point.
			var tempData = first.data;
			first.data = second.data;
			first.groundItem = second.groundItem;

			if (first.groundItem)
			{
				first.groundItem.ground = first;
			}

			second.groundItem = dragon;
			second.data = tempData;

			if (second.groundItem)
			{
				second.groundItem.ground = second;
			}

			// Waits out the tween duration before each tile applies its own sorting layer to its
			// new item.
			yield return new WaitForSeconds(moveTweenDur);
			if (first.groundItem)
			{
				first.ApplySortingLayer(first.groundItem.spriteRenderer);
			}

			if (second.groundItem)
			{
				second.ApplySortingLayer(second.groundItem.spriteRenderer);
			}

			isSomeItemMoving = false;
		}

		private System.Collections.IEnumerator ITryMerge(Ground first, Ground second)
		{
			// The yield delays the merge by one frame. Then the target tile evolves and the source
			// tile's dragon is removed.
			yield return null;

			second.Evolve();
			first.DestroyDragon();

			isSomeItemMoving = false;
		}

		/// <summary>
		/// Hands the dragon's own tile to Island as the current selection.
		/// </summary>
		public void FallToGround()
		{
			Singleton<Island>.instance.Select(this.ground);
		}
	}
}
