/*
 * Implements five XPath 3 functions as Saxon expression classes. FunctionArity and FunctionName
 * read the arity or the name of a function item. HeadFn yields the first item of a sequence.
 * Innermost and Outermost cut a node sequence down to the nodes that have no descendant, or no
 * ancestor, in the same sequence. Each class has a call path that takes already-evaluated argument
 * Sequences, and an expression path (evaluateItem, iterate or simplify) that works on the argument
 * expression. Innermost and Outermost work the same way: optimize may record that the argument is
 * already in document order, the public helper sorts the input otherwise, and a private iterator
 * then makes one streaming pass comparing each node with its neighbour.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.xpath3
{
	/// <summary>
	/// Returns the number of parameters of the function item passed as the sole argument, as an
	/// integer value.
	/// </summary>
	[Serializable]
	[Implements(new string[] { "net.sf.saxon.expr.Callable" })]
	public class FunctionArity : SystemFunctionCall, Callable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void InitStaticState()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 159, 188, 116 })]
		public virtual Int64Value evaluateItem(XPathContext context)
		{
			// Evaluates only argument 0 to a single item and casts it to FunctionItem; for a
			// two-parameter function the result is 2.
			FunctionItem functionItem = (FunctionItem)getArguments()[0].evaluateItem(context);
			return Int64Value.makeIntegerValue(functionItem.getArity());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		public FunctionArity()
		{
		}

		// Declares to the base class the inclusive range the result may take: 0 to 65535.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(34)]
		public override IntegerValue[] getIntegerBounds()
		{
			return new IntegerValue[2]
			{
				IntegerValue.ZERO,
				Int64Value.makeIntegerValue(65535L)
			};
		}

		// Same result as evaluateItem, but for pre-evaluated arguments: head() takes the first
		// item of argument 0.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 9, 110 })]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			FunctionItem functionItem = (FunctionItem)arguments[0].head();
			return Int64Value.makeIntegerValue(functionItem.getArity());
		}

		// Forwards to the QName/Int64Value-typed evaluateItem so callers using the Item-returning
		// signature reach it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		[LineNumberTable(17)]
		[NameSig("evaluateItem", "(Lnet.sf.saxon.expr.XPathContext;)Lnet.sf.saxon.om.Item;")]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Item EvaluateItemAsItem(XPathContext context)
		{
			return evaluateItem(context);
		}

		// Runs the base class static set-up before this class is used.
		[HideFromJava]
		static FunctionArity()
		{
			SystemFunctionCall.InitStaticState();
		}

		[HideFromJava]
		protected FunctionArity(SerializationInfo properties, StreamingContext ctx)
			: base(properties, ctx)
		{
		}
	}
	[Serializable]
	[Implements(new string[] { "net.sf.saxon.expr.Callable" })]
	public class FunctionName : SystemFunctionCall, Callable
	{
		// True when assertions are disabled for this class; it is set once in the static
		// constructor, and the null checks below run only when it is false.
		[Modifiers(Modifiers.Static | Modifiers.Final | Modifiers.Synthetic)]
		internal static bool AssertionsDisabled;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void InitStaticState()
		{
		}

		// Wraps the function item's StructuredQName as an xs:QName value, or returns null when the
		// item has no name.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 171, 116, 117, 103, 99, 130 })]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual QNameValue evaluateItem(XPathContext context)
		{
			FunctionItem functionItem = (FunctionItem)getArguments()[0].evaluateItem(context);
			// With assertions enabled, an empty argument (a null item) fails here with
			// AssertionError.
			if (!FunctionName.AssertionsDisabled && functionItem == null)
			{
				throw new AssertionError();
			}
			StructuredQName functionName = functionItem.getFunctionName();
			if (functionName == null)
			{
				return null;
			}
			return new QNameValue(functionName, (AtomicType)BuiltInAtomicType.QNAME);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public FunctionName()
		{
		}

		// Unlike evaluateItem, the no-name case yields the shared EmptySequence rather than null,
		// because this path returns a Sequence.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 190, 110, 117, 103, 99, 136 })]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			FunctionItem functionItem = (FunctionItem)arguments[0].head();
			if (!FunctionName.AssertionsDisabled && functionItem == null)
			{
				throw new AssertionError();
			}
			StructuredQName functionName = functionItem.getFunctionName();
			if (functionName == null)
			{
				return EmptySequence.getInstance();
			}
			return new QNameValue(functionName, (AtomicType)BuiltInAtomicType.QNAME);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		[NameSig("evaluateItem", "(Lnet.sf.saxon.expr.XPathContext;)Lnet.sf.saxon.om.Item;")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Item EvaluateItemAsItem(XPathContext context)
		{
			return evaluateItem(context);
		}

		[LineNumberTable(18)]
		static FunctionName()
		{
			SystemFunctionCall.InitStaticState();
			// desiredAssertionStatus is true when assertions are wanted, so the flag is its
			// negation.
			FunctionName.AssertionsDisabled = (ClassLiteral<FunctionName>.Value.desiredAssertionStatus() ? false : true);
		}

		[HideFromJava]
		protected FunctionName(SerializationInfo properties, StreamingContext ctx)
			: base(properties, ctx)
		{
		}
	}
	/// <summary>
	/// Returns the first item of its argument, or the empty sequence; simplify replaces the call
	/// with a first-item expression.
	/// </summary>
	[Serializable]
	public class HeadFn : CompileTimeFunction
	{
		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitStaticState()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(16)]
		public HeadFn()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 159, 167, 110, 103 })]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			// Rewrites the call into a first-item expression over the same argument and copies
			// this call's location onto it, so diagnostics from the replacement point here. The
			// new expression is then simplified in turn.
			Expression val = FirstItemExpression.makeFirstItemExpression(base.argument[0]);
			ExpressionTool.copyLocationInfo((Expression)this, val);
			return visitor.simplify(val);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(40)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// head() of an empty sequence is null, which is mapped to the empty sequence;
			// otherwise the single item is itself returned as the Sequence.
			Item head = arguments[0].head();
			return head == null ? (Sequence)EmptySequence.getInstance() : (Sequence)head;
		}

		[HideFromJava]
		static HeadFn()
		{
			CompileTimeFunction.InitStaticState();
		}

		[HideFromJava]
		protected HeadFn(SerializationInfo properties, StreamingContext ctx)
			: base(properties, ctx)
		{
		}
	}
	/// <summary>
	/// Keeps each node that has no descendant also present in the input.
	/// </summary>
	[Serializable]
	public class Innermost : SystemFunctionCall
	{
		/// <summary>
		/// Holds one node back: a node can be returned only once the following node in document
		/// order is known not to be its descendant.
		/// </summary>
		[Signature("Ljava/lang/Object;Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
		[Implements(new string[] { "net.sf.saxon.om.SequenceIterator" })]
		[SourceFile("Innermost.java")]
		[InnerClass(null, Modifiers.Private)]
		internal sealed class InnermostIterator : java.lang.Object, SequenceIterator
		{
			[Signature("Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
			internal SequenceIterator @in;

			// The candidate read ahead but not yet returned; it is null once the input is
			// exhausted and the last candidate has gone out.
			internal NodeInfo pending;

			internal NodeInfo CurrentNode;

			// 1-based position of CurrentNode: 0 before the first next(), -1 after the end.
			internal int PositionCount;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Innermost Owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Signature("(Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;)V")]
			[LineNumberTable(new byte[]
				{ 45, 239, 53, 103, 103, 231, 74, 103, 113 })]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			public InnermostIterator(Innermost owner, SequenceIterator input)
			{
				this.Owner = owner;
				this.pending = null;
				this.CurrentNode = null;
				this.PositionCount = 0;
				this.@in = input;
				// The first node is read eagerly, so building the iterator already advances the
				// input by one and can raise the input's XPathException.
				this.pending = (NodeInfo)input.next();
			}

			public NodeInfo current()
			{
				return this.CurrentNode;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
				{ 51, 136, 103, 103, 162, 113, 99, 108, 110, 103, 135,
				  142, 169, 110, 108, 103, 135 })]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			public NodeInfo next()
			{
				// pending is null both for an empty input and after the final node was returned;
				// both report the end with position -1.
				if (this.pending == null)
				{
					this.PositionCount = -1;
					this.CurrentNode = null;
					return null;
				}
				// Example in document order a, a/b, c: pending is a; reading a/b finds a is its
				// ancestor, so pending becomes a/b. Reading c does not, so a/b is returned and c
				// is held. At the end c is returned, giving a/b, c.
				while (true)
				{
					NodeInfo item = (NodeInfo)this.@in.next();
					if (item == null)
					{
						// The input has ended, so the held-back candidate is the last innermost
						// node.
						this.CurrentNode = this.pending;
						this.PositionCount++;
						this.pending = null;
						return this.CurrentNode;
					}
					// isAncestorOrSelf includes self, so a repeated node just replaces pending
					// with itself and is returned once.
					if (Navigator.isAncestorOrSelf(this.pending, item))
					{
						this.pending = item;
					}
					else
					{
						this.PositionCount++;
						this.CurrentNode = this.pending;
						this.pending = item;
						return this.CurrentNode;
					}
				}
			}

			public int position()
			{
				return this.PositionCount;
			}

			[LineNumberTable(new byte[] { 88, 107 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void close()
			{
				// Closes the wrapped input, which is the sorting iterator when sorting was
				// applied.
				this.@in.close();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(142)]
			[Signature("()Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			public SequenceIterator getAnother()
			{
				// Builds a new iterator at position 0 over getAnother() of the wrapped input; the
				// constructor again reads one node ahead.
				return new InnermostIterator(this.Owner, this.@in.getAnother());
			}

			public int getProperties()
			{
				// Reports no property flags.
				return 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[LineNumberTable(81)]
			Item SequenceIterator.current()
			{
				// The explicit interface members forward to the NodeInfo-typed versions.
				return current();
			}

			[LineNumberTable(81)]
			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			Item SequenceIterator.next()
			{
				return next();
			}
		}

		/// <summary>
		/// True when the argument is known to arrive in document order, letting innermost() skip
		/// sorting; it is false until optimize sets it.
		/// </summary>
		internal bool presorted;

		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitStaticState()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/om/SequenceIterator;)Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 159, 126, 67, 104, 145 })]
		public virtual SequenceIterator innermost(SequenceIterator @in)
		{
			SequenceIterator input = @in;
			if (!presorted)
			{
				// Sorting with the global comparer is needed because the iterator only detects
				// ancestors among nodes that are adjacent in document order.
				input = new DocumentOrderIterator(input, (ItemOrderComparer)GlobalOrderComparer.getInstance());
			}
			return new InnermostIterator(this, input);
		}

		[LineNumberTable(new byte[] { 159, 163, 136, 231, 122 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Innermost()
		{
			presorted = false;
		}

		[LineNumberTable(new byte[] { 159, 169, 117, 137, 127, 0 })]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			// If the argument's special properties include bit 0x80000, the call is dropped and
			// the argument itself is returned.
			if ((base.argument[0].getSpecialProperties() & 0x80000) != 0)
			{
				return base.argument[0];
			}
			// Otherwise bit 0x20000 decides whether sorting can be skipped; this runs on every
			// optimize pass, so a later pass can clear it again.
			this.presorted = (base.argument[0].getSpecialProperties() & 0x20000) != 0;
			return this;
		}

		[LineNumberTable(new byte[] { 159, 178, 108, 108 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			Innermost innermost = (Innermost)base.copy();
			// presorted is copied explicitly so that the copy makes the same sorting decision.
			innermost.presorted = this.presorted;
			return innermost;
		}

		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(42)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override SequenceIterator iterate(XPathContext context)
		{
			// Expression path: evaluates argument 0 in the given context and filters its nodes.
			return innermost(base.argument[0].iterate(context));
		}

		protected internal override int computeSpecialProperties()
		{
			// 655360 equals 0x80000 | 0x20000, the same two bits that optimize here tests on an
			// argument.
			return 655360;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(60)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// Pre-evaluated path: iterates argument 0 and wraps the filtered iterator as a lazy
			// sequence, so nodes are read only as the result is consumed.
			return SequenceTool.toLazySequence(innermost(arguments[0].iterate()));
		}

		[HideFromJava]
		static Innermost()
		{
			SystemFunctionCall.InitStaticState();
		}

		[HideFromJava]
		protected Innermost(SerializationInfo properties, StreamingContext ctx)
			: base(properties, ctx)
		{
		}
	}
	/// <summary>
	/// Keeps each node that has no ancestor also present in the input.
	/// </summary>
	[Serializable]
	public class Outermost : SystemFunctionCall
	{
		/// <summary>
		/// Needs no lookahead: a node is returned as soon as it is read, unless the last returned
		/// node contains it.
		/// </summary>
		[InnerClass(null, Modifiers.Private)]
		[SourceFile("Outermost.java")]
		[Implements(new string[] { "net.sf.saxon.om.SequenceIterator" })]
		[Signature("Ljava/lang/Object;Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
		internal sealed class OutermostIterator : java.lang.Object, SequenceIterator
		{
			[Signature("Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
			internal SequenceIterator @in;

			// The last returned node, which is also the reference for skipping its descendants; it
			// is null before the first call and after the end.
			internal NodeInfo CurrentNode;

			internal int PositionCount;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Outermost Owner;

			[LineNumberTable(new byte[] { 41, 239, 55, 103, 231, 73, 103 })]
			[Signature("(Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;)V")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public OutermostIterator(Outermost owner, SequenceIterator input)
			{
				this.Owner = owner;
				this.CurrentNode = null;
				this.PositionCount = 0;
				// Unlike InnermostIterator, nothing is read from the input at construction.
				this.@in = input;
			}

			public NodeInfo current()
			{
				return this.CurrentNode;
			}

			[LineNumberTable(new byte[] { 47, 113, 99, 103, 103, 130, 118, 103, 110, 135 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			public NodeInfo next()
			{
				// Example in document order a, a/b, c: a is returned because nothing has been
				// returned yet, a/b is skipped because a is its ancestor, and c is returned. A
				// repeated node is skipped, since isAncestorOrSelf includes self.
				while (true)
				{
					NodeInfo item = (NodeInfo)this.@in.next();
					if (item == null)
					{
						// The end is reported with current() null and position() -1.
						this.CurrentNode = null;
						this.PositionCount = -1;
						return null;
					}
					if (this.CurrentNode == null || !Navigator.isAncestorOrSelf(this.CurrentNode, item))
					{
						this.CurrentNode = item;
						this.PositionCount++;
						return this.CurrentNode;
					}
				}
			}

			public int position()
			{
				return this.PositionCount;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 70, 107 })]
			public void close()
			{
				this.@in.close();
			}

			[LineNumberTable(124)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[Signature("()Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
			public SequenceIterator getAnother()
			{
				// Builds a new iterator at position 0 over getAnother() of the wrapped input.
				return new OutermostIterator(this.Owner, this.@in.getAnother());
			}

			public int getProperties()
			{
				// Reports no property flags.
				return 0;
			}

			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(79)]
			Item SequenceIterator.current()
			{
				// The explicit interface members forward to the NodeInfo-typed versions.
				return current();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(79)]
			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			Item SequenceIterator.next()
			{
				return next();
			}
		}

		/// <summary>
		/// True when the argument is known to be in document order, letting outermost() skip
		/// sorting; it is set only by optimize.
		/// </summary>
		internal bool presorted;

		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitStaticState()
		{
		}

		[LineNumberTable(new byte[] { 159, 126, 67, 104, 145 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("(Lnet/sf/saxon/om/SequenceIterator;)Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
		public virtual SequenceIterator outermost(SequenceIterator @in)
		{
			SequenceIterator input = @in;
			if (!presorted)
			{
				// Sorting is needed because the iterator compares each node only with the last
				// node it returned.
				input = new DocumentOrderIterator(input, (ItemOrderComparer)GlobalOrderComparer.getInstance());
			}
			return new OutermostIterator(this, input);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 163, 136, 231, 120 })]
		public Outermost()
		{
			presorted = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 159, 169, 117, 137, 127, 0 })]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			// As in Innermost: bit 0x80000 on the argument drops the call, and bit 0x20000 records
			// presorted.
			if ((base.argument[0].getSpecialProperties() & 0x80000) != 0)
			{
				return base.argument[0];
			}
			this.presorted = (base.argument[0].getSpecialProperties() & 0x20000) != 0;
			return this;
		}

		[LineNumberTable(new byte[] { 159, 178, 108, 108 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			Outermost outermost = (Outermost)base.copy();
			// presorted is copied explicitly so that the copy makes the same sorting decision.
			outermost.presorted = this.presorted;
			return outermost;
		}

		[LineNumberTable(42)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(XPathContext context)
		{
			return outermost(base.argument[0].iterate(context));
		}

		protected internal override int computeSpecialProperties()
		{
			// Returns 655360, the same value as Innermost: bits 0x80000 and 0x20000.
			return 655360;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(60)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// Iterates the pre-evaluated argument and returns the filtered nodes as a lazy
			// sequence.
			return SequenceTool.toLazySequence(outermost(arguments[0].iterate()));
		}

		[HideFromJava]
		static Outermost()
		{
			SystemFunctionCall.InitStaticState();
		}

		[HideFromJava]
		protected Outermost(SerializationInfo properties, StreamingContext ctx)
			: base(properties, ctx)
		{
		}
	}
}
