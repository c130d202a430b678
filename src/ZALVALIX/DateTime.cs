using System;
using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// A point in time as seconds since 0001-01-01, or a span of seconds; default when unset.
	/// </summary>
	[Serializable]
	public struct DateTime
	{
		[SerializeField] private double seconds;

		public DateTime(System.DateTime dateTime)
		{
			seconds = (dateTime - System.DateTime.MinValue).TotalSeconds;
		}

		public DateTime(double seconds)
		{
			this.seconds = seconds;
		}

		public double TotalSeconds
		{
			get { return seconds; }
		}

		public double TotalMinutes
		{
			get { return seconds / 60; }
		}

		public int Minute
		{
			get { return TimeSpan.FromSeconds(seconds).Minutes; }
		}

		public int Second
		{
			get { return TimeSpan.FromSeconds(seconds).Seconds; }
		}

		public static bool operator ==(DateTime lhs, DateTime rhs)
		{
			return lhs.seconds == rhs.seconds;
		}

		public static bool operator !=(DateTime lhs, DateTime rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object obj)
		{
			return obj is DateTime other && this == other;
		}

		public override int GetHashCode()
		{
			return seconds.GetHashCode();
		}
	}
}
