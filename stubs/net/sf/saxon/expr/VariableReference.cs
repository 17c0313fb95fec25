// Stand-in for the base engine's VariableReference: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class VariableReference : net.sf.saxon.expr.Expression
	{
		public VariableReference()
		{
		}

		private net.sf.saxon.expr.Binding binding;

		public VariableReference(object arg0)
		{
			this.binding = arg0 as net.sf.saxon.expr.Binding;
		}

		public virtual net.sf.saxon.expr.VariableReference copy(net.sf.saxon.expr.parser.RebindingMap rebindingMap0)
		{
			throw new net.sf.saxon.trans.XPathException("VariableReference.copy is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("VariableReference.evaluateVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Binding getBinding()
		{
			return binding;
		}

		// A reference has the type its binding requires.
		public override int getCardinality()
		{
			return binding.getRequiredType().getCardinality();
		}

		public override net.sf.saxon.type.ItemType getItemType()
		{
			return binding.getRequiredType().getPrimaryType();
		}

		/// <summary>
		/// Ignores its arguments here; the engine's version records the static type the reference
		/// is known to have.
		/// </summary>
		public virtual void setStaticType(net.sf.saxon.value.SequenceType sequenceType0, object arg1, int arg2)
		{
		}

		public virtual void fixup(net.sf.saxon.expr.Binding binding0)
		{
			this.binding = binding0;
		}

		public virtual string getEQName()
		{
			throw new net.sf.saxon.trans.XPathException("VariableReference.getEQName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableName()
		{
			throw new net.sf.saxon.trans.XPathException("VariableReference.getVariableName is not available in the engine stand-in");
		}
	}
}
