/*
 * Builds the event feed for a copy adjunct: each call to makeEventFeed wraps the stored
 * expression, the downstream result feed and the caller's context stack in a new
 * ComplexNodeEventFeed.
 */
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.lang;
using java.nio.file;
using java.util;
using javax.xml.transform;
using javax.xml.validation;
namespace com.weldelia.stream.adjunct{
	internal sealed partial class CopyEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker{
		public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new ComplexNodeEventFeed(this.expression, result, contextStack);
		}
		internal CopyEventFeedMaker(CopyAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
