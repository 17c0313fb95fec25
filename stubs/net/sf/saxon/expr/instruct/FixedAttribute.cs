// Stand-in for the base engine's FixedAttribute: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class FixedAttribute : net.sf.saxon.expr.instruct.AttributeCreator
	{
		public virtual object getAttributeName()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getAttributeName is not available in the engine stand-in");
		}

		public virtual int getOptions()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getOptions is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SimpleType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getSchemaType is not available in the engine stand-in");
		}

		public virtual int getAttributeFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getAttributeFingerprint is not available in the engine stand-in");
		}

		public virtual int getAttributeNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getAttributeNameCode is not available in the engine stand-in");
		}
	}
}
