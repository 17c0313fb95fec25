// Stand-in for the base engine's XdmValue: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	/// <summary>
	/// Every member throws here, unlike Saxon's working value.
	/// </summary>
	public class XdmValue : java.lang.Object
	{
		public virtual net.sf.saxon.om.Sequence getUnderlyingValue()
		{
			throw new net.sf.saxon.trans.XPathException("XdmValue.getUnderlyingValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item itemAt(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XdmValue.itemAt is not available in the engine stand-in");
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("XdmValue.size is not available in the engine stand-in");
		}

		public static net.sf.saxon.s9api.XdmValue wrap(net.sf.saxon.om.GroundedValue groundedValue0)
		{
			throw new net.sf.saxon.trans.XPathException("XdmValue.wrap is not available in the engine stand-in");
		}
	}
}
