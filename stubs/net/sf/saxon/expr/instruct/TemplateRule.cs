// Stand-in for the base engine's TemplateRule: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class TemplateRule : java.lang.Object
	{
		public virtual void initialize()
		{
		}

		private bool declaredStreamable;

		public virtual bool isDeclaredStreamable()
		{
			return declaredStreamable;
		}

		public virtual void setDeclaredStreamable(bool streamable)
		{
			this.declaredStreamable = streamable;
		}

		public virtual void prepareInitializer(global::net.sf.saxon.style.Compilation compilation, global::net.sf.saxon.style.ComponentDeclaration decl, global::net.sf.saxon.om.StructuredQName modeName)
		{
		}

		public virtual global::net.sf.saxon.expr.instruct.TemplateRule copy()
		{
			throw new net.sf.saxon.trans.XPathException("TemplateRule.copy is not available in the engine stand-in");
		}

		public net.sf.saxon.expr.Expression body;

		public net.sf.saxon.pattern.Pattern matchPattern;

		public java.util.List slaveCopies;

		/// <summary>
		/// Empty here. Saxon evaluates the rule's body in the given context.
		/// </summary>
		public virtual void apply(net.sf.saxon.expr.XPathContextMajor xPathContextMajor0)
		{
		}

		public virtual void copyTo(net.sf.saxon.expr.instruct.TemplateRule templateRuleEE0)
		{
		}

		public virtual void explainProperties(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0)
		{
		}

		public virtual net.sf.saxon.expr.Expression getBody()
		{
			return body;
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("TemplateRule.getLineNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
		{
			throw new net.sf.saxon.trans.XPathException("TemplateRule.getStackFrameMap is not available in the engine stand-in");
		}

		public virtual string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("TemplateRule.getSystemId is not available in the engine stand-in");
		}

		public virtual bool isActuallyStreamable(global::java.util.List reasons)
		{
			throw new net.sf.saxon.trans.XPathException("TemplateRule.isActuallyStreamable is not available in the engine stand-in");
		}

		/// <summary>
		/// Accepts only an ErrorExpression here. Saxon's setBody takes any Expression.
		/// </summary>
		public virtual void setBody(net.sf.saxon.expr.ErrorExpression errorExpression0)
		{
			this.body = errorExpression0;
		}

		public virtual net.sf.saxon.pattern.Pattern getMatchPattern()
		{
			return matchPattern;
		}

		public virtual void setMatchPattern(net.sf.saxon.pattern.Pattern pattern)
		{
			matchPattern = pattern;
		}
	}
}
