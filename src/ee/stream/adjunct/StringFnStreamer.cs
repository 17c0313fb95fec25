/*
 * Supplies streaming feeds that pass results through a StringValueFeed bound to the downstream
 * feed and the XPath context; both factory methods build that same wrapper without consulting the
 * watch manager.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.ee.stream.adjunct
{
	public class StringFnStreamer : ComposingAdjunct
	{
		[LineNumberTable(13), MethodImpl(MethodImplOptions.NoInlining)]
		public StringFnStreamer()
		{
		}

		[LineNumberTable(16), MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeComposingAction(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new StringValueFeed(@out, context);
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(20), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// Identical to the composing action, so item-level and composed streaming behave
			// alike.
			return new StringValueFeed(@out, context);
		}

		static StringFnStreamer()
		{
			// Triggers StreamingAdjunct's class initialization whenever this type is first
			// initialized.
			StreamingAdjunct.__clinit();
		}
	}
}
