/*
 * Represents one already-built function item as a constant expression. Every evaluation path
 * (evaluateItem, iterate and process) yields that same item. typeCheck and optimize pass the
 * visitor down to the item and return this expression unchanged. The expression has exactly one
 * item and no dependencies, and it adds nothing to a path map. Asking for its string value or its
 * boolean value raises an XPathException.
 */
using System;
namespace com.weldelia.hof
{
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using IKVM.Attributes;
	
	using Expression = net.sf.saxon.expr.Expression;
	using ExpressionVisitor = net.sf.saxon.expr.ExpressionVisitor;
	using PathMap = net.sf.saxon.expr.PathMap;
	using StaticProperty = net.sf.saxon.expr.StaticProperty;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ItemType = net.sf.saxon.type.ItemType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Value = net.sf.saxon.value.Value;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using CharSequence = java.lang.CharSequence;
	using XPathException = net.sf.saxon.trans.XPathException;
	
	[Serializable]
	public class FunctionItemExpression : Expression
	{
		/// <summary>
		/// The wrapped item; copies of this expression refer to the same instance.
		/// </summary>
		private AbstractFunctionItem value;
		
		[method: LineNumberTable(new byte[] { 159, 171, 104, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public FunctionItemExpression(AbstractFunctionItem value)
		{
			this.value = value;
		}
		
		/// <summary>
		/// The item is returned as the broader FunctionItem type.
		/// </summary>
		public virtual net.sf.saxon.om.FunctionItem getValue()
		{
			return value;
		}
		
		public override Expression simplify(ExpressionVisitor visitor)
		{
			return this;
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(new byte[] { 9, 109 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
		{
			// The item's own checks run for their effect; this node is kept as it is.
			value.typeCheck(visitor, contextItemType);
			return this;
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(new byte[] { 19, 109 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public sealed override Expression optimize(ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
		{
			// Optimization is delegated to the item in the same way, and this node is never
			// replaced.
			value.optimize(visitor, contextItemType);
			return this;
		}
		
		[LineNumberTable(80), MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.ItemType getItemType(net.sf.saxon.type.TypeHierarchy th)
		{
			// The static type comes from the item itself, so the type hierarchy argument is not
			// used.
			return value.getFunctionItemType();
		}
		
		protected internal override int computeCardinality()
		{
			return StaticProperty.EXACTLY_ONE;
		}
		
		protected internal override int computeSpecialProperties()
		{
			// The whole property set is this constant, since nothing is inherited from an operand.
			return 4194304;
		}
		
		public override bool isVacuousExpression()
		{
			return false;
		}
		
		[LineNumberTable(118), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			// The copy wraps the same item instance; the item itself is not duplicated.
			return new FunctionItemExpression(value);
		}
		
		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			// A function item reaches no nodes, so the path map node set is returned unchanged.
			return pathMapNodeSet;
		}
		
		public sealed override int getDependencies()
		{
			// Zero dependencies: the result does not depend on the context item, on variables or
			// on any other part of the dynamic context.
			return 0;
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(163), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override SequenceIterator iterate(XPathContext context)
		{
			// A one-item iterator over the wrapped value.
			return Value.asIterator(value);
		}
		
		/// <exception cref="XPathException"/>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Item evaluateItem(XPathContext context)
		{
			return value;
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(new byte[] { 160, 69, 115 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void process(XPathContext context)
		{
			// The item is appended directly to the current receiver, with no conversion to text.
			context.getReceiver().append(value, 0, 0);
		}
		
		/// <exception cref="XPathException"/>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(204), MethodImpl(MethodImplOptions.NoInlining)]
		public override CharSequence evaluateAsString(XPathContext context)
		{
			// This always fails, because a function item has no string value.
			throw new net.sf.saxon.trans.XPathException("Cannot convert a function item to a string");
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(220), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override bool effectiveBooleanValue(XPathContext context)
		{
			// This always fails, because a function item has no effective boolean value.
			throw new net.sf.saxon.trans.XPathException("A function item cannot be used in a boolean context");
		}
		
		[LineNumberTable(233)]
		public override bool equals(object obj)
		{
			// Equality is by identity of the wrapped item, so two expressions holding distinct but
			// equal items are not equal.
			return obj is FunctionItemExpression && (object) ((FunctionItemExpression) obj).value == (object) value;
		}
		
		[LineNumberTable(242), MethodImpl(MethodImplOptions.NoInlining)]
		public override int hashCode()
		{
			// The hash is taken from the wrapped item.
			return value.GetHashCode();
		}
		
		[LineNumberTable(252), MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			return value.ToString();
		}
		
		[LineNumberTable(new byte[] { 160, 147, 108, 108, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void explain(ExpressionPresenter @out)
		{
			@out.startElement("functionItem");
			// The item's own explanation is nested inside a functionItem element.
			value.explain(@out);
			@out.endElement();
		}
		
		[HideFromJava]
		protected FunctionItemExpression(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
