using UnityEngine;

namespace DI
{
	/// <summary>
	/// Something a result popup can show: its picture and its name.
	/// </summary>
	public interface INewThing
	{
		Sprite render { get; }
		string displayer { get; }
	}
}
