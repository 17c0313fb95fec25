// Stand-in for the base engine's XSLSequence: the members that the files call or override.
namespace net.sf.saxon.style
{
	/// <summary>
	/// Derives from Object here; the engine's class is a StyleElement.
	/// </summary>
	public class XSLSequence : java.lang.Object
	{
		public virtual net.sf.saxon.expr.Expression compile(net.sf.saxon.style.Compilation exec, net.sf.saxon.style.ComponentDeclaration decl)
		{
			throw new net.sf.saxon.trans.XPathException("XSLSequence.compile is not available in the engine stand-in");
		}

		public virtual object compileSequenceConstructor(net.sf.saxon.style.Compilation compilation0, net.sf.saxon.style.ComponentDeclaration componentDeclaration1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("XSLSequence.compileSequenceConstructor is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return selectExpression as net.sf.saxon.expr.Expression;
		}

		private object selectExpression;

		public virtual void setSelectExpression(object arg0)
		{
			this.selectExpression = arg0;
		}
	}
}
