/*
 * Extension methods that sort any IList<T> in place by forwarding the call unchanged to the chosen
 * ISortingAlgorithm, so the same list can be sorted by different strategies.
 */
using System;
using System.Collections.Generic;
using Branevia.DataStructures.Utilities.Sorting;

namespace Branevia.DataStructures.Utilities
{
	public static class ListUtilities
	{
		public static void Sort<T>(this IList<T> list, ISortingAlgorithm sortingAlgorithm)
			where T : IComparable<T>
		{
			sortingAlgorithm.Sort(list);
		}

		public static void SortDescending<T>(this IList<T> list, ISortingAlgorithm sortingAlgorithm)
			where T : IComparable<T>
		{
			sortingAlgorithm.SortDescending(list);
		}

		/// <summary>
		/// The Comparison&lt;T&gt; overloads drop the IComparable&lt;T&gt; constraint, so element
		/// types with no natural order can still be sorted.
		/// </summary>
		public static void Sort<T>(this IList<T> list, Comparison<T> comparison, ISortingAlgorithm sortingAlgorithm)
		{
			sortingAlgorithm.Sort(list, comparison);
		}

		public static void SortDescending<T>(this IList<T> list, Comparison<T> comparison,
			ISortingAlgorithm sortingAlgorithm)
		{
			sortingAlgorithm.SortDescending(list, comparison);
		}
	}
}
