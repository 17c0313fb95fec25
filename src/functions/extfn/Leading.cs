/*
 * Defines an XPath extension function that returns the leading items of a sequence, stopping
 * before the first item that fails a test. `call` picks the test function and wraps the input's
 * iterator in a `LeadingIterator`, which Saxon pulls lazily. That iterator calls the test once per
 * item and shares one single-slot argument array across those calls. When an item fails, the
 * iterator stops for good and closes the input early.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	public class Leading : net.sf.saxon.functions.SystemFunction
	{
		[LineNumberTable(16), MethodImpl(MethodImplOptions.NoInlining)]
		public Leading() : base()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 181, 103, 127, 7
		}), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// A fresh clean context is made once and reused for every test call the iterator
			// makes.
			net.sf.saxon.expr.XPathContextMajor xpathContextMajor = context.newCleanContext();
			// With exactly two arguments the second is the test. With any other count the built-in
			// one-argument `data` is used, so each item is judged by the effective boolean value
			// of its atomized form. For example, 1, 2, 0, 3 yields 1, 2.
			net.sf.saxon.om.Function function = (arguments.Length != 2) ? context.getConfiguration().makeSystemFunction("data", 1) : ((net.sf.saxon.om.Function)arguments[1].head());
			net.sf.saxon.om.SequenceIterator leadingIterator = arguments[0].iterate();
			return net.sf.saxon.om.SequenceTool.toLazySequence(new Leading.LeadingIterator(leadingIterator, function, xpathContextMajor));
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static), Implements(new string[]
		{
			"net.sf.saxon.om.SequenceIterator"
		})]
		internal class LeadingIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator, IDisposable, java.io.Closeable, java.lang.AutoCloseable
		{
			// Takes the input iterator, the test function and the context it is called in. None of
			// them is read until `next` runs.
			[LineNumberTable(new byte[]
			{
				3, 232, 61, 103, 172,
				103, 103, 103
			}), MethodImpl(MethodImplOptions.NoInlining)]
			public LeadingIterator(net.sf.saxon.om.SequenceIterator @base, net.sf.saxon.om.Function function, net.sf.saxon.expr.XPathContext context)
			{
				this.exhausted = false;
				this.args = new net.sf.saxon.om.Sequence[1];
				this.@base = @base;
				this.function = function;
				this.context = context;
			}

			[LineNumberTable(new byte[]
			{
				10, 104, 130, 108, 99,
				130, 105, 114, 112, 99,
				130, 103, 107
			}), Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			}), MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.om.Item next()
			{
				// Once a test has failed, every later call returns null without reading the input
				// again.
				if (this.exhausted)
				{
					return null;
				}
				net.sf.saxon.om.Item item = this.@base.next();
				if (item == null)
				{
					return null;
				}
				// The single-element argument array is overwritten for each item rather than
				// allocated per call.
				this.args[0] = item;
				bool passes = net.sf.saxon.expr.parser.ExpressionTool.effectiveBooleanValue(net.sf.saxon.functions.SystemFunction.dynamicCall(this.function, this.context, this.args).iterate());
				if (passes)
				{
					return item;
				}
				// The failing item itself is dropped, not returned. The input is closed here
				// because no further items will be read from it.
				this.exhausted = true;
				this.@base.close();
				return null;
			}

			[LineNumberTable(new byte[]
			{
				30, 109
			}), MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void close()
			{
				this.@base.close();
			}

			// No special iterator properties are reported, so Saxon treats this as a plain forward
			// iterator.
			public virtual int getProperties()
			{
				return 0;
			}

			public virtual void forEachOrFail(net.sf.saxon.om.ItemConsumer action)
			{
				net.sf.saxon.om.SequenceIterator.__forEachOrFail(this, action);
			}

			public virtual net.sf.saxon.om.GroundedValue materialize()
			{
				return net.sf.saxon.om.SequenceIterator.__materialize(this);
			}

			void IDisposable.Dispose()
			{
				this.close();
			}

			private net.sf.saxon.om.SequenceIterator @base;

			private net.sf.saxon.om.Function function;

			private net.sf.saxon.expr.XPathContext context;

			private bool exhausted;

			private net.sf.saxon.om.Sequence[] args;
		}
	}
}
