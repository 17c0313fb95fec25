// Stand-in for the Java class library's java.util.Stack.
namespace java.util
{
	[global::System.Serializable]
	public class Stack : Vector
	{
		public Stack()
		{
		}

		public virtual object push(object obj)
		{
			items.Add(obj);
			return obj;
		}

		public virtual object pop()
		{
			object top = peek();
			items.RemoveAt(items.Count - 1);
			return top;
		}

		public virtual object peek()
		{
			if (items.Count == 0)
			{
				throw new EmptyStackException();
			}
			return items[items.Count - 1];
		}

		public virtual bool empty()
		{
			return items.Count == 0;
		}

		public virtual int search(object obj)
		{
			int i = lastIndexOf(obj);
			return i >= 0 ? items.Count - i : -1;
		}
	}
}
