/*
 * Wraps an expression that yields function items and converts each item to requiredItemType with
 * CoercedFunction.coerce, passing role along for diagnostics. At run time, iterate sends the
 * operand's items through a CoercingMapper, and evaluateItem handles the single-item case
 * directly. Both paths read the same requiredItemType and role fields. At compile time, typeCheck
 * drops the wrapper when the operand's static item type already conforms, and simplify replaces it
 * with a literal when the operand is a literal.
 */
using System;
namespace com.weldelia.functions.hof
{
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using IKVM.Attributes;
	
	using Expression = net.sf.saxon.expr.Expression;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using RebindingMap = net.sf.saxon.expr.parser.RebindingMap;
	using Function = net.sf.saxon.om.Function;
	using ItemMappingFunction = net.sf.saxon.expr.ItemMappingFunction;
	using ItemMappingIterator = net.sf.saxon.expr.ItemMappingIterator;
	using Literal = net.sf.saxon.expr.Literal;
	using RoleDiagnostic = net.sf.saxon.expr.parser.RoleDiagnostic;
	using SpecificFunctionType = net.sf.saxon.type.SpecificFunctionType;
	using UnaryExpression = net.sf.saxon.expr.UnaryExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ItemType = net.sf.saxon.type.ItemType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using XPathException = net.sf.saxon.trans.XPathException;
	
	/// <summary>
	/// Converts each function item in the operand's sequence to requiredItemType. The role is
	/// kept only to be passed on to CoercedFunction.coerce.
	/// </summary>
	[Serializable]
	public sealed class FunctionSequenceCoercer : UnaryExpression
	{
		/// <summary>
		/// Static accessor that lets CoercingMapper read the target type through the enclosing
		/// coercer it holds.
		/// </summary>
		[Modifiers(Modifiers.Static | Modifiers.Synthetic), LineNumberTable(20)]
		internal static SpecificFunctionType requiredItemTypeOf(FunctionSequenceCoercer x)
		{
			return x.requiredItemType;
		}
		
		/// <summary>
		/// Companion of requiredItemTypeOf that gives CoercingMapper the role to pass to each
		/// coerce call.
		/// </summary>
		[Modifiers(Modifiers.Static | Modifiers.Synthetic), LineNumberTable(20)]
		internal static RoleDiagnostic roleOf(FunctionSequenceCoercer x)
		{
			return x.role;
		}
		
		/// <exception cref="XPathException"/>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 49, 109, 232, 75 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(XPathContext context)
		{
			// The operand's items are coerced one by one as the returned iterator is read, not all
			// at once here.
			SequenceIterator @base = base.operand.iterate(context);
			return new ItemMappingIterator(@base, new CoercingMapper(this), true);
		}
		
		private RoleDiagnostic role;
		
		private SpecificFunctionType requiredItemType;
		
		[LineNumberTable(new byte[] { 159, 180, 105, 103, 103, 104, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public FunctionSequenceCoercer(Expression sequence, SpecificFunctionType requiredItemType, RoleDiagnostic role) : base(sequence)
		{
			this.requiredItemType = requiredItemType;
			this.role = role;
			// The location is copied from the operand, so errors raised by this wrapper point at
			// the expression being converted.
			ExpressionTool.copyLocationInfo(sequence, this);
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(new byte[] { 1, 114, 112, 151, 142 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression simplify()
		{
			// The operand is simplified first so that a constant operand is seen as a Literal by
			// the test below.
			setBaseExpression(getBaseExpression().simplify());
			if (getBaseExpression() is Literal)
			{
				// The coercion runs once at compile time in an early-evaluation context, and the
				// fully read result replaces this expression.
				net.sf.saxon.om.GroundedValue result = net.sf.saxon.value.SequenceExtent.makeSequenceExtent(iterate(new net.sf.saxon.expr.parser.EarlyEvaluationContext(getConfiguration())));
				return Literal.makeLiteral(result);
			}
			return this;
		}
		
		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[]{15, 115, 108, 125, 135}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			// Type-checking the operand first gives the most precise static item type for the
			// subtype test.
			setBaseExpression(getBaseExpression().typeCheck(visitor, contextInfo));
			TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
			// If every item is already known to be of the required type, no conversion is needed
			// and the operand takes this wrapper's place; otherwise the wrapper stays.
			if (th.isSubType(getBaseExpression().getItemType(), requiredItemType))
			{
				return getBaseExpression();
			}
			return this;
		}
		
		[LineNumberTable(new byte[] { 30, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeSpecialProperties()
		{
			int p = base.computeSpecialProperties();
			// The constant is ORed into the inherited properties, so none of the base properties
			// are dropped.
			return p | 4194304;
		}
		
		[LineNumberTable(91), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy(RebindingMap rebindings)
		{
			// The operand is deep-copied; the type and role are shared with the original.
			return new FunctionSequenceCoercer(getBaseExpression().copy(rebindings), requiredItemType, role);
		}
		
		/// <exception cref="XPathException"/>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 69, 109, 102, 130 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Item evaluateItem(XPathContext context)
		{
			Item item = getBaseExpression().evaluateItem(context);
			// An empty operand yields null, the empty result, without any coercion attempt.
			if (item == null)
			{
				return null;
			}
			return CoercedFunction.coerce((Function) item, requiredItemType, role);
		}
		
		public override ItemType getItemType()
		{
			// The static type is the target type whatever the operand's type, because every item
			// leaving this expression has been coerced.
			return requiredItemType;
		}
		
		public RoleDiagnostic getRole()
		{
			return role;
		}
		
		[LineNumberTable(142), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeCardinality()
		{
			// Coercion maps each item to exactly one item, so the cardinality is the operand's.
			return getBaseExpression().getCardinality();
		}
		
		[LineNumberTable(150), MethodImpl(MethodImplOptions.NoInlining)]
		public override bool equals(object other)
		{
			// Equality needs the base comparison to hold and equal target types; the role is not
			// compared.
			return base.equals(other) && requiredItemType.equals(((FunctionSequenceCoercer) other).requiredItemType);
		}
		
		[LineNumberTable(new byte[] { 110, 108, 124, 108, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void export(ExpressionPresenter destination)
		{
			// The export form is an fnCoercer element carrying the target type and the saved role,
			// with the operand nested inside.
			destination.startElement("fnCoercer", this);
			destination.emitAttribute("to", requiredItemType.toString());
			destination.emitAttribute("diag", role.save());
			getBaseExpression().export(destination);
			destination.endElement();
		}
		
		// The mapping object of iterate: coerces each function item of the operand.
		internal sealed class CoercingMapper : java.lang.Object, ItemMappingFunction
		{
			private readonly FunctionSequenceCoercer outer;
			
			internal CoercingMapper(FunctionSequenceCoercer outer)
			{
				this.outer = outer;
			}
			
			public Item mapItem(Item item)
			{
				// Each item is handled as a Function, and its coerced form replaces it in the
				// output sequence.
				return CoercedFunction.coerce((Function) item, requiredItemTypeOf(outer), roleOf(outer));
			}
		}
		
		[HideFromJava]
		protected FunctionSequenceCoercer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
