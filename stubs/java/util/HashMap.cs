// Stand-in for the Java class library's java.util.HashMap, over a .NET Dictionary.
namespace java.util
{
	[global::System.Serializable]
	public class HashMap : AbstractMap, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		public HashMap()
		{
		}

		public HashMap(int capacity)
		{
		}

		public HashMap(int capacity, float loadFactor)
		{
		}

		public HashMap(Map m)
		{
			putAll(m);
		}

		internal HashMap(global::System.Collections.Generic.IDictionary<object, object> dict) : base(dict)
		{
		}

		protected internal override object clone()
		{
			return base.clone();
		}
	}
}
