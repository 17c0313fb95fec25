// Stand-in for the Java class library's java.util.LinkedHashMap, over .NET's OrderedDictionary.
namespace java.util
{
	[global::System.Serializable]
	public class LinkedHashMap : HashMap
	{
		public LinkedHashMap() : base(new global::System.Collections.Generic.OrderedDictionary<object, object>())
		{
		}

		public LinkedHashMap(int capacity) : this()
		{
		}

		public LinkedHashMap(Map m) : this()
		{
			putAll(m);
		}

		internal override global::System.Collections.Generic.IDictionary<object, object> newDictionary()
		{
			return new global::System.Collections.Generic.OrderedDictionary<object, object>();
		}
	}
}
