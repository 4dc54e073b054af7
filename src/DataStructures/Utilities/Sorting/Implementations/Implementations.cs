/*
 * Three in-place sorting strategies share one base class that reduces every public entry point to
 * one Comparison<T> passed to SortImpl. Ascending order uses CompareTo, and descending order
 * either swaps the arguments or negates the caller's comparison. BubbleSort swaps adjacent
 * out-of-order pairs. DefaultDotNetSort hands the work to the built-in sort of whatever concrete
 * collection it is given. MergeSort alternates between the caller's list and a pooled copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Branevia.DataStructures.Utilities.Sorting.Implementations
{
	#region BaseSortingAlgorithm

	internal abstract class BaseSortingAlgorithm : ISortingAlgorithm
	{
		public void Sort<T>(IList<T> list) where T : IComparable<T>
		{
			SortImpl(list, DefaultComparison);
		}


		public void SortDescending<T>(IList<T> list) where T : IComparable<T>
		{
			SortImpl(list, ReverseComparison);
		}

		public void Sort<T>(IList<T> list, Comparison<T> comparison)
		{
			SortImpl(list, comparison);
		}

		public void SortDescending<T>(IList<T> list, Comparison<T> comparison)
		{
			// Negating the caller's result reverses the order: if comparison(x, y) returns 3, the
			// wrapper returns -3, so x now sorts after y.
			var reverseComparisonWrapper = new ReverseComparisonWrapper<T>(comparison);
			SortImpl(list, reverseComparisonWrapper.Compare);
		}

		protected abstract void SortImpl<T>(IList<T> list, Comparison<T> comparison);

#pragma warning disable 693

		private static int DefaultComparison<T>(T x, T y)
			where T : IComparable<T>
		{
			return x.CompareTo(y);
		}

		private static int ReverseComparison<T>(T x, T y)
			where T : IComparable<T>
		{
			// Swapping the arguments, rather than negating the result, gives descending order.
			return y.CompareTo(x);
		}

#pragma warning restore 693

		private struct ReverseComparisonWrapper<T>
		{
			private readonly Comparison<T> _comparison;

			public ReverseComparisonWrapper(Comparison<T> comparison)
			{
				_comparison = comparison;
			}

			public int Compare(T x, T y)
			{
				return -_comparison(x, y);
			}
		}
	}

	#endregion

	#region BubbleSort

	internal class BubbleSort : BaseSortingAlgorithm
	{
		protected override void SortImpl<T>(IList<T> list, Comparison<T> comparison)
		{
			SortBestOptimized(list, comparison);
		}

		private static void SortNonOptimized<T>(IList<T> list, Comparison<T> comparison)
		{
			var listCount = list.Count;
			bool swapped;
			do
			{
				swapped = false;
				for (var i = 1; i < listCount; i++)
				{
					if (comparison(list[i - 1], list[i]) <= 0)
						continue;
					Swap(list, i - 1, i);
					swapped = true;
				}
			} while (swapped);
		}

		private static void SortSemiOptimized<T>(IList<T> list, Comparison<T> comparison)
		{
			var listCount = list.Count;
			bool swapped;
			do
			{
				swapped = false;
				for (var i = 1; i < listCount; i++)
				{
					if (comparison(list[i - 1], list[i]) <= 0)
						continue;
					Swap(list, i - 1, i);
					swapped = true;
				}
			} while (swapped);
		}

		/// <summary>
		/// After each pass, every element at or beyond the last swap position is already in its
		/// final place, so the next pass stops there.
		/// </summary>
		private static void SortBestOptimized<T>(IList<T> list, Comparison<T> comparison)
		{
			var listCount = list.Count;
			do
			{
				var newCount = 0;

				for (var i = 1; i < listCount; i++)
				{
					// Using <= 0 means equal neighbours are never swapped, so items that compare
					// equal keep their original order.
					if (comparison(list[i - 1], list[i]) <= 0)
						continue;
					Swap(list, i - 1, i);
					newCount = i;
				}
				// Example: for [2,1,3,4] the first pass swaps only at i=1, which gives newCount 1.
				// The second pass checks no pairs, so newCount is 0 and the loop ends. An empty
				// list also ends after one empty pass.
				listCount = newCount;
			} while (listCount > 0);
		}

		private static void Swap<T>(IList<T> list, int i0, int i1)
		{
			T temp = list[i0];
			list[i0] = list[i1];
			list[i1] = temp;
		}
	}

	#endregion

	#region DefaultDotNetSort

	internal class DefaultDotNetSort : BaseSortingAlgorithm
	{
		protected override void SortImpl<T>(IList<T> list, Comparison<T> comparison)
		{
			// The checks run from the most specific type to the most general, so List<T> and
			// arrays use their own sort without copying.
			var genericList = list as List<T>;
			if (genericList != null)
			{
				genericList.Sort(comparison);
				return;
			}

			var array = list as T[];
			if (array != null)
			{
				Array.Sort(array, comparison);
				return;
			}

			var nonGenericList = list as IList;
			if (nonGenericList != null)
			{
				var comparerWrapper = new ComparerWrapper<T>(comparison);
				// ArrayList.Adapter wraps the non-generic list so that sorting the adapter
				// reorders the original list in place.
				var adapter = ArrayList.Adapter(nonGenericList);
				adapter.Sort(comparerWrapper);
			}
			else
			{
				// Fallback for collections of no known type: the pooled list is sorted and then
				// written back into the caller's list by index before it is disposed.
				using (var pooledList = PooledList<T>.Get(list))
				{
					pooledList.Sort(comparison);
					for (var i = 0; i < list.Count; i++)
					{
						list[i] = pooledList[i];
					}
				}
			}
		}

		private struct ComparerWrapper<T> : IComparer
		{
			private readonly Comparison<T> _comparison;

			public ComparerWrapper(Comparison<T> comparison)
			{
				_comparison = comparison;
			}

			public int Compare(object x, object y)
			{
				// Nulls order before any non-null value, and two nulls are equal, so the wrapped
				// comparison is never called with null.
				if (x == null && y == null)
					return 0;
				if (x == null)
					return -1;
				if (y == null)
					return 1;

				if (x is T && y is T)
					return _comparison((T) x, (T) y);

				// Two non-null objects that are not both T cannot be compared, so the wrapper
				// throws instead.
				throw new InvalidCastException();
			}
		}
	}

	#endregion

	#region MergeSort

	internal class MergeSort : BaseSortingAlgorithm
	{
		protected override void SortImpl<T>(IList<T> list, Comparison<T> comparison)
		{
			// The top-level call reads from the pooled list and writes into the caller's list.
			// This relies on the pooled list holding the same elements as the caller's list.
			using (var pooledList = PooledList<T>.Get(list))
			{
				TopDownSplitMerge(pooledList, 0, list.Count, list, comparison);
			}
		}

		private static void TopDownSplitMerge<T>(IList<T> b, int iBegin, int iEnd, IList<T> a, Comparison<T> comparison)
		{
			// A run of zero or one element is already sorted. This ends the recursion and makes an
			// empty list a no-op.
			if (iEnd - iBegin < 2)
				//if run size == 1
				return; //  consider it sorted
			//Split B Into Sorted Halves And Save Result In A
			var iMiddle = (iEnd + iBegin)/2; // compute the split point
			// The buffers swap roles at each level: the halves are sorted into the other buffer
			// and then merged back into this one. Example: iBegin 0 and iEnd 5 give iMiddle 2, so
			// the halves are [0,2) and [2,5).
			TopDownSplitMerge(a, iBegin, iMiddle, b, comparison); //  split/merge left  half
			TopDownSplitMerge(a, iMiddle, iEnd, b, comparison); //  split/merge right half
			//Merge The Two Sorted Arrays Into A
			TopDownMerge(b, iBegin, iMiddle, iEnd, a, comparison);
		}

		//  Left source half is A[  iBegin:iMiddle-1].
		// Right source half is A[iMiddle:  iEnd-1   ].
		// Result is        B[iBegin:  iEnd-1   ].
		private static void TopDownMerge<T>(IList<T> a, int iBegin, int iMiddle, int iEnd, IList<T> b,
			Comparison<T> comparison)
		{
			var i = iBegin;
			var j = iMiddle;
			//While there are elements in the left or right runs...
			for (var k = iBegin; k < iEnd; k++)
			{
				// If left run head exists and is <= existing right run head.
				if (i < iMiddle && (j >= iEnd || comparison(a[i], a[j]) <= 0))
				{
					// On ties the left run wins (<= 0), so equal elements keep their original
					// order and the merge is stable.
					b[k] = a[i];
					i = i + 1;
				}
				else
				{
					b[k] = a[j];
					j = j + 1;
				}
			}
		}
	}

	#endregion
}
