/*
 * Item feed that stores every incoming item in a list instead of forwarding it. Its close throws
 * UnsupportedOperationException, so the stored items never reach the result feed.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.feed
{
	public class WithParamFeed : ItemFeed
	{
		[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
		private java.util.List inputValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			164,
			235,
			61,
			204
		})]
		public WithParamFeed(Expression expr, Feed result, XPathContext context) : base(expr, result, context)
		{
			// Starts with capacity 4 and grows as items arrive; nothing in this class removes
			// entries.
			this.inputValue = new java.util.ArrayList(4);
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			176,
			109
		})]
		public override void processItem(Item item)
		{
			// Items are only collected here; nothing is sent to the result feed while streaming.
			this.inputValue.add(item);
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(45)]
		public override void close()
		{
			throw new UnsupportedOperationException("with-param streaming is broken");
		}
	}
}
