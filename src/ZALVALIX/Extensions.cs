using UnityEngine;
using UnityEngine.EventSystems;

namespace ZALVALIX
{
	public static class Extensions
	{
		public static string insertBefore(this string value, string text)
		{
			return text + value;
		}

		public static string insertAfter(this string value, string text)
		{
			return value + text;
		}

		/// <summary>
		/// Sets each part that is not NaN; a NaN keeps that part.
		/// </summary>
		public static Vector3 set(this Vector3 value, float x, float y, float z)
		{
			return new Vector3(float.IsNaN(x) ? value.x : x, float.IsNaN(y) ? value.y : y, float.IsNaN(z) ? value.z : z);
		}
	}

	public static class Vec2
	{
		/// <summary>
		/// The vector with its y set.
		/// </summary>
		public static Vector2 set(Vector2 value, float y)
		{
			return new Vector2(value.x, y);
		}
	}

	public static class Bool
	{
		public static bool IsPointerOverUIObject(EventSystem eventSystem)
		{
			return eventSystem != null && eventSystem.IsPointerOverGameObject();
		}
	}

	/// <summary>
	/// Shown read-only in the inspector.
	/// </summary>
	public class ReadOnlyAttribute : System.Attribute
	{
	}
}
