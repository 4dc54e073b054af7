/*
 * Tests the sorting extensions on four IList kinds with three algorithms, ascending and
 * descending, with and without a comparison. The stable algorithms are also checked on equal keys.
 * A serializable-dictionary behaviour is checked to copy its contents through Instantiate and
 * print them on start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Branevia.DataStructures.Utilities;
using Branevia.Util.Test;
using UnityEngine;
using Xunit;
using static Branevia.DataStructures.Utilities.Sorting.SortingAlgorithms;

namespace Branevia.Tests.DataStructures
{
	public class DataStructuresTest : SceneTest
	{
		[Fact]
		public void SortsEveryKindOfListEachWay()
		{
			// Descending sort with a reversing comparison yields ascending order, and ascending
			// sort with it yields descending order.
			Comparison<int> backwards = (a, b) => b.CompareTo(a);
			// Only the first character is compared, so "2a" and "2b" are equal keys, which shows
			// whether order is kept.
			Comparison<string> byDigit = (a, b) => a[0].CompareTo(b[0]);
			foreach (var algorithm in new[] { DefaultDotNetSort, MergeSort, BubbleSort })
			{
				// A list, an array, a Collection and an ArraySegment cover IList implementations
				// with different backing storage.
				foreach (var list in new IList<int>[] { new List<int> { 3, 1, 2 }, new[] { 3, 1, 2 }, new Collection<int> { 3, 1, 2 }, new ArraySegment<int>(new[] { 3, 1, 2 }) })
				{
					list.Sort(algorithm);
					Assert.Equal(new[] { 1, 2, 3 }, list);
					list.SortDescending(algorithm);
					Assert.Equal(new[] { 3, 2, 1 }, list);
					list.SortDescending(backwards, algorithm);
					Assert.Equal(new[] { 1, 2, 3 }, list);
					list.Sort(backwards, algorithm);
					Assert.Equal(new[] { 3, 2, 1 }, list);
				}
				// Sorting an empty array must not throw.
				new int[0].Sort(algorithm);
				if (algorithm == DefaultDotNetSort)
					continue;
				// Merge and bubble sorts keep equal items in order.
				var tags = new List<string> { "2a", "1a", "2b", "1b", "1c" };
				tags.Sort(byDigit, algorithm);
				Assert.Equal("1a 1b 1c 2a 2b", string.Join(" ", tags));
				tags.SortDescending(byDigit, algorithm);
				// Descending order still keeps equal items in their original order, so 2a comes
				// before 2b and 1a before 1b and 1c.
				Assert.Equal("2a 2b 1a 1b 1c", string.Join(" ", tags));
			}
		}

		[Fact]
		public void DictionariesSurviveInstantiateAndPrintOnStart()
		{
			var original = Inactive("Dictionaries").AddComponent<SerializableDictionaryTestBehaviour>();
			original.StringToString["a"] = "b";
			original.StringToInt["one"] = 1;
			original.StringToInt["two"] = 2;
			original.EnumToObject[SerializableDictionaryTestBehaviour.TestEnum.OneValue] = new GameObject("Target");
			// Assert.Equal below compares the dictionary contents of the clone with the original
			// entry by entry.
			var clone = UnityEngine.Object.Instantiate(original);
			Assert.Equal(original.StringToString, clone.StringToString);
			Assert.Equal(original.StringToInt, clone.StringToInt);
			Assert.Equal(original.EnumToObject, clone.EnumToObject);
			clone.gameObject.SetActive(true);
			Player.Frame();
			// Each dictionary prints a header and then one "- key -> value" line per entry, and
			// the GameObject value prints as "Target (GameObject)".
			Assert.Equal(new[] { "Log: Printing dictionary StringToString", "Log: - a -> b", "Log: Printing dictionary StringToInt",
				"Log: - one -> 1", "Log: - two -> 2", "Log: Printing dictionary EnumToObject", "Log: - OneValue -> Target (GameObject)" }, Logs);
		}
	}
}
