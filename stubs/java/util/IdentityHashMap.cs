// Stand-in for the Java class library's java.util.IdentityHashMap, over a Dictionary comparing by reference.
namespace java.util
{
	[global::System.Serializable]
	public class IdentityHashMap : AbstractMap, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		public IdentityHashMap() : base(new global::System.Collections.Generic.Dictionary<object, object>(global::System.Collections.Generic.ReferenceEqualityComparer.Instance))
		{
		}

		public IdentityHashMap(int capacity) : this()
		{
		}

		internal override global::System.Collections.Generic.IDictionary<object, object> newDictionary()
		{
			return new global::System.Collections.Generic.Dictionary<object, object>(global::System.Collections.Generic.ReferenceEqualityComparer.Instance);
		}
	}
}
