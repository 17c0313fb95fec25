// Stand-in for the base engine's KeyValuePair: the members that the files call or override.
namespace net.sf.saxon.ma.map
{
	public class KeyValuePair : java.lang.Object
	{
		public KeyValuePair()
		{
		}

		public KeyValuePair(object key, net.sf.saxon.om.GroundedValue value)
		{
			this.key = (net.sf.saxon.value.AtomicValue)key;
			this.value = value;
		}

		public net.sf.saxon.value.AtomicValue key;

		public net.sf.saxon.om.GroundedValue value;
	}
}
