// Stand-in for the base engine's IntToIntMap: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntToIntMap : java.lang.Object
	{
		private readonly global::System.Collections.Generic.Dictionary<int, int> map = new global::System.Collections.Generic.Dictionary<int, int>();

		public virtual int get(int arg0)
		{
			int value;
			return map.TryGetValue(arg0, out value) ? value : defaultValue;
		}

		public virtual int getDefaultValue()
		{
			return defaultValue;
		}

		public virtual void put(int arg0, int arg1)
		{
			map[arg0] = arg1;
		}

		// no slot number: a key that was never put is seen as absent
		private int defaultValue = int.MaxValue;

		public virtual void setDefaultValue(int arg0)
		{
			this.defaultValue = arg0;
		}

		public virtual int size()
		{
			return map.Count;
		}
	}
}
