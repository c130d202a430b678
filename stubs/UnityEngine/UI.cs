// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): images,
// texts, buttons with their listeners, and the event system's pointer-over-UI check.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void Invoke()
		{
			calls.ToList().ForEach(call => call());
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] private float _fillAmount = 1;

		/// <summary>
		/// Kept between 0 and 1.
		/// </summary>
		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Image image;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current => FindObjectOfType<EventSystem>();

		/// <summary>
		/// True while the pointer lies on a shown image that takes raycasts; a rect transform
		/// spans its size around its position, in screen pixels.
		/// </summary>
		public bool IsPointerOverGameObject()
		{
			var pointer = Input.mousePosition;
			return FindObjectsOfType<UI.Image>().Select(image => image.isActiveAndEnabled && image.raycastTarget ? image.rectTransform : null).Any(rect =>
				rect != null && Math.Abs(pointer.x - rect.position.x) <= rect.sizeDelta.x / 2 && Math.Abs(pointer.y - rect.position.y) <= rect.sizeDelta.y / 2);
		}
	}
}
