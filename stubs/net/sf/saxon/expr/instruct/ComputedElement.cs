// Stand-in for the base engine's ComputedElement: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	/// <summary>
	/// Every member throws in this stub, whereas Saxon returns the instruction's name and namespace
	/// settings.
	/// </summary>
	public class ComputedElement : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getNameExp()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.getNameExp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNameExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.getNameExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNamespaceExp()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.getNamespaceExp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNamespaceExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.getNamespaceExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.getNamespaceResolver is not available in the engine stand-in");
		}

		public virtual bool isAllowNameAsQName()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.isAllowNameAsQName is not available in the engine stand-in");
		}

		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("ComputedElement.isXSLT is not available in the engine stand-in");
		}
	}
}
