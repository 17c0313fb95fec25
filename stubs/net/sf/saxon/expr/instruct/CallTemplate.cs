// Stand-in for the base engine's CallTemplate: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class CallTemplate : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.instruct.WithParam[] getActualParams()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getActualParams is not available in the engine stand-in");
		}

		public virtual int getBindingSlot()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getBindingSlot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getCalledTemplateExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getCalledTemplateExpression is not available in the engine stand-in");
		}

		public virtual string getCalledTemplateName()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getCalledTemplateName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.PreparedStylesheet getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getExecutable is not available in the engine stand-in");
		}

		public virtual object getNsContext()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getNsContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Component getTarget()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getTarget is not available in the engine stand-in");
		}

		public virtual object getTargetTemplate()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getTargetTemplate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.WithParam[] getTunnelParams()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.getTunnelParams is not available in the engine stand-in");
		}

		public virtual bool usesTailRecursion()
		{
			throw new net.sf.saxon.trans.XPathException("CallTemplate.usesTailRecursion is not available in the engine stand-in");
		}
	}
}
