// Stand-in for Gamelogic Extensions' BinaryHeap: a binary min-heap ordered by the given comparison.
using System;
using System.Collections.Generic;

namespace Gamelogic.Extensions.Internal.BinaryHeap
{
	public class BinaryHeap<T>
	{
		readonly List<T> items = new List<T>();
		readonly Comparison<T> compare;

		public BinaryHeap(Comparison<T> comparer) { compare = comparer; }

		public int Count { get { return items.Count; } }
		public void Clear() { items.Clear(); }

		public void Add(T item)
		{
			items.Add(item);
			for (int i = items.Count - 1; i > 0; )
			{
				int parent = (i - 1) / 2;
				if (compare(items[i], items[parent]) >= 0) break;
				Swap(i, parent);
				i = parent;
			}
		}

		/// <summary>Takes out and returns the smallest item.</summary>
		public T Remove()
		{
			if (items.Count == 0) throw new InvalidOperationException("The heap is empty.");
			T top = items[0];
			int last = items.Count - 1;
			items[0] = items[last];
			items.RemoveAt(last);
			for (int i = 0; ; )
			{
				int l = 2 * i + 1, r = l + 1, min = i;
				if (l < items.Count && compare(items[l], items[min]) < 0) min = l;
				if (r < items.Count && compare(items[r], items[min]) < 0) min = r;
				if (min == i) break;
				Swap(i, min);
				i = min;
			}
			return top;
		}

		void Swap(int a, int b) { T t = items[a]; items[a] = items[b]; items[b] = t; }
	}
}
