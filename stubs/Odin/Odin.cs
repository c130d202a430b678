// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Utilities): the inspector-only
// attributes the scripts carry, and Sirenix.Utilities' ForEach.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
	[AttributeUsage(AttributeTargets.All)]
	public class ReadOnlyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	public class FoldoutGroupAttribute : Attribute
	{
		public FoldoutGroupAttribute(string groupName, bool expanded = false)
		{
		}
	}
}

namespace Sirenix.Utilities
{
	public static class LinqExtensions
	{
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source) action(item);
			return source;
		}
	}
}
