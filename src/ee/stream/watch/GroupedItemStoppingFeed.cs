/*
 * Forwards each item unchanged to the result feed, while its open and close do nothing. As a
 * result, the downstream feed is never opened or closed through this one, and its lifecycle stays
 * with whoever created it.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.stream.watch
{
	public class GroupedItemStoppingFeed:com.weldelia.ee.stream.feed.ItemFeed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				159, 165, 107
			})]
		public GroupedItemStoppingFeed(net.sf.saxon.expr.Expression expression, com.weldelia.ee.stream.feed.Feed result, net.sf.saxon.expr.XPathContext context):base(expression, result, context)
		{
		}
		[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void open(Terminator terminator)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		[LineNumberTable(new byte[]
			{
				159, 189, 142
			})]
		public override void processItem(net.sf.saxon.om.Item item)
		{
			getResult().processItem(item);
		}
		[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void close()
		{
		}
	}
}
