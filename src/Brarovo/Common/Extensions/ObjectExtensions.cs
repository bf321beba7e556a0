using System;

namespace Brarovo.Common.Extensions
{
	public static class ObjectExtensions
	{
		/// <summary>True when the value equals none of the given values.</summary>
		public static bool NotIn<T>(this T value, params T[] values)
		{
			return Array.IndexOf(values, value) < 0;
		}
	}
}
