// Stand-in for the Java class library's java.util.Hashtable.
namespace java.util
{
	[global::System.Serializable]
	public class Hashtable : AbstractMap, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		public Hashtable()
		{
		}

		/// <summary>
		/// A negative capacity is ignored here; Java throws IllegalArgumentException.
		/// </summary>
		public Hashtable(int capacity)
		{
		}

		public virtual Enumeration keys()
		{
			return Collections.enumeration(keySet());
		}

		public virtual Enumeration elements()
		{
			return Collections.enumeration(values());
		}

		public virtual bool contains(object value)
		{
			return containsValue(value);
		}
	}
}
