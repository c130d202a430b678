// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and their
// messages, Destroy and Instantiate. Only what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	public class Object
	{
		internal static readonly List<Object> all = new List<Object>();
		internal bool destroyed;
		private string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public Object()
		{
			all.Add(this);
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = a, aliveB = b;
			if (!aliveA || !aliveB) return aliveA == aliveB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object obj ? this == obj : other == null && !this;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj, float t = 0)
		{
			if (obj) Engine.destroyQueue.Add((obj, Time.time + t));
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return all.OfType<T>().Where(o => o && (!(o is Component c) || c.gameObject.activeInHierarchy)).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Instantiate(original, null);
		}

		/// <summary>
		/// Copies the original's hierarchy: new components with the serialized fields copied, and
		/// references into the original hierarchy pointed at the copy.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			// Only a GameObject or a Component is accepted here, since any other Object fails this
			// cast, while Unity's Instantiate also copies assets such as a ScriptableObject.
			var source = original as GameObject ?? ((Component)(object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.activeSelf = false;
			copy.transform.SetParent(parent, false);
			copy.activeSelf = source.activeSelf;
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			}
			foreach (var component in map.Values.OfType<Component>()) FillFields(component, 0);
			if (copy.activeInHierarchy) copy.SendActivation(true);
			return (T)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
			foreach (var component in source.components.Skip(1)) map[component] = copy.CreateComponent(component.GetType());
			foreach (Transform child in source.transform) CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		/// <summary>
		/// Public or [SerializeField] instance fields, as Unity's serializer takes them; a delegate
		/// only with [SerializeField] (a UnityEvent's listeners).
		/// </summary>
		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized) return false;
			bool marked = field.IsDefined(typeof(SerializeField), true);
			if (typeof(System.Delegate).IsAssignableFrom(field.FieldType)) return marked;
			return field.IsPublic || marked;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(field)) yield return field;
				}
			}
		}

		private static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(System.Delegate).IsAssignableFrom(type) && type != typeof(string);
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			foreach (var field in SerializedFields(source.GetType())) field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object) return map.TryGetValue(value, out var mapped) ? mapped : value;
			if (value is System.Delegate call)
			{
				return call.Target != null && map.TryGetValue(call.Target, out var target) ? System.Delegate.CreateDelegate(call.GetType(), target, call.Method) : call;
			}
			if (value is IList list && depth < 7)
			{
				var type = value.GetType();
				var copy = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++)
				{
					if (type.IsArray) copy[i] = CopyValue(list[i], map, depth + 1);
					else copy.Add(CopyValue(list[i], map, depth + 1));
				}
				return copy;
			}
			if (IsSerializableClass(value.GetType()) && depth < 7)
			{
				var copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Unity's serializer never leaves a serialized list, array or [Serializable] class null.
		/// </summary>
		internal static void FillFields(object target, int depth)
		{
			if (depth > 6) return;
			foreach (var field in SerializedFields(target.GetType()))
			{
				var type = field.FieldType;
				if (field.GetValue(target) != null) continue;
				if (type.IsArray) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				else if (typeof(IList).IsAssignableFrom(type) && !type.IsInterface || IsSerializableClass(type))
				{
					var value = Activator.CreateInstance(type, true);
					FillFields(value, depth + 1);
					field.SetValue(target, value);
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool _activeSelf = true;

		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			components = components ?? new Type[0];
			CreateComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
		}

		public GameObject gameObject => this;

		public Transform transform => (Transform)components[0];

		public bool activeSelf
		{
			get { return _activeSelf; }
			internal set { _activeSelf = value; }
		}

		public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) SendActivation(value);
		}

		/// <summary>
		/// Awake and OnEnable, or OnDisable, down the hierarchy; deactivation stops coroutines.
		/// </summary>
		internal void SendActivation(bool on)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				if (on) behaviour.Activate();
				else if (behaviour.enabled)
				{
					Engine.Send(behaviour, "OnDisable");
					behaviour.StopAllCoroutines();
				}
			}
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeSelf) child.gameObject.SendActivation(on);
			}
		}

		internal Component CreateComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject_ = this;
			components.Add(component);
			return component;
		}

		public Component AddComponent(Type type)
		{
			var component = CreateComponent(type);
			FillFields(component, 0);
			if (activeInHierarchy && component is MonoBehaviour behaviour) behaviour.Activate();
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault(c => (Component)(object)c);
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = components.OfType<T>().Where(c => (Component)(object)c).ToList();
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeInHierarchy) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject gameObject_;

		public GameObject gameObject => gameObject_;

		public Transform transform => gameObject_.transform;

		public override string name
		{
			get { return gameObject_.name; }
			set { gameObject_.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject_.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject_.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject_.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject.activeInHierarchy && this is MonoBehaviour) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => _enabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				Engine.Send(this, "Awake");
			}
			if (enabled) Engine.Send(this, "OnEnable");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.ForEach(c => { if (c.owner == this) c.done = true; });
		}
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// There is a single rotation here, never combined with the parent's, while Unity keeps
		/// local and world rotation apart.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		public Transform parent => _parent;

		public Vector3 position
		{
			// Parents add only their positions here, not their rotation or scale: a child at local
			// (1, 0, 0) under a parent at the origin scaled by 2 sits at (1, 0, 0) here, but at
			// (2, 0, 0) in Unity.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			var world = position;
			bool was = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
			// With worldPositionStays only the world position is kept here, while Unity also keeps
			// world rotation and scale by adjusting the local values.
			if (worldPositionStays) position = world;
			if (was != gameObject.activeInHierarchy) gameObject.SendActivation(!was);
		}

		public IEnumerator GetEnumerator()
		{
			// Iterates a snapshot of the children, so reparenting a child inside a foreach doesn't
			// shift the loop; Unity's enumerator reads the live child list by index.
			return children.ToList().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			// This is just the local x and y, ignoring anchors and pivot, while in Unity the
			// anchored position is measured from the anchor reference point.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
