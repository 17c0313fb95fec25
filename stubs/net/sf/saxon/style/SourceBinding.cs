// Stand-in for the base engine's SourceBinding: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class SourceBinding : java.lang.Object
	{
		public SourceBinding()
		{
		}

		private object sourceElement;

		public SourceBinding(net.sf.saxon.style.XSLGeneralVariable saxonAssign0)
		{
			this.sourceElement = saxonAssign0;
		}

		public virtual net.sf.saxon.value.SequenceType getDeclaredType()
		{
			throw new net.sf.saxon.trans.XPathException("SourceBinding.getDeclaredType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getInferredType(bool arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SourceBinding.getInferredType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SourceBinding.getSelectExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.XSLGlobalVariable getSourceElement()
		{
			return sourceElement as net.sf.saxon.style.XSLGlobalVariable;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			throw new net.sf.saxon.trans.XPathException("SourceBinding.getVariableQName is not available in the engine stand-in");
		}

		public virtual bool hasProperty(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SourceBinding.hasProperty is not available in the engine stand-in");
		}

		public virtual void prepareAttributes(int arg0)
		{
		}

		/// <summary>
		/// Keeps nothing here; the engine records each reference so it can be bound later.
		/// </summary>
		public virtual void registerReference(net.sf.saxon.expr.BindingReference reference)
		{
		}

		public virtual void registerReference(net.sf.saxon.expr.LocalVariableReference localVariableReference0)
		{
		}
	}
}
