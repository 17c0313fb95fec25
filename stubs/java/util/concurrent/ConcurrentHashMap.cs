// Stand-in for the Java class library's java.util.concurrent.ConcurrentHashMap, over a .NET
// ConcurrentDictionary.
namespace java.util.concurrent
{
	[global::System.Serializable]
	public class ConcurrentHashMap : java.util.AbstractMap, java.io.Serializable.__Interface
	{
		public ConcurrentHashMap() : base(new global::System.Collections.Concurrent.ConcurrentDictionary<object, object>())
		{
		}

		/// <summary>
		/// Capacity is ignored, so a negative one does not throw as in Java.
		/// </summary>
		public ConcurrentHashMap(int capacity) : this()
		{
		}

		internal override global::System.Collections.Generic.IDictionary<object, object> newDictionary()
		{
			return new global::System.Collections.Concurrent.ConcurrentDictionary<object, object>();
		}
	}
}
