/*
 * Math helpers used by the scoring formulas: Pow wraps Math.Pow for double and int.
 */
using System;


namespace Bravora.Domain.Utils
{
	public static class NumbersExtentions
	{
		public static double Pow(this double value, double pow)
		{
			return Math.Pow(value, pow);
		}

		public static double Pow(this int value, double pow)
		{
			return Math.Pow(value, pow);
		}

		/// <summary>
		/// Bounds are inclusive, and min is checked first.
		/// </summary>
		public static T Clamp<T>(this T val, T min, T max) where T : System.IComparable<T>
		{
			if (val.CompareTo(min) < 0) return min;
			if (val.CompareTo(max) > 0) return max;
			return val;
		}
	}
}
