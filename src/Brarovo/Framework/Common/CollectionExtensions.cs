using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
	public static class CollectionExtensions
	{
		/// <summary>Index of the item in the array, or -1 when absent.</summary>
		public static int IndexOf<T>(this T[] array, T item)
		{
			return Array.IndexOf(array, item);
		}

		public static string Join(this IEnumerable<string> values, string separator)
		{
			return string.Join(separator, values);
		}
	}
}
