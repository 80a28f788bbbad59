/*
 * Keeps an ordered, duplicate-free set of callbacks taking zero to three arguments and invokes
 * them in the order they were added. Each class pairs a linked list, which holds the call order,
 * with a dictionary from delegate to its list node. Add can then reject a repeat, and Remove can
 * unlink a node without searching the list. Call walks the list from the head, invoking each node
 * and then following Next.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TMPro
{
	public class FastAction
	{
		/// <summary>
		/// Holds the callbacks in insertion order; the dictionary below points into these nodes, so
		/// the two must always change together.
		/// </summary>
		private LinkedList<Action> delegates = new LinkedList<Action>();

		private Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();


		/// <summary>
		/// Keys use delegate equality, so the same method on the same target added twice is stored
		/// once and keeps its first position; a null delegate throws from the dictionary.
		/// </summary>
		public void Add(Action rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action rhs)
		{
			LinkedListNode<Action> last;

			// Removing a delegate that was never added does nothing; a known one is dropped from
			// both the dictionary and the list.
			if (lookup.TryGetValue(rhs, out last))
			{
				lookup.Remove(rhs);
				delegates.Remove(last);
			}
		}

		public void Call()
		{
			LinkedListNode<Action> first = delegates.First;

			while (first != null)
			{
				first.Value();
				first = first.Next;
			}
		}
	}

	public class FastAction<A>
	{
		private LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();

		private Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();


		public void Add(Action<A> rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A> rhs)
		{
			LinkedListNode<Action<A>> last;

			if (lookup.TryGetValue(rhs, out last))
			{
				lookup.Remove(rhs);
				delegates.Remove(last);
			}
		}

		public void Call(A a)
		{
			LinkedListNode<Action<A>> first = delegates.First;
			while (first != null)
			{
				first.Value(a);
				first = first.Next;
			}
		}
	}

	public class FastAction<A, B>
	{
		private LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();

		private Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();


		public void Add(Action<A, B> rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A, B> rhs)
		{
			LinkedListNode<Action<A, B>> last;

			if (lookup.TryGetValue(rhs, out last))
			{
				lookup.Remove(rhs);
				delegates.Remove(last);
			}
		}

		public void Call(A a, B b)
		{
			LinkedListNode<Action<A, B>> first = delegates.First;
			while (first != null)
			{
				first.Value(a, b);
				first = first.Next;
			}
		}
	}

	public class FastAction<A, B, C>
	{
		private LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();

		private Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();


		public void Add(Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A, B, C> rhs)
		{
			LinkedListNode<Action<A, B, C>> last;

			if (lookup.TryGetValue(rhs, out last))
			{
				lookup.Remove(rhs);
				delegates.Remove(last);
			}
		}

		public void Call(A a, B b, C c)
		{
			LinkedListNode<Action<A, B, C>> first = delegates.First;
			while (first != null)
			{
				first.Value(a, b, c);
				first = first.Next;
			}
		}
	}
}
