/*
 * Exposes one shared instance of each sorting strategy as ISortingAlgorithm, so callers can choose
 * an algorithm without access to the internal classes.
 */
using Branevia.DataStructures.Utilities.Sorting.Implementations;

namespace Branevia.DataStructures.Utilities.Sorting
{
	public static class SortingAlgorithms
	{
		public static readonly ISortingAlgorithm MergeSort = new MergeSort();
		public static readonly ISortingAlgorithm DefaultDotNetSort = new DefaultDotNetSort();
		public static readonly ISortingAlgorithm BubbleSort = new BubbleSort();
	}
}
