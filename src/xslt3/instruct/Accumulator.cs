using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.xslt3.instruct
{
	/// <summary>
	/// A compiled xsl:accumulator: its initial value, and the rules applied on the way into each
	/// node (pre-descent) and on the way out (post-descent).
	/// </summary>
	public class Accumulator : java.lang.Object
	{
		private StructuredQName accumulatorName;

		private SimpleMode preDescentRules;

		private SimpleMode postDescentRules;

		private Expression initialValueExpression;

		private SlotManager slotManagerForInitialValueExpression;

		/// <summary>
		/// With no declared type, the accumulator's value may be any sequence.
		/// </summary>
		private SequenceType type = SequenceType.ANY_SEQUENCE;

		private Component declaringComponent;

		// The names of the accumulator-before and accumulator-after functions.
		private static readonly StructuredQName BEFORE = new StructuredQName("", NamespaceConstant.FN, "accumulator-before");

		private static readonly StructuredQName AFTER = new StructuredQName("", NamespaceConstant.FN, "accumulator-after");

		public Accumulator(StructuredQName accumulatorName)
		{
			this.accumulatorName = accumulatorName;
		}

		/// <summary>
		/// A new name is built on each call, keyed by the accumulator kind and this accumulator's
		/// name.
		/// </summary>
		public virtual SymbolicName getSymbolicName()
		{
			return new SymbolicName(StandardNames.XSL_ACCUMULATOR, accumulatorName);
		}

		/// <summary>
		/// The same function names are returned for every accumulator. The accumulator's own name
		/// comes from getSymbolicName.
		/// </summary>
		public virtual StructuredQName getFirstName()
		{
			return BEFORE;
		}

		public virtual StructuredQName getSecondName()
		{
			return AFTER;
		}

		public virtual SimpleMode getPreDescentRules()
		{
			return preDescentRules;
		}

		public virtual SimpleMode getPostDescentRules()
		{
			return postDescentRules;
		}

		public virtual Expression getInitialValueExpression()
		{
			return initialValueExpression;
		}

		public virtual SlotManager getSlotManagerForInitialValueExpression()
		{
			return slotManagerForInitialValueExpression;
		}

		public virtual SequenceType getType()
		{
			return type;
		}

		public virtual Component getDeclaringComponent()
		{
			return declaringComponent;
		}
	}
}
