using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// The one asset of T, loaded through Resources under T's name.
	/// </summary>
	public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T>
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Resources.Load<T>(typeof(T).Name);
				}
				return _instance;
			}
		}
	}
}
