/*
 * Stores the heap in a list where the children of index i sit at 2i + 1 and 2i + 2. Enqueue sifts
 * the new node up; Dequeue moves the last node to the root and sifts it down. Each node is stamped
 * with a running insertion counter, which Less compares to break ties between equal priorities.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Binary min-heap on the priority. Items of equal priority come out in the order they went in.
/// </summary>
public class HeapPriorityQueue<T> : IPriorityQueue<T>
{
	private struct Node
	{
		public T Item;
		public int Priority;
		/// <summary>
		/// Insertion stamp that Less compares when two priorities are equal.
		/// </summary>
		public long Order;
	}

	private readonly List<Node> _heap = new List<Node>();
	private long _inserted;

	public int Count
	{
		get { return _heap.Count; }
	}

	public void Enqueue(T item, int priority)
	{
		_heap.Add(new Node { Item = item, Priority = priority, Order = _inserted++ });
		int i = _heap.Count - 1;
		while (i > 0)
		{
			// Parent of index i: for i = 5 or i = 6 the parent is 2.
			int parent = (i - 1) / 2;
			// Stops as soon as the node is not strictly before its parent. An equal priority
			// inserted later therefore stays below the earlier one.
			if (!Less(_heap[i], _heap[parent]))
			{
				break;
			}
			Swap(i, parent);
			i = parent;
		}
	}

	public T Dequeue()
	{
		if (_heap.Count == 0)
		{
			throw new InvalidOperationException("The queue is empty");
		}
		T top = _heap[0].Item;
		int last = _heap.Count - 1;
		// Moving the last node to the root keeps the list contiguous. With a single item, the root
		// overwrites itself and is then removed, leaving the queue empty.
		_heap[0] = _heap[last];
		_heap.RemoveAt(last);
		int i = 0;
		while (true)
		{
			int left = i * 2 + 1;
			int right = left + 1;
			int smallest = i;
			if (left < _heap.Count && Less(_heap[left], _heap[smallest]))
			{
				smallest = left;
			}
			if (right < _heap.Count && Less(_heap[right], _heap[smallest]))
			{
				smallest = right;
			}
			if (smallest == i)
			{
				break;
			}
			Swap(i, smallest);
			i = smallest;
		}
		return top;
	}

	private static bool Less(Node a, Node b)
	{
		return a.Priority < b.Priority || (a.Priority == b.Priority && a.Order < b.Order);
	}

	private void Swap(int a, int b)
	{
		Node t = _heap[a];
		_heap[a] = _heap[b];
		_heap[b] = t;
	}
}
