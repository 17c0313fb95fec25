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

		private SequenceType type = SequenceType.ANY_SEQUENCE;

		private Component declaringComponent;

		private bool declaredStreamable;

		private bool tracing;

		// The names of the accumulator-before and accumulator-after functions.
		private static readonly StructuredQName BEFORE = new StructuredQName("", NamespaceConstant.FN, "accumulator-before");

		private static readonly StructuredQName AFTER = new StructuredQName("", NamespaceConstant.FN, "accumulator-after");

		public Accumulator(StructuredQName accumulatorName)
		{
			this.accumulatorName = accumulatorName;
		}

		public virtual StructuredQName getAccumulatorName()
		{
			return accumulatorName;
		}

		public virtual SymbolicName getSymbolicName()
		{
			return new SymbolicName(StandardNames.XSL_ACCUMULATOR, accumulatorName);
		}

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

		public virtual void setPreDescentRules(SimpleMode rules)
		{
			preDescentRules = rules;
		}

		public virtual SimpleMode getPostDescentRules()
		{
			return postDescentRules;
		}

		public virtual void setPostDescentRules(SimpleMode rules)
		{
			postDescentRules = rules;
		}

		public virtual Expression getInitialValueExpression()
		{
			return initialValueExpression;
		}

		public virtual void setInitialValueExpression(Expression exp)
		{
			initialValueExpression = exp;
		}

		public virtual SlotManager getSlotManagerForInitialValueExpression()
		{
			return slotManagerForInitialValueExpression;
		}

		public virtual void setSlotManagerForInitialValueExpression(SlotManager slotManager)
		{
			slotManagerForInitialValueExpression = slotManager;
		}

		public virtual SequenceType getType()
		{
			return type;
		}

		public virtual void setType(SequenceType type)
		{
			this.type = type;
		}

		public virtual Component getDeclaringComponent()
		{
			return declaringComponent;
		}

		public virtual void setDeclaringComponent(Component component)
		{
			declaringComponent = component;
		}

		public virtual bool isDeclaredStreamable()
		{
			return declaredStreamable;
		}

		public virtual void setDeclaredStreamable(bool streamable)
		{
			declaredStreamable = streamable;
		}

		public virtual bool isTracing()
		{
			return tracing;
		}

		public virtual void setTracing(bool tracing)
		{
			this.tracing = tracing;
		}

		public virtual void export(ExpressionPresenter @out, java.util.Map componentIdMap)
		{
			@out.startElement("accumulator");
			@out.emitAttribute("name", accumulatorName.getEQName());
			@out.emitAttribute("as", type.toString());
			@out.emitAttribute("streamable", declaredStreamable ? "1" : "0");
			@out.startElement("init");
			initialValueExpression.export(@out);
			@out.endElement();
			@out.startElement("pre");
			preDescentRules.explainTemplateRules(@out);
			@out.endElement();
			@out.startElement("post");
			postDescentRules.explainTemplateRules(@out);
			@out.endElement();
			@out.endElement();
		}
	}
}
