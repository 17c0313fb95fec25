/*
 * Passes to a wrapped sequence writer only the items for which a filter expression is true. The
 * filter is evaluated once per item, with that item as the context item in a fresh context derived
 * from the context given at construction.
 */
using com.weldelia.stream.watch;

using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;

namespace com.weldelia.stream
{
	public class SequenceFilter : global::net.sf.saxon.@event.SequenceWriter
	{
		
		private global::net.sf.saxon.@event.SequenceWriter writer;
		
		private global::net.sf.saxon.expr.XPathContext context;
		
		private global::net.sf.saxon.expr.Expression filter;

		[global::IKVM.Attributes.LineNumberTable(new byte[] {159, 164, 110, 103, 103, 103})]
		public SequenceFilter(global::net.sf.saxon.@event.SequenceWriter @out, global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.expr.Expression filter) : base(@out.getPipelineConfiguration())
		{
			this.writer = @out;
			this.context = context;
			this.filter = filter;
		}

		[global::IKVM.Attributes.LineNumberTable(new byte[] {159, 171, 108, 103, 103, 103, 110, 140})]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void write(global::net.sf.saxon.om.Item item)
		{
			// A new context for each item leaves the shared context's focus untouched between
			// calls.
			XPathContextMajor xPathContextMajor = this.context.newContext();
			UnfailingIterator unfailingIterator = SingletonIterator.makeIterator(item);
			((SequenceIterator)unfailingIterator).next();
			xPathContextMajor.setCurrentIterator(unfailingIterator);
			if (this.filter.effectiveBooleanValue(xPathContextMajor))
			{
				this.writer.write(item);
			}
		}
	}
}
