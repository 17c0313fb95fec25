/*
 * Describes one index: the base pattern a node must match, the expression computed from that node
 * whose values are looked up, and the comparer for those values.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.tree.iter;
using Object = java.lang.Object;
namespace com.weldelia.ee.pattern.preconditions
{
	public partial class ComparisonPredicateIndex : Object
	{
		public abstract class IndexBase : Object
		{
			/* @Nullable*/ public Pattern basePattern;
			public Expression comparisonLHS;
			public AtomicComparer comparer;

			public virtual net.sf.saxon.om.SequenceIterator makeIterator(
				net.sf.saxon.om.Item item,
				net.sf.saxon.expr.XPathContext context)
			{
				// The LHS is evaluated in a minor context whose focus is a ManualIterator fixed on
				// the item. This lets expressions such as @class resolve against that item.
				XPathContextMinor ctx = context.newMinorContext();
				FocusIterator fi = new ManualIterator(item);
				ctx.setCurrentIterator(fi);
				return comparisonLHS.iterate(
					ctx);
			}

			public override int hashCode()
			{
				// Every instance gives the same hash, so HashMap keys of this type all land in one
				// bucket and are told apart by equals alone.
				return 1;
			}
			public virtual void explain(ExpressionPresenter
											
											@out)
			{
				@out.startElement("indexBase");
				@out.emitAttribute("comp", comparer.ToString());
				// basePattern may be null, and this line does not check for that.
				basePattern.export(@out);
				comparisonLHS.export(@out);
				@out.endElement();
			}
			public IndexBase(ComparisonPredicateIndex enclosing)
			{
			}

			public abstract override bool equals(object obj);

			public abstract SequenceIterator eval(Item i, XPathContext xpc);
		}
	}
}
