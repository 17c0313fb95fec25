/*
 * Answers a filter of the form V[E1 = E2] with one boolean test instead of a scan: the value of
 * the variable reference is wrapped in an IndexedValue keyed by each item's atomized value, and
 * that index is asked for items matching the values produced by the lookup expression. The
 * constructor registers the base and lookup as operands, builds the fixed key expression, and
 * flags a global variable binding as indexed. At run time effectiveBooleanValue does all the work
 * and evaluateItem only wraps its answer as a boolean. For a function parameter the built index is
 * written back into the parameter's local slot, so later evaluations in the same frame reuse it.
 */
using System;
namespace com.weldelia.ee.optim
{
	
	using Atomizer = net.sf.saxon.expr.Atomizer;
	using ContextItemExpression = net.sf.saxon.expr.ContextItemExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using Operand = net.sf.saxon.expr.Operand;
	using OperandRole = net.sf.saxon.expr.OperandRole;
	using StaticProperty = net.sf.saxon.expr.StaticProperty;
	using UserFunctionParameter = net.sf.saxon.expr.instruct.UserFunctionParameter;
	using GlobalVariable = net.sf.saxon.expr.instruct.GlobalVariable;
	using RebindingMap = net.sf.saxon.expr.parser.RebindingMap;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using AtomicComparer = net.sf.saxon.expr.sort.AtomicComparer;
	using Binding = net.sf.saxon.expr.Binding;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using Sequence = net.sf.saxon.om.Sequence;
	using Item = net.sf.saxon.om.Item;
	using ItemType = net.sf.saxon.type.ItemType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using IKVM.Attributes;
	
	/// <summary>An IndexedLookupExpression represents an integrated expression of the form V[E1 = E2]. Here V is a VariableReference (to a global
	/// variable or function parameter, it may be indexed or not), and E1/E2 are expressions; either E1 or E2 will be context-sensitive to the
	/// extent of being dependent on the value of the context item. The idea is to evaluate the expression by searching the index, thus avoiding
	/// a sequential scan of V. </summary>
	public sealed class IndexedLookupExpression:Expression
	{
		/// <summary>
		/// Operand holding V; getBase casts its child to VariableReference, so setBase and copy
		/// must only ever place a variable reference here.
		/// </summary>
		private Operand baseOp;
		private Operand lookupOp;
		/// <summary>
		/// Key applied to each item of V when indexing: the atomized context item, so each item is
		/// indexed by its own typed value. It is not an operand, so copy rebuilds it through the
		/// constructor instead of copying it.
		/// </summary>
		private Expression use;
		/// <summary>
		/// Comparer for matching keys; it is bound to the dynamic context on each evaluation via
		/// provideContext.
		/// </summary>
		private AtomicComparer comparer;
		
		[LineNumberTable(102)]
		public VariableReference getBaseExpression()
		{
			return getBase();
		}
		
		public Expression getUseExpression()
		{
			return use;
		}
		
		[LineNumberTable(80)]
		public Expression getLookup()
		{
			return lookupOp.getChildExpression();
		}
		
		public AtomicComparer getAtomicComparer()
		{
			return comparer;
		}
		
		[LineNumberTable(new byte[]{159, 187, 104, 114, 114, 117, 108, 103, 127, 0, 146})]
		public IndexedLookupExpression(VariableReference @base, Expression lookup, AtomicComparer comparer)
		{
			baseOp = new Operand(this, @base, OperandRole.cps);
			lookupOp = new Operand(this, lookup, OperandRole.cps);
			
			use = new Atomizer(new ContextItemExpression());
			// The key expression gets the lookup's location, so diagnostics raised while indexing
			// point at the source of the comparison.
			net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(lookup, use);
			
			this.comparer = comparer;
			
			// Only a global variable binding is flagged, and only when not yet flagged, so
			// repeated construction through copy leaves it unchanged.
			if (@base.getBinding() is GlobalVariable && !((GlobalVariable) @base.getBinding()).isIndexedVariable())
			{
				((GlobalVariable) @base.getBinding()).setIndexedVariable();
			}
		}
		
		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			// Operands are not visited here, so the subtree is returned exactly as constructed.
			return this; // it's already in optimized form
		}
		
		[LineNumberTable(62)]
		public VariableReference getBase()
		{
			return (VariableReference) baseOp.getChildExpression();
		}
		
		
		[LineNumberTable(new byte[]{160, 96, 109, 109, 108, 104, 113, 114, 98, 226, 74, 209, 103, 110, 127, 0})]
		public override bool effectiveBooleanValue(XPathContext context)
		{
			// If the value is already an IndexedValue it is used directly; otherwise an index is
			// built from a fresh iteration of the sequence.
			Sequence baseValue = getBase().evaluateVariable(context);
			if (!(baseValue is IndexedValue))
			{
				Binding binding = getBase().getBinding();
				if (binding is UserFunctionParameter)
				{
					// Save the value of the variable for next time
					IndexedValue indexedValue = new IndexedValue(baseValue.iterate());
					// Storing the index in the parameter's own slot means the next evaluation in
					// this frame finds an IndexedValue and skips rebuilding it.
					context.setLocalVariable(((UserFunctionParameter) binding).getLocalSlotNumber(), indexedValue);
					baseValue = indexedValue;
				}
				else
				{
					// For any other binding nothing stores the index, so it is rebuilt on every
					// evaluation.
					baseValue = new IndexedValue(baseValue.iterate());
				}
			}
			IndexedValue indexedBase = (IndexedValue) baseValue;
			
			SequenceIterator lookup = getLookup().iterate(context);
			// Every value from the lookup sequence is searched in the index using use as the key
			// and the context-bound comparer.
			SequenceIterator lookupResult = indexedBase.findItems(use, lookup, true, true, comparer.provideContext(context), context);
			// Only existence matters: the first match decides true, and no match gives false.
			return lookupResult.next() != null;
		}

		[LineNumberTable(58), Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;")]
		public override java.lang.Iterable operands()
		{
			// Base comes before lookup, the same order export writes them.
			return  operandList(new Operand[]{baseOp, lookupOp});
		}
		
		[LineNumberTable(new byte[]{16, 110})]
		public void  setBase(VariableReference @base)
		{
			this.baseOp.setChildExpression(@base);
		}
		
		[LineNumberTable(new byte[]{20, 110})]
		public void  setLookup(Expression lookup)
		{
			this.lookupOp.setChildExpression(lookup);
		}
		
		
		[LineNumberTable(92)]
		public override ItemType getItemType()
		{
			return BuiltInAtomicType.BOOLEAN;
		}
		
		[LineNumberTable(new byte[]{100, 97, 127, 9, 103})]
		public override Expression copy(RebindingMap rebindings)
		{
			// Going through the constructor recreates the key expression and shares the same
			// comparer object with the copy.
			IndexedLookupExpression copy = new IndexedLookupExpression((VariableReference) getBase().copy(rebindings), getLookup().copy(rebindings), comparer);

            ExpressionTool.copyLocationInfo(this, copy);
			return copy;
		}
		
		protected override internal int computeCardinality()
		{
			// The result is always a single boolean, whatever the size of V.
			return StaticProperty.EXACTLY_ONE;
		}
		
		[LineNumberTable(176)]
		protected override internal int computeSpecialProperties()
		{
			// Special properties are taken from the base variable reference alone.
			return getBase().getSpecialProperties();
		}
		
		public override int getImplementationMethod()
		{
			return EVALUATE_METHOD;
		}

        [LineNumberTable(new byte[] { 160, 78, 104, 103, 159, 12 })]
        public override bool equals(object other)
        {
            if (other is IndexedLookupExpression)
            {
                IndexedLookupExpression ile = (IndexedLookupExpression)other;
                // Equality compares base and lookup; the comparer is not part of the test.
                return (getBase().equals(ile.getBase())) &&
                    (getLookup().equals((object)ile.getLookup()));
            }
            else
            {
                return false;
            }
        }

        [LineNumberTable(206)]
		protected internal override int computeHashCode()
		{
			// The hash adds the constant name's hash to those of base and lookup, matching the
			// fields equals compares.
			return java.lang.String.instancehelper_hashCode("IndexedLookupExpression") + getBase().computeHashCode() + getLookup().hashCode();
		}
		
		[LineNumberTable(238)]
		public override Item evaluateItem(XPathContext context)
		{
			return BooleanValue.get(effectiveBooleanValue(context));
		}
		
		[LineNumberTable(250)]
		public override int computeDependencies()
		{
			// Dependencies are the union of both operands; the context-item dependence of the key
			// expression stays inside the index.
			return getBase().getDependencies() | getLookup().getDependencies();
		}
		
		
		public override System.String getExpressionName()
		{
			return "indexedLookup";
		}
		
		[LineNumberTable(new byte[]{160, 158, 109, 118, 108, 108, 103})]
		public override void  export(ExpressionPresenter destination)
		{
			destination.startElement("indexedLookup", this);
			// The comparer is written as the comp attribute, followed by base and then lookup as
			// child elements.
			destination.emitAttribute("comp", comparer.save());
			getBase().export(destination);
            getLookup().export(destination);
			destination.endElement();
		}
	}
}
