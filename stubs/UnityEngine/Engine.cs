// Stand-in for the Unity engine's player loop. `Engine` is the stand-in's own entry for the host
// (run frames, move, press and release the pointer, click a button, pause, quit): Unity has no
// such class. The rest (Coroutine, yields, Time, Input, Screen, Debug, Application) are Unity's names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		private static bool pressed, released;

		public static int frameCount { get; private set; }

		/// <summary>
		/// Calls a message by name as Unity does, private or inherited; an exception is logged and
		/// the frame goes on.
		/// </summary>
		internal static void Send(Component target, string message, params object[] args)
		{
			var type = target.GetType();
			if (!messages.TryGetValue((type, message), out var method))
			{
				for (var t = type; method == null && t != null; t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
				}
				messages[(type, message)] = method;
			}
			if (method == null) return;
			try
			{
				// A Start written as an IEnumerator method is invoked here, but its returned
				// iterator is dropped, so its body never runs; Unity runs such a Start as a
				// coroutine.
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
		}

		private static void SendAll(string message, params object[] args)
		{
			SendTo(Object.all.OfType<MonoBehaviour>().ToList(), message, args);
		}

		private static void SendTo(List<MonoBehaviour> behaviours, string message, params object[] args)
		{
			foreach (var behaviour in behaviours)
			{
				if (behaviour.isActiveAndEnabled) Send(behaviour, message, args);
			}
		}

		/// <summary>
		/// One frame: Start, OnMouseDown, Update, coroutines, LateUpdate, end-of-frame coroutines,
		/// then the destroys that are due.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			frameCount++;
			foreach (var behaviour in Object.all.OfType<MonoBehaviour>().ToList())
			{
				if (!behaviour.started && behaviour.isActiveAndEnabled)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			if (pressed) PressUnderPointer();
			SendAll("Update");
			StepCoroutines(false);
			SendAll("LateUpdate");
			StepCoroutines(true);
			foreach (var entry in destroyQueue.Where(d => d.time <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.target);
			}
			pressed = released = false;
		}

		public static void Run(float seconds, float deltaTime = 1 / 30f)
		{
			for (float t = 0; t < seconds - 0.0001f; t += deltaTime) Frame(deltaTime);
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (var coroutine in coroutines.ToList())
			{
				if (!coroutine.done && coroutine.endOfFrame == endOfFrame && coroutine.Ready()) coroutine.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		private static void PressUnderPointer()
		{
			var camera = Camera.main;
			if (camera == null) return;
			var point = camera.ScreenToWorldPoint(Input.mousePosition);
			var hit = Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled && c.Contains(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
			if (hit != null) SendTo(hit.gameObject.components.OfType<MonoBehaviour>().ToList(), "OnMouseDown");
		}

		private static void DestroyNow(Object target)
		{
			if (!target) return;
			if (target is GameObject gameObject)
			{
				if (gameObject.activeInHierarchy) gameObject.SendActivation(false);
				foreach (Transform child in gameObject.transform) DestroyNow(child.gameObject);
				gameObject.destroyed = true;
				gameObject.transform.SetParent(null);
				gameObject.components.ForEach(Dispose);
			}
			else if (target is Component component)
			{
				// Destroying a single behaviour here sends only OnDestroy, while Unity first calls
				// OnDisable when the behaviour is enabled on an active object.
				Dispose(component);
				component.gameObject.components.Remove(component);
			}
			target.destroyed = true;
			Object.all.Remove(target);
		}

		private static void Dispose(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				Send(behaviour, "OnDestroy");
				behaviour.StopAllCoroutines();
			}
			component.destroyed = true;
			Object.all.Remove(component);
		}

		public static void MovePointer(Vector2 screenPosition)
		{
			Input.mousePosition = screenPosition;
		}

		public static void PressPointer()
		{
			pressed = true;
		}

		public static void ReleasePointer()
		{
			released = true;
		}

		internal static bool IsReleased => released;

		/// <summary>
		/// A click as the event system gives it: nothing on an inactive or non-interactable button.
		/// </summary>
		public static bool Click(UI.Button button)
		{
			if (!button.isActiveAndEnabled || !button.interactable) return false;
			button.onClick.Invoke();
			return true;
		}

		public static void Pause(bool paused)
		{
			SendAll("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			SendAll("OnApplicationQuit");
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		private float resumeTime;
		private int resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			return Engine.frameCount >= resumeFrame && Time.time >= resumeTime - 0.0001f;
		}

		/// <summary>
		/// Runs the routine to its next yield; a nested IEnumerator runs at once, in its place.
		/// </summary>
		internal void Step()
		{
			while (!done)
			{
				if (!owner || !owner.gameObject.activeInHierarchy)
				{
					done = true;
					return;
				}
				bool more;
				try
				{
					more = stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				var current = stack.Peek().Current;
				endOfFrame = current is WaitForEndOfFrame;
				resumeFrame = Engine.frameCount + (endOfFrame ? 0 : 1);
				resumeTime = current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				return;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// Game time stands in for real time here, so it advances only as frames are run; in Unity
		/// it is wall-clock time since startup, whatever the time scale.
		/// </summary>
		public static float realtimeSinceStartup => time;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonUp(int button)
		{
			// Only button 0 can report a release here, and only in the frame the host called
			// ReleasePointer, while Unity reports buttons 0 to 2.
			return button == 0 && Engine.IsReleased;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen here is a fixed 480 by 800, where Unity gives the real window or device size.
		/// </summary>
		public static int width => 480;
		public static int height => 800;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("[log] " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[error] " + message);
		}
	}

	public static class Application
	{
		public static string identifier => "com.zalvalix.dragonmerge";

		/// <summary>
		/// The save folder; the variable UNITY_PERSISTENT_DATA_PATH points it elsewhere.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), identifier);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[url] " + url);
		}
	}
}
