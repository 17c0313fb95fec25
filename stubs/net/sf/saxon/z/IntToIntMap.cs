// Stand-in for the base engine's IntToIntMap: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntToIntMap : java.lang.Object
	{
		public virtual int get(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("IntToIntMap.get is not available in the engine stand-in");
		}

		public virtual int getDefaultValue()
		{
			return defaultValue;
		}

		public virtual void put(int arg0, int arg1)
		{
		}

		private int defaultValue;

		public virtual void setDefaultValue(int arg0)
		{
			this.defaultValue = arg0;
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("IntToIntMap.size is not available in the engine stand-in");
		}
	}
}
