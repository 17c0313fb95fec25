/*
 * Filters a base sequence down to the items whose use expression, evaluated with each item as the
 * context item, compares equal to the search value. Instead of scanning, it answers through a
 * SearchableValue index. When the base is a variable reference, iterate builds the searchable form
 * once and stores it back into the variable, so later evaluations reuse it. When the base is not a
 * variable reference, optimize rewrites the node into an ordinary filter with a general comparison
 * predicate, wrapping it in a let when the search value depends on the focus. Type checking gives
 * the use operand the base's item type as its focus, while base and search are checked against the
 * outer context.
 */
namespace com.weldelia.ee.optim
{
	using IKVM.Attributes;

	using System;
	using System.Runtime.CompilerServices;

	using Expression = net.sf.saxon.expr.Expression;
	using FilterExpression = net.sf.saxon.expr.FilterExpression;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using LocalVariableReference = net.sf.saxon.expr.LocalVariableReference;
	using Operand = net.sf.saxon.expr.Operand;
	using OperandRole = net.sf.saxon.expr.OperandRole;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using GlobalVariable = net.sf.saxon.expr.instruct.GlobalVariable;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using PathMap = net.sf.saxon.expr.parser.PathMap;
	using RebindingMap = net.sf.saxon.expr.parser.RebindingMap;
	using AtomicComparer = net.sf.saxon.expr.sort.AtomicComparer;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using EmptyIterator = net.sf.saxon.tree.iter.EmptyIterator;
	using XPathException = net.sf.saxon.trans.XPathException;
	using EmptySequence = net.sf.saxon.value.EmptySequence;

	public sealed class IndexedFilterExpression : Expression
	{

		/// <summary>
		/// The sequence being filtered. Its item type and special properties become those of this
		/// expression.
		/// </summary>
		internal Operand baseOp;
		/// <summary>
		/// Evaluated once per base item, with that item as focus, to produce the key being matched.
		/// </summary>
		internal Operand useOp;
		/// <summary>
		/// Evaluated in the outer context and checked against a single atomic role.
		/// </summary>
		internal Operand searchOp;
		/// <summary>
		/// Passed to the searchable value after provideContext binds it to the dynamic context. It
		/// also takes part in equals.
		/// </summary>
		internal AtomicComparer comparer;
		/// <summary>
		/// Passed through unchanged to SearchableValue.findItems. It is exported as the "u" flag.
		/// </summary>
		internal bool convertUntypedToOther;

		[LineNumberTable((ushort)98), MethodImpl(MethodImplOptions.NoInlining)]
		public Expression getBaseExpression()
		{
			return baseOp.getChildExpression();
		}

		[LineNumberTable((ushort)109), MethodImpl(MethodImplOptions.NoInlining)]
		public Expression getUseExpression()
		{
			return useOp.getChildExpression();
		}

		[LineNumberTable((ushort)119), MethodImpl(MethodImplOptions.NoInlining)]
		public Expression getSearchExpression()
		{
			return searchOp.getChildExpression();
		}

		public bool isConvertUntypedToOther()
		{
			return convertUntypedToOther;
		}

		public AtomicComparer getComparer()
		{
			return comparer;
		}

		/// <summary>
		/// The addition happens before the XORs: (name hash + base hash) ^ use hash ^ search hash.
		/// The comparer and the flag do not contribute.
		/// </summary>
		[LineNumberTable(new byte[] { 160, 187, 107, 108, 108, 235, 61 }), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeHashCode()
		{
			return (java.lang.String.instancehelper_hashCode("IndexedFilterExpression") + getBaseExpression().hashCode() ^ getUseExpression().hashCode()) ^ getSearchExpression().hashCode();
		}

		/// <summary>
		/// Plain constructor used by copy. The operands are taken as given, with no side swap and
		/// no marking of global variables.
		/// </summary>
		[LineNumberTable(new byte[] { 
			159, 128, 99, 104, 114, 114, 114, 104, 103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public IndexedFilterExpression(Expression @base, Expression use, Expression search, AtomicComparer comparer, bool convertUntypedToOther)
		{
			this.baseOp = new Operand(this, @base, OperandRole.SAME_FOCUS_ACTION);
			this.useOp = new Operand(this, use, FilterExpression.FOCUS_CHILD_CAN_BE_REPEATED);
			this.searchOp = new Operand(this, search, OperandRole.SINGLE_ATOMIC);
			this.comparer = comparer;
			this.convertUntypedToOther = convertUntypedToOther;
		}

		/// <summary>
		/// Builds the node from a comparison that filters a variable.
		/// </summary>
		[LineNumberTable(new byte[] { 
			159, 132, 98, 104, 114, 99, 119, 153, 119, 151, 
			108, 108, 127, 0, 146
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public IndexedFilterExpression(VariableReference start, net.sf.saxon.expr.ComparisonExpression filter, bool indexFirstOperand)
		{
			this.baseOp = new Operand(this, start, OperandRole.SAME_FOCUS_ACTION);
			// indexFirstOperand picks which side of the comparison becomes the per-item key (use),
			// with the other side becoming the searched value. For example, with the flag set, in
			// @id = $x the left side @id is indexed and $x is searched for.
			if (indexFirstOperand)
			{
				this.useOp = new Operand(this, filter.getLhsExpression(), FilterExpression.FOCUS_CHILD_CAN_BE_REPEATED);
				this.searchOp = new Operand(this, filter.getRhsExpression(), OperandRole.SINGLE_ATOMIC);
			}
			else
			{
				this.useOp = new Operand(this, filter.getRhsExpression(), FilterExpression.FOCUS_CHILD_CAN_BE_REPEATED);
				this.searchOp = new Operand(this, filter.getLhsExpression(), OperandRole.SINGLE_ATOMIC);
			}
			this.comparer = filter.getAtomicComparer();
			this.convertUntypedToOther = filter.convertsUntypedToOther();
			// A global base variable is flagged as indexed the first time such a node is built
			// over it. Later constructions see the flag already set and skip this.
			if (start.getBinding() is GlobalVariable && !((GlobalVariable)start.getBinding()).isIndexedVariable())
			{
				((GlobalVariable)start.getBinding()).setIndexedVariable();
			}
		}

		/// <summary>
		/// Operands are returned in the order base, use, search, which is also the order typeCheck
		/// and export handle them.
		/// </summary>
		[LineNumberTable((ushort)77), Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public override java.lang.Iterable operands()
		{
			return operandList(new Operand[]
			{
				this.baseOp,
				this.useOp,
				this.searchOp
			});
		}

		/// <summary>
		/// Only items taken from the base are returned, so the item type is the base's.
		/// </summary>
		[LineNumberTable((ushort)88), MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.ItemType getItemType()
		{
			return getBaseExpression().getItemType();
		}

		/// <summary>
		/// The base must be checked first, because its resulting item type becomes the context item
		/// type for checking the use operand. The search operand keeps the caller's context.
		/// </summary>
		[LineNumberTable(new byte[] { 
			101, 141, 140, 110, 109, 141
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			this.baseOp.typeCheck(visitor, contextInfo);
			net.sf.saxon.type.ItemType itemType = getBaseExpression().getItemType();
			ContextItemStaticInfo contextItemStaticInfo = visitor.getConfiguration().makeContextItemStaticInfo(itemType, false);
			this.useOp.typeCheck(visitor, contextItemStaticInfo);
			this.searchOp.typeCheck(visitor, contextInfo);
			return this;
		}

		/// <summary>
		/// The indexed form is kept only when the base is a variable reference. Anything else
		/// becomes a FilterExpression with a general equality comparison, which is then optimized
		/// further.
		/// </summary>
		[LineNumberTable(new byte[] { 
			160, 65, 112, 112, 102, 127, 21, 108, 113, 120, 
			105, 119, 103, 139, 120, 109, 112, 107, 116, 172
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression optimize(ExpressionVisitor visitor, ContextItemStaticInfo contextItemType)
		{
			if (!(getBaseExpression() is VariableReference))
			{
				if (ExpressionTool.dependsOnFocus(getSearchExpression()))
				{
					// A search expression that reads the focus would see each base item once it
					// sits inside the predicate. It is therefore bound in a let outside the filter
					// and referenced through a local variable, which keeps it evaluated in the
					// outer context. The variable name is "vv" followed by this node's computed
					// hash code.
					LetExpression letExpression = new LetExpression();
					letExpression.setVariableQName(new StructuredQName("vv", "http://saxon.sf.net/generated-variable", new java.lang.StringBuilder().append("vv").append((object)java.lang.Integer.valueOf(computeHashCode())).toString()));
					letExpression.setSequence(getSearchExpression());
					letExpression.setRequiredType(getSearchExpression().getStaticType());
					
					GeneralComparisonEE comparison = new GeneralComparisonEE(getUseExpression(), net.sf.saxon.expr.parser.Token.EQUALS, new LocalVariableReference(letExpression));
					Expression expression = comparison.typeCheck(visitor, visitor.getConfiguration().makeContextItemStaticInfo(getBaseExpression().getItemType(), false));
					letExpression.setAction(new FilterExpression(getBaseExpression(), expression));
					ExpressionTool.copyLocationInfo(this, letExpression);
					return letExpression.optimize(visitor, contextItemType);
				}
				
				// Without a focus dependency, the search expression can sit directly in the
				// predicate.
				GeneralComparisonEE comparison2 = new GeneralComparisonEE(getUseExpression(), net.sf.saxon.expr.parser.Token.EQUALS, getSearchExpression());
				net.sf.saxon.type.ItemType itemType = getBaseExpression().getItemType();
				ContextItemStaticInfo contextInfo = visitor.getConfiguration().makeContextItemStaticInfo(itemType, false);
				Expression predicate = comparison2.typeCheck(visitor, contextInfo);
				
				FilterExpression filterExpression = new FilterExpression(getBaseExpression(), predicate);
				return filterExpression.optimize(visitor, contextItemType);
			}
			// Base is a variable reference, so the node stays as it is and iterate can cache the
			// searchable value in that variable.
			return this;
		}

		/// <summary>
		/// Results are produced only by iteration.
		/// </summary>
		public override int getImplementationMethod()
		{
			return net.sf.saxon.expr.Expression.ITERATE_METHOD;
		}

		/// <summary>
		/// Copies all three operands with the rebinding map applied. The comparer object and the
		/// flag are shared with the original, not copied.
		/// </summary>
		[LineNumberTable(new byte[] { 
			160, 110, 97, 108, 108, 189, 103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy(RebindingMap rebindings)
		{
			IndexedFilterExpression indexedFilterExpression = new IndexedFilterExpression(getBaseExpression().copy(rebindings), getUseExpression().copy(rebindings), getSearchExpression().copy(rebindings), this.comparer, this.convertUntypedToOther);
			ExpressionTool.copyLocationInfo(this, indexedFilterExpression);
			return indexedFilterExpression;
		}

		/// <summary>
		/// Zero or more, whatever the base's cardinality, since any number of items can match.
		/// </summary>
		protected internal override int computeCardinality()
		{
			return net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE;
		}

		/// <summary>
		/// Returns the base's special properties unchanged.
		/// </summary>
		[LineNumberTable((ushort)254), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeSpecialProperties()
		{
			return getBaseExpression().getSpecialProperties();
		}

		/// <summary>
		/// The use operand is mapped relative to the nodes the base reaches, because it runs with
		/// those items as focus. The search operand is mapped relative to the incoming node set.
		/// The base's result is returned as this expression's result.
		/// </summary>
		[LineNumberTable(new byte[] { 160, 154, 110, 110, 110 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			PathMap.PathMapNodeSet target = getBaseExpression().addToPathMap(pathMap, pathMapNodeSet);
			getUseExpression().addToPathMap(pathMap, target);
			getSearchExpression().addToPathMap(pathMap, pathMapNodeSet);
			return target;
		}

		/// <summary>
		/// Two nodes are equal only when all three operands are isEqual and the comparers and flags
		/// also match.
		/// </summary>
		[LineNumberTable(new byte[] { 160, 169, 107, 103, 116, 115, 126, 249, 61, 225, 70 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override bool equals(object other)
		{
			if (other is IndexedFilterExpression)
			{
				IndexedFilterExpression indexedFilterExpression = (IndexedFilterExpression)other;
				return getBaseExpression().isEqual(indexedFilterExpression.getBaseExpression()) && getUseExpression().isEqual(indexedFilterExpression.getUseExpression()) && getSearchExpression().isEqual(indexedFilterExpression.getSearchExpression()) && java.lang.Object.instancehelper_equals(this.comparer, indexedFilterExpression.comparer) && this.convertUntypedToOther == indexedFilterExpression.convertUntypedToOther;
			}
			return false;
		}

		/// <summary>
		/// Obtains a searchable form of the base and delegates the search to it, asking for every
		/// match (firstOnly is false). An empty base, whether an EmptySequence or a searchable
		/// value of length 0, returns an empty iterator without evaluating the search expression.
		/// </summary>
		[LineNumberTable(new byte[] 
		{ 
			160, 204, 135, 107, 109, 104, 104, 104, 140, 108,
			108, 104, 116, 104, 125, 165, 98, 237, 69, 104,
			136, 110, 97, 109
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<*>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
		{
			Expression exp = getBaseExpression();
			SearchableValue searchableValue;
			if (exp is VariableReference)
			{
				net.sf.saxon.om.Sequence sequence = ((VariableReference)exp).evaluateVariable(context);
				if (sequence is EmptySequence)
				{
					return EmptyIterator.emptyIterator();
				}
				// A variable that already holds a searchable value, for example one stored by an
				// earlier call, is used directly with no rebuild.
				if (sequence is SearchableValue)
				{
					searchableValue = (SearchableValue)sequence;
				}
				else
				{
					// The first evaluation converts the variable's value and writes it back to the
					// local slot or the global bindery. Later evaluations then take the branch
					// above. For any other binding kind, the value is rebuilt on every call.
					searchableValue = SearchableValue.makeSearchableValue(sequence.iterate());
					net.sf.saxon.expr.Binding binding = ((VariableReference)exp).getBinding();
					if (binding is net.sf.saxon.expr.LocalBinding)
					{
						context.setLocalVariable(((net.sf.saxon.expr.LocalBinding)binding).getLocalSlotNumber(), searchableValue);
					}
					else if (binding is GlobalVariable)
					{
						context.getController().getBindery(((GlobalVariable)binding).getPackageData()).setGlobalVariable((GlobalVariable)binding, searchableValue);
					}
				}
			}
			else
			{
				// A base that is not a variable reference is rebuilt on every call and nothing is
				// cached.
				searchableValue = SearchableValue.makeSearchableValue(exp.iterate(context));
			}
			if (searchableValue.getLength() == 0)
			{
				return EmptyIterator.emptyIterator();
			}
			// Binds the comparer to the dynamic context for this evaluation only. The stored
			// comparer is not replaced.
			AtomicComparer atomicComparer = this.comparer.provideContext(context);
			SequenceIterator sequenceIterator = getSearchExpression().iterate(context);
			return searchableValue.findItems(getUseExpression(), sequenceIterator, this.convertUntypedToOther, false, atomicComparer, context);
		}

		[LineNumberTable(new byte[] { 160, 250, 108, 120 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override int computeDependencies()
		{
			// The base and search dependencies pass through whole, since both are evaluated in the
			// caller's context.
			int baseDependencies = getBaseExpression().getDependencies();
			int otherDependencies = getUseExpression().getDependencies();
			// Only the masked bits of the use dependencies pass up, because that
			// operand is evaluated with a focus that this expression supplies.
			return baseDependencies | getSearchExpression().getDependencies() | (otherDependencies & 993);
		}

		public override string getExpressionName()
		{
			return "indexedFilter";
		}

		/// <summary>
		/// Writes an "indexedFilter2" element, which differs from the name getExpressionName
		/// returns. The comparer is saved as "comp", "flags" is set to "u" only when untyped values
		/// are converted, and the children follow with roles base, use and search.
		/// </summary>
		[LineNumberTable(new byte[] { 
			161, 20, 141, 118, 104, 144, 107, 108, 107, 108,
			107, 108, 103
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("indexedFilter2", this);
			@out.emitAttribute("comp", this.comparer.save());
			if (this.convertUntypedToOther)
			{
				@out.emitAttribute("flags", "u");
			}
			@out.setChildRole("base");
			getBaseExpression().export(@out);
			@out.setChildRole("use");
			getUseExpression().export(@out);
			@out.setChildRole("search");
			getSearchExpression().export(@out);
			@out.endElement();
		}

		/// <summary>
		/// Produces the form B[(:indexed:)U=S], built from the short strings of the base, use and
		/// search operands.
		/// </summary>
		[LineNumberTable(new byte[] { 161, 38, 127, 1, 63, 27 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override string toShortString()
		{
			return new java.lang.StringBuilder().append(getBaseExpression().toShortString()).append("[(:indexed:)").append(getUseExpression().toShortString()).append("=").append(getSearchExpression().toShortString()).append("]")
				.toString();
		}
	}
}
