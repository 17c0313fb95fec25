// Stand-in for the base engine's ExternalObject: an item that wraps an object of the host language.
namespace net.sf.saxon.value
{
	public class ExternalObject : java.lang.Object, net.sf.saxon.om.Item
	{
		public virtual object getObject()
		{
			throw new net.sf.saxon.trans.XPathException("ExternalObject.getObject is not available in the engine stand-in");
		}

		public virtual string getStringValue()
		{
			object value = getObject();
			return value == null ? "" : value.ToString();
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			return getStringValue();
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			return new net.sf.saxon.value.StringValue(getStringValue());
		}
	}
}
