/*
 * A contract for sorting an IList ascending or descending, using either the elements' own
 * IComparable ordering or a caller-supplied Comparison delegate.
 */
using System;
using System.Collections.Generic;

namespace Branevia.DataStructures.Utilities.Sorting
{
    public interface ISortingAlgorithm
    {
        void Sort<T>(IList<T> list) where T : IComparable<T>;
        void SortDescending<T>(IList<T> list)  where T : IComparable<T>;
        void Sort<T>(IList<T> list, Comparison<T> comparison);
        void SortDescending<T>(IList<T> list, Comparison<T> comparison);
    }
}
