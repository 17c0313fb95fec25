/*
 * Streams the next-iteration instruction. On open, it evaluates every parameter except the
 * streamed one into its local variable slot. Streamed items are buffered as they are appended and
 * bound to the streamed parameter's slot only on close, before the result feed is closed.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using com.weldelia.xslt3.instruct;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.stream.feed
{
	[JavaFlags(32)]
	public class NextIterationFeed : ItemFeed
	{
		/// <summary>
		/// Index into getParameters() of the parameter fed by streamed items. It must be a valid
		/// index, or close fails when it looks up that parameter.
		/// </summary>
		private int streamedArgument;

		[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
		private List inputValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;I)V")]
		[LineNumberTable(new byte[]
		{
			159, 169, 235, 61, 204, 104
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public NextIterationFeed(Expression inst, Feed result, Stack contextStack, int arg)
			: base(inst, result, contextStack)
		{
			inputValue = (List)new ArrayList(4);
			streamedArgument = arg;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 174, 139, 113, 103, 135, 105, 100, 243, 60,
			230, 71
		})]
		public override void open()
		{
			getResult().open();
			WithParam[] parameters = ((NextIteration)getExpression()).getParameters();
			XPathContext context = getContext();
			// For example, with three parameters and streamedArgument 1, slots for parameters 0
			// and 2 are set here and parameter 1 is set in close.
			for (int i = 0; i < parameters.Length; i++)
			{
				if (i == streamedArgument)
				{
					continue;
				}
				WithParam withParam = parameters[i];
				context.setLocalVariable(withParam.getSlotNumber(), withParam.getSelectValue(context));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			3, 109
		})]
		public override void append(Item item)
		{
			// Every streamed item is held in memory until close.
			inputValue.add(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			13, 113, 105, 103, 119, 107
		})]
		public override void close()
		{
			WithParam[] parameters = ((NextIteration)this.getExpression()).getParameters();

			WithParam withParam = parameters[this.streamedArgument];
			XPathContext context = this.getContext();
			// The streamed value is bound before the result feed is closed.
			context.setLocalVariable(withParam.getSlotNumber(), SequenceExtent.makeSequenceExtent(this.inputValue));
			this.getResult().close();
		}
	}
}
