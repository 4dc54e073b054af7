/*
 * A List<T> handed out from a pool and given back by Dispose, so that short-lived lists used with
 * `using` do not allocate each time.
 */
using System;
using System.Collections.Generic;

namespace Branevia.DataStructures
{
	public class PooledList<T> : List<T>, IDisposable
	{
		private static readonly Stack<PooledList<T>> _pool = new Stack<PooledList<T>>();

		public static PooledList<T> Get()
		{
			lock (_pool)
			{
				return _pool.Count > 0 ? _pool.Pop() : new PooledList<T>();
			}
		}

		public static PooledList<T> Get(IEnumerable<T> items)
		{
			var list = Get();
			list.AddRange(items);
			return list;
		}

		public void Dispose()
		{
			Clear();
			lock (_pool)
			{
				_pool.Push(this);
			}
		}
	}
}
