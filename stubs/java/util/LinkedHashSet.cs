// Stand-in for the Java class library's java.util.LinkedHashSet: a set keeping the order of insertion.
namespace java.util
{
	[global::System.Serializable]
	public class LinkedHashSet : HashSet
	{
		public LinkedHashSet()
		{
		}

		public LinkedHashSet(int capacity)
		{
		}

		public LinkedHashSet(Collection c) : base(c)
		{
		}

		internal override global::System.Collections.Generic.ISet<object> newSet()
		{
			return new OrderedSet();
		}

		// A set over an OrderedDictionary, so that iteration follows insertion.
		private sealed class OrderedSet : global::System.Collections.Generic.HashSet<object>, global::System.Collections.Generic.ISet<object>
		{
			private readonly global::System.Collections.Generic.OrderedDictionary<object, bool> order = new global::System.Collections.Generic.OrderedDictionary<object, bool>();

			bool global::System.Collections.Generic.ISet<object>.Add(object item)
			{
				if (!Add(item))
				{
					return false;
				}
				order[item ?? this] = true;
				return true;
			}

			void global::System.Collections.Generic.ICollection<object>.Clear()
			{
				Clear();
				order.Clear();
			}

			bool global::System.Collections.Generic.ICollection<object>.Remove(object item)
			{
				order.Remove(item ?? this);
				return Remove(item);
			}

			void global::System.Collections.Generic.ICollection<object>.CopyTo(object[] array, int index)
			{
				foreach (object k in order.Keys)
				{
					array[index++] = ReferenceEquals(k, this) ? null : k;
				}
			}
		}
	}
}
