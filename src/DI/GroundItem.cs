/*
 * Base for items placed on a ground tile. Each subclass supplies Offset, which sets the item's
 * position relative to its tile. The sprite renderer is looked up once and then cached.
 */
using ZALVALIX;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DI
{
	public abstract class GroundItem : MonoBehaviour, INewThing
	{
		private Sprite _render;

		[SerializeField]
		private string _displayer;

		[Sirenix.OdinInspector.ReadOnly]
		public Ground ground;

		public static bool IsDragging;

		private SpriteRenderer _spriteRenderer;
		public Sprite render => spriteRenderer.sprite;
		public string displayer => _displayer;

		public abstract Vector3 Offset();

		public virtual void OnPointerDown() { }

		public SpriteRenderer spriteRenderer
		{
			get
			{
				// Looked up on first access and reused after that.
				if (_spriteRenderer == null)
				{
					_spriteRenderer = GetComponent<SpriteRenderer>();
				}

				return _spriteRenderer;
			}
		}

		/// <summary>
		/// The item's position shifted by its type-specific offset.
		/// </summary>
		public Vector3 AnchoredPosition => transform.position + Offset();

		public virtual bool IsTutorialProgress
		{
			get
			{
				return false;
			}
		}
	}
}
