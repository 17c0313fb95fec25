using System;
namespace com.weldelia.hof
{
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using IKVM.Attributes;
	
	using Expression = net.sf.saxon.expr.Expression;
	using ExpressionTool = net.sf.saxon.expr.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.ExpressionVisitor;
	using ItemMappingFunction = net.sf.saxon.expr.ItemMappingFunction;
	using ItemMappingIterator = net.sf.saxon.expr.ItemMappingIterator;
	using Literal = net.sf.saxon.expr.Literal;
	using RoleLocator = net.sf.saxon.expr.RoleLocator;
	using UnaryExpression = net.sf.saxon.expr.UnaryExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using FunctionItem = net.sf.saxon.om.FunctionItem;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ValueRepresentation = net.sf.saxon.om.ValueRepresentation;
	using ItemType = net.sf.saxon.type.ItemType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Value = net.sf.saxon.value.Value;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using XPathException = net.sf.saxon.trans.XPathException;
	
	/// <summary>
	/// Converts each function item in the operand's sequence to requiredItemType. The role and
	/// visitor are kept only to be passed on to CoercedFunction.coerce.
	/// </summary>
	[Serializable]
	public sealed class FunctionSequenceCoercer : UnaryExpression
	{
		[Modifiers(Modifiers.Static | Modifiers.Synthetic), LineNumberTable(20)]
		internal static FunctionType zd(FunctionSequenceCoercer x)
		{
			return x.requiredItemType;
		}
		
		[Modifiers(Modifiers.Static | Modifiers.Synthetic), LineNumberTable(20)]
		internal static RoleLocator ze(FunctionSequenceCoercer x)
		{
			return x.role;
		}
		
		[LineNumberTable(20), Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		internal static ExpressionVisitor zf(FunctionSequenceCoercer x)
		{
			return x.visitor;
		}
		
		/// <exception cref="XPathException"/>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 49, 109, 232, 75 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(XPathContext context)
		{
			SequenceIterator @base = base.operand.iterate(context);
			// Items are mapped one at a time as the result is read, with the dynamic context
			// handed to the mapping object.
			return new ItemMappingIterator(@base, (ItemMappingFunction) new bt(this, context), true);
		}
		
		private net.sf.saxon.expr.ExpressionVisitor visitor;
		
		private net.sf.saxon.expr.RoleLocator role;
		
		private FunctionType requiredItemType;
		
		[LineNumberTable(new byte[] { 159, 180, 105, 103, 103, 104, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public FunctionSequenceCoercer(Expression sequence, FunctionType requiredItemType, RoleLocator role, ExpressionVisitor visitor) : base(sequence)
		{
			this.requiredItemType = requiredItemType;
			this.role = role;
			this.visitor = visitor;
			// The location is taken from the wrapped sequence so that errors point at its source
			// position.
			ExpressionTool.copyLocationInfo(sequence, this);
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(new byte[] { 1, 114, 112, 151, 142 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			base.operand = visitor.simplify(base.operand);
			// A constant operand is coerced once at compile time and replaced by a literal. Any
			// coercion error is therefore raised during compilation instead of at run time.
			if (base.operand is Literal)
			{
				ValueRepresentation result = net.sf.saxon.value.SequenceExtent.makeSequenceExtent(iterate(visitor.getStaticContext().makeEarlyEvaluationContext()));
				return Literal.makeLiteral(Value.asValue(result));
			}
			return this;
		}
		
		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[]{15, 115, 108, 125, 135}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
		{
			// The operand is checked first so that its static item type is known for the test
			// below.
			base.operand = visitor.typeCheck(base.operand, contextItemType);
			TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
			// When the operand's items already have the required type, no conversion is needed and
			// the wrapper is dropped.
			if (th.isSubType(base.operand.getItemType(th), requiredItemType))
			{
				return base.operand;
			}
			return this;
		}
		
		[LineNumberTable(new byte[] { 30, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeSpecialProperties()
		{
			int p = base.computeSpecialProperties();
			return p | 4194304;
		}
		
		[LineNumberTable(91), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			// The operand is deep-copied; the type, role and visitor are shared with the original.
			return new FunctionSequenceCoercer(operand.copy(), requiredItemType, role, visitor);
		}
		
		/// <exception cref="XPathException"/>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 69, 109, 102, 130 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Item evaluateItem(XPathContext context)
		{
			Item item = operand.evaluateItem(context);
			// An empty operand yields null with no coercion attempted.
			if (item == null)
			{
				return null;
			}
			// The cast assumes every item is a function item; anything else throws.
			return CoercedFunction.coerce((FunctionItem) item, requiredItemType, role, visitor);
		}
		
		public override ItemType getItemType(TypeHierarchy th)
		{
			return requiredItemType;
		}
		
		[LineNumberTable(142), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeCardinality()
		{
			// Each item maps to exactly one item, so the cardinality is the operand's.
			return operand.getCardinality();
		}
		
		[LineNumberTable(150), MethodImpl(MethodImplOptions.NoInlining)]
		public override bool equals(object other)
		{
			// The cast is reached only after base.equals has succeeded.
			return base.equals(other) && requiredItemType.equals(((FunctionSequenceCoercer) other).requiredItemType);
		}
		
		[LineNumberTable(new byte[] { 110, 108, 124, 108, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void explain(ExpressionPresenter destination)
		{
			destination.startElement("convertFunctionSequence");
			destination.emitAttribute("to", requiredItemType.toString(destination.getNamePool()));
			operand.explain(destination);
			destination.endElement();
		}
		
		[HideFromJava]
		protected FunctionSequenceCoercer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
