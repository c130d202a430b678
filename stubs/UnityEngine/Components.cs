// Stand-in for the Unity engine's built-in components and assets (UnityEngine): the orthographic
// camera, 2D collider, renderers, animator, audio, ScriptableObject, Resources and JsonUtility.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		[SerializeField] private float _aspect;

		/// <summary>
		/// The screen's shape until it is set.
		/// </summary>
		public float aspect
		{
			get { return _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; }
			set { _aspect = value; }
		}

		/// <summary>
		/// Returns any camera component on an active object, even a disabled one, with no tag
		/// check, while Unity's Camera.main takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			var centre = transform.position;
			return new Vector3(centre.x + (point.x / Screen.width * 2 - 1) * orthographicSize * aspect, centre.y + (point.y / Screen.height * 2 - 1) * orthographicSize, centre.z + point.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 point)
		{
			var offset = point - transform.position;
			return new Vector3((offset.x / (orthographicSize * aspect) + 1) / 2, (offset.y / orthographicSize + 1) / 2, offset.z);
		}
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);

		internal bool Contains(Vector3 point)
		{
			var centre = transform.position;
			// Size here is in world units, not scaled by the transform and with no offset or
			// rotation, while Unity's collider bounds grow with the object's scale.
			return Math.Abs(point.x - centre.x) <= size.x / 2 && Math.Abs(point.y - centre.y) <= size.y / 2;
		}
	}

	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Sprite : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("[sound] " + (clip ? clip.name : "none"));
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = typeof(T).Name;
			FillFields(asset, 0);
			return asset;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// The loaded asset of that type whose name is the path's last part.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			// Searches only objects already created, matching on the path's last part alone, while
			// Unity loads from a Resources folder by the full path.
			string name = path.Split('/').Last();
			return Object.all.OfType<T>().FirstOrDefault(o => o && o.name == name);
		}
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		/// <summary>
		/// Public and [SerializeField] fields only: never delegates or properties.
		/// </summary>
		private class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				return Object.SerializedFields(type).Where(f => !typeof(System.Delegate).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}
		}
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
	}
}
