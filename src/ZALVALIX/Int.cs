using System;
using System.Globalization;

namespace ZALVALIX
{
	public enum CurrencyFormatter
	{
		Standard
	}

	public static class Int
	{
		public static int floor(this float value)
		{
			return (int)Math.Floor(value);
		}

		/// <summary>
		/// Halves round away from zero: 72.5 gives 73 and 13.5 gives 14.
		/// </summary>
		public static int round(this float value)
		{
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		public static int clamp(this int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		/// <summary>
		/// The index of a mask's single bit: 256 gives 8.
		/// </summary>
		public static int log2(int value)
		{
			int bit = 0;
			while ((value >>= 1) > 0)
			{
				bit++;
			}
			return bit;
		}

		/// <summary>
		/// Standard: thousands grouped by commas, 12345 gives 12,345.
		/// </summary>
		public static string toCurrency(this int value, CurrencyFormatter formatter)
		{
			return value.ToString("N0", CultureInfo.InvariantCulture);
		}
	}
}
