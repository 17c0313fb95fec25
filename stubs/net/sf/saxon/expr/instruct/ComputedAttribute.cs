// Stand-in for the base engine's ComputedAttribute: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	/// <summary>
	/// Every member throws in this stub, whereas Saxon returns the instruction's name, namespace
	/// and option settings.
	/// </summary>
	public class ComputedAttribute : net.sf.saxon.expr.instruct.AttributeCreator
	{
		public virtual net.sf.saxon.expr.Expression getNameExp()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getNameExp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNameExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getNameExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNamespaceExp()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getNamespaceExp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNamespaceExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getNamespaceExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual bool isAllowNameAsQName()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.isAllowNameAsQName is not available in the engine stand-in");
		}

		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.isXSLT is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getOnEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getOnEmpty is not available in the engine stand-in");
		}

		public virtual int getOptions()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedAttribute.getOptions is not available in the engine stand-in");
		}
	}
}
