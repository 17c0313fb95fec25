/*
 * Base for feeds that pass items on to a downstream Feed. It holds the expression being evaluated,
 * the next feed in the chain and a shared stack of XPath contexts. Subclasses implement append;
 * open and close by default just forward to the downstream feed, so a chain is opened and closed
 * end to end. The pipeline configuration is copied from the downstream feed at construction when
 * one is given, and can be replaced later.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;

namespace com.weldelia.stream.feed
{
	[Implements(new string[]
	{
		"com.weldelia.stream.feed.Feed"
	})]
	public abstract class ItemFeed : java.lang.Object, Feed
	{
		private Expression expression;

		private Feed result;

		// getContextStack returns this same object rather than a copy, so contexts pushed by other
		// holders of the stack are visible through getContext.
		[Signature("Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;")]
		private Stack contextStack;

		private PipelineConfiguration pipe;

		[Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			173,
			104,
			103,
			103,
			103,
			99,
			140
		})]
		public ItemFeed(Expression exp, Feed result, Stack contextStack)
		{
			this.expression = exp;
			this.result = result;
			this.contextStack = contextStack;
			// With no downstream feed, pipe stays null until setPipelineConfiguration is called.
			// open and close both call result, so such a feed cannot be opened or closed.
			bool flag = result != null;
			if (flag)
			{
				this.pipe = result.getPipelineConfiguration();
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public abstract void append(Item i);

		public virtual Expression getExpression()
		{
			return this.expression;
		}

		public virtual Feed getResult()
		{
			return this.result;
		}

		public virtual void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			this.pipe = pipe;
		}

		public virtual PipelineConfiguration getPipelineConfiguration()
		{
			return this.pipe;
		}

		[LineNumberTable(84)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual XPathContext getContext()
		{
			// Reads the top context without removing it. java.util.Stack.peek throws
			// EmptyStackException when the stack is empty.
			return (XPathContext)this.contextStack.peek();
		}

		[Signature("()Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;")]
		public virtual Stack getContextStack()
		{
			return this.contextStack;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			47,
			107
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void open()
		{
			this.result.open();
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			63,
			107
		})]
		public virtual void close()
		{
			this.result.close();
		}
	}
}
