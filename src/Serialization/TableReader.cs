/*
 * Resolves a typed column key to a value column by parsing each header cell as TColumn, then reads
 * the cell through the base reader, which is given the line keys and values.
 */
using System;
using System.Collections.Generic;

namespace Branevia.Serialization
{
    public class TableReader<TLine, TColumn> : TableReader<TLine>
    {
        private readonly Dictionary<TColumn, int> _columnIndexConverter = new Dictionary<TColumn, int>(); 

        internal TableReader(IList<string> header, IList<string> keys, List<List<float>> values)
            : base(keys, values)
        {
            // Header cell 0 is skipped, so header[i] maps to value column i - 1; for example,
            // header [x, a, b] gives a→0 and b→1. A repeated column keeps its first index and only
            // logs a warning.
            for (int i = 1; i < header.Count; ++i)
            {
                var column = TableReader.ParseValue<TColumn>(header[i]);
				if (!_columnIndexConverter.ContainsKey(column))
				{
					_columnIndexConverter.Add(column, i - 1);
				}
				else
				{
				    Debugging.DebugMessenger.LogWarningFormat<TableReader<TLine>>("Line key {0} present more than once", header[i]);
				}
            }
        }

        public new float GetValue(TLine line, TColumn column)
        {
            int columnIdx;
            if (!_columnIndexConverter.TryGetValue(column, out columnIdx))
            {
                throw new ArgumentException("Invalid column: " + column);
            }

            return GetValue(line, columnIdx);
        }
    }
}
