/*
 * Implements a call with no arguments that returns an accumulator's value at the context node. The
 * flag given at construction chooses which of the accumulator's two names the call reports. At run
 * time, iterate compares that name with the first name to decide which value to request. The
 * context item must be a node in a tree rooted at a document node. That tree's accumulator data
 * comes from the accumulator manager held by the running stylesheet.
 */
using IKVM.Attributes;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.trans;
using com.weldelia.xslt3.instruct;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.xslt3
{
	[Serializable]
	public class AccumulatorFunctionCallPE : FunctionCall
	{
		protected internal Accumulator accumulator;

		/// <summary>
		/// When true, the call reports the accumulator's second name, and iterate asks the data for
		/// the other value.
		/// </summary>
		private bool postDescentFunction;

		[LineNumberTable(new byte[]
		{
			159,
			134,
			99,
			104,
			103,
			103,
			108
		})]
		public AccumulatorFunctionCallPE(Accumulator accumulator, bool isPostDescentFunction)
		{
			this.accumulator = accumulator;
			this.postDescentFunction = isPostDescentFunction;
			// The argument list stays empty, and checkArguments has nothing to check.
			base.setArguments(new Expression[0]);
		}

		[LineNumberTable(41)]
		public override StructuredQName getFunctionName()
		{
			// A call built with false reports getFirstName(); one built with true reports
			// getSecondName().
			return (!this.postDescentFunction) ? this.accumulator.getFirstName() : this.accumulator.getSecondName();
		}

		public virtual bool isPostDescentFunction()
		{
			return this.postDescentFunction;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal override void checkArguments(ExpressionVisitor visitor)
		{
		}

		[LineNumberTable(56)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			return base.typeCheck(visitor, contextItemType);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression preEvaluate(ExpressionVisitor visitor)
		{
			// Returns the call unchanged, so no value is fixed before run time, when the context
			// node is known.
			return this;
		}

		[LineNumberTable(66)]
		public override ItemType getItemType(TypeHierarchy th)
		{
			// The static item type and cardinality both come from the accumulator's declared type.
			return this.accumulator.getType().getPrimaryType();
		}

		public override int computeDependencies()
		{
			return 2;
		}

		[LineNumberTable(76)]
		protected internal override int computeCardinality()
		{
			return this.accumulator.getType().getCardinality();
		}

		[LineNumberTable(81)]
		public override Expression copy()
		{
			// The copy shares the same accumulator object and keeps the same flag.
			return new com.weldelia.functions.xslt3.AccumulatorFunctionCallPE(this.accumulator, this.postDescentFunction);
		}

		[LineNumberTable(new byte[]
		{
			36,
			103,
			104,
			107,
			103,
			103,
			135,
			108,
			99,
			107,
			103,
			103,
			135,
			124,
			113,
			127,
			12
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<+Lnet/sf/saxon/om/Item;>;")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override SequenceIterator iterate(XPathContext context)
		{
			Item contextItem = context.getContextItem();
			if (!(contextItem is NodeInfo))
			{
				XPathException exception = new XPathException("Context item for evaluation of accumulator function must be a node");
				exception.setLocator(getLocation());
				exception.setXPathContext(context);
				throw exception;
			}
			DocumentInfo documentRoot = ((NodeInfo)contextItem).getDocumentRoot();
			// Null here means the node's tree does not have a document node at its root.
			if (documentRoot == null)
			{
				XPathException exception = new XPathException("Context item for evaluation of accumulator function must be a node in a tree whose root is a document node");
				exception.setLocator(getLocation());
				exception.setXPathContext(context);
				throw exception;
			}
			// Both casts fail unless the executable is a PreparedStylesheet whose manager is an
			// AccumulatorManagerPE.
			AccumulatorManagerPE accumulatorManager = (AccumulatorManagerPE)((PreparedStylesheet)context.getController().getExecutable()).getAccumulatorManager();
			IAccumulatorData accumulatorData = accumulatorManager.getAccumulatorData(((NodeInfo)contextItem).getTreeInfo(), this.accumulator, context);
			// The flag is true when the reported name differs from the first name; a call built
			// with false sees equal names and passes false.
			Sequence value = accumulatorData.getValue((NodeInfo)contextItem, !this.accumulator.getFirstName().equals(this.getFunctionName()));
			return value.iterate();
		}

		protected AccumulatorFunctionCallPE(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
