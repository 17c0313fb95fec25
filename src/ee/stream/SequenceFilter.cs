using com.weldelia.ee.stream;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream
{
	/// <summary>
	/// The SequenceFilter class takes a stream of item events, and outputs those item events
	/// that satisfy an xsl:iterate predicate. Needed because the body of an xsl:iterate is
	/// streamable (can be modelled as a map operator) whereas the predicate isn't (can't be
	/// represented as a filter operator)
	/// </summary>
	public class SequenceFilter : SequenceWriter
	{
		private SequenceWriter writer;
		private XPathContext context;
		private Expression filter;
		public SequenceFilter(SequenceWriter @out, XPathContext context, Expression filter) : base(@out.getPipelineConfiguration())
		{
			this.writer = @out;
			this.context = context;
			this.filter = filter;
		}
		public override void write(Item item)
		{
			// A fresh major context per item keeps the focus change local, so the caller's context
			// and any other items see their own current item unchanged.
			XPathContextMajor c2 = context.newContext();
			// The single-item iterator makes the item the context item, so "." inside the
			// predicate refers to it.
			net.sf.saxon.tree.iter.ManualIterator iter = new net.sf.saxon.tree.iter.ManualIterator(item);
			c2.setCurrentIterator(iter);
			// Items whose predicate is false are dropped silently; nothing is written for them.
			if (filter.effectiveBooleanValue(c2))
			{
				writer.write(item);
			}
		}
	}

}
