// Stand-in for the base engine's FixedAttribute: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class FixedAttribute : net.sf.saxon.expr.instruct.AttributeCreator
	{
		public virtual net.sf.saxon.om.NodeName evaluateNodeName(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.evaluateNodeName is not available in the engine stand-in");
		}

		public virtual object getAttributeName()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getAttributeName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getContentExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual int getLocationId()
		{
			return base.getLocationId();
		}

		public virtual int getOptions()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getOptions is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SimpleType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("FixedAttribute.getSchemaType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelect()
		{
			return base.getSelect();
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
