/*
 * Serves one shared instance that turns every request into a new VoidWatch writing to the given
 * feed with the given context stack. The watch manager argument is not used.
 */
using System;

using com.weldelia.stream.feed;
using ikvm.lang;

using net.sf.saxon.trans;

namespace com.weldelia.stream.watch
{
	[global::IKVM.Attributes.Implements(new string[] { "com.weldelia.stream.watch.WatchMaker" })]
	public class VoidWatchMaker : global::java.lang.Object, WatchMaker
	{
		private static VoidWatchMaker THE_INSTANCE;

		public static VoidWatchMaker getInstance()
		{
			return THE_INSTANCE;
		}

		[global::IKVM.Attributes.LineNumberTable(23)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Watch makeWatch(WatchManager watchManager, Feed @out, global::java.util.Stack contextStack)
		{
			return new VoidWatch(@out, contextStack);
		}

		[global::IKVM.Attributes.LineNumberTable(20)]
		private VoidWatchMaker()
		{
		}

		[global::IKVM.Attributes.LineNumberTable(14)]
		static VoidWatchMaker()
		{
			THE_INSTANCE = new VoidWatchMaker();
		}
	}
}
