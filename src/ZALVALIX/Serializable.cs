using System.IO;
using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// Saved data: loaded from its file when first asked for, else new, and saved on quit, and on
	/// pause while saveEvent has OnPause. The file is named by the full type name.
	/// </summary>
	public class Serializable<T> : ISerializable where T : Serializable<T>, new()
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					string path = Path.Combine(Application.persistentDataPath, typeof(T).FullName + ".json");
					_instance = File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : new T();
					_instance.path = path;
					new GameObject("Saver " + typeof(T).FullName).AddComponent<Saver>();
				}
				return _instance;
			}
		}

		public string path { get; set; }

		protected virtual SaveEvent saveEvent
		{
			get { return SaveEvent.OnQuit | SaveEvent.OnPause; }
		}

		private void Save()
		{
			File.WriteAllText(path, JsonUtility.ToJson(this));
		}

		/// <summary>
		/// Hears the application's quit and pause for the loaded data.
		/// </summary>
		private class Saver : MonoBehaviour
		{
			private void OnApplicationPause(bool paused)
			{
				if (paused && instance.saveEvent.HasFlag(SaveEvent.OnPause))
				{
					instance.Save();
				}
			}

			private void OnApplicationQuit()
			{
				instance.Save();
			}
		}
	}
}
