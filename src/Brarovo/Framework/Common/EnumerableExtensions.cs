/*
 * Small helpers on sequences: wrapping one item as a sequence, running an action per item, and
 * testing for emptiness.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
	public static class EnumerableExtensions
	{
		/// <summary>A sequence of the one item.</summary>
		public static IEnumerable<T> AsSequence<T>(this T item)
		{
			yield return item;
		}

		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
				action(item);
		}

		/// <summary>
		/// Reads at most one item, so a lazy or endless sequence is not walked through.
		/// </summary>
		public static bool IsEmpty<T>(this IEnumerable<T> items)
		{
			using (var e = items.GetEnumerator())
				return !e.MoveNext();
		}
	}
}
