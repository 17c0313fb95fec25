// Stand-in for the base engine's XSLEvaluate: the members that the files call or override.
namespace net.sf.saxon.style
{
	/// <summary>
	/// Derives from Object here, not from StyleElement as the engine class does.
	/// </summary>
	public class XSLEvaluate : java.lang.Object
	{
		public virtual net.sf.saxon.expr.Expression getBaseUriExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getBaseUriExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.Compilation getCompilation()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getCompilation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getContextItemExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getContextItemExpression is not available in the engine stand-in");
		}

		public virtual string getDefaultXPathNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getDefaultXPathNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNamespaceContextExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getNamespaceContextExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getOptionsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getOptionsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getRequiredType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSchemaAwareExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getSchemaAwareExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getTargetExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getTargetExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.WithParam[] getWithParamInstructions(object arg0, object arg1, net.sf.saxon.style.ComponentDeclaration componentDeclaration2, bool arg3)
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getWithParamInstructions is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getWithParamsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XSLEvaluate.getWithParamsExpression is not available in the engine stand-in");
		}
	}
}
