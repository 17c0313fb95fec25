/*
 * Connects accumulators to streamed documents. registerSelectedAccumulators wraps each accumulator
 * in its own watch, keyed by accumulator in one map that is registered with the watch manager as a
 * single multi-watch. getStreamingAccumulatorValue later finds a node's watch through that map on
 * the streamed document root, and returns the value from before or after descent into the node.
 */
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr.accum;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream
{
	public class AccumulatorRegistryEE : AccumulatorRegistry
	{
		/// <summary>
		/// An empty set still registers a multi-watch holding an empty map.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 178, 134, 123, 103, 103, 105, 98, 104, 106
		})]
		public static void registerSelectedAccumulators(WatchManager watchManager, Set accumulators)
		{
			HashMap hashMap = new HashMap();
			Iterator iterator = accumulators.iterator();
			while (iterator.hasNext())
			{
				Accumulator accumulator = (Accumulator)iterator.next();
				AccumulatorWatch accumulatorWatch = new AccumulatorWatch(accumulator);
				accumulatorWatch.setWatchManager(watchManager);
				hashMap.put(accumulator, accumulatorWatch);
			}
			watchManager.watchAccumulators(new MultiAccumulatorWatch(hashMap));
		}

		[LineNumberTable(new byte[]
		{
			8, 107, 104, 149, 108, 108, 115, 99, 191, 31,
			104, 104, 191, 31, 143, 104, 191, 31, 175
		})]
		public override Sequence getStreamingAccumulatorValue(NodeInfo node, Accumulator accumulator, AccumulatorFn.Phase phase)
		{
			// Nodes that are not fleeting get null rather than an error.
			if (!(node is FleetingNode))
			{
				return null;
			}
			if (!accumulator.isDeclaredStreamable())
			{
				string message = "Cannot get accumulator value for a streamed node unless the accumulator is declared streamable";
				throw new XPathException(message, "XTDE3362");
			}
			// The fleeting node's root is cast to FleetingDocumentNode. A missing map or a missing
			// entry both leave the watch null, and either case throws XTDE3362.
			FleetingDocumentNode fleetingDocumentNode = (FleetingDocumentNode)node.getRoot();
			Map map = fleetingDocumentNode.getMultiAccumulatorWatch().getAccumulatorMap();
			AccumulatorWatch accumulatorWatch = ((map != null) ? ((AccumulatorWatch)map.get(accumulator)) : null);
			if (accumulatorWatch == null)
			{
				string message = new StringBuilder().append("The accumulator ").append(accumulator.getAccumulatorName().getDisplayName()).append(" is not in use for the current streamed document (check @use-accumulators)")
					.ToString();
				throw new XPathException(message, "XTDE3362");
			}
			// START reads the pre-descent value and any other phase reads the post-descent value.
			// In both branches, a watch still computing its own value raises XTDE3400.
			if (phase == AccumulatorFn.Phase.START)
			{
				if (accumulatorWatch.isBeingComputed())
				{
					string message = new StringBuilder().append("Evaluation of accumulator ").append(accumulator.getAccumulatorName().getDisplayName()).append(" requires access to its own value")
						.ToString();
					throw new XPathException(message, "XTDE3400");
				}
				return accumulatorWatch.getPreDescentValue((FleetingNode)node);
			}
			if (accumulatorWatch.isBeingComputed())
			{
				string message = new StringBuilder().append("Evaluation of accumulator ").append(accumulator.getAccumulatorName().getDisplayName()).append(" requires access to its own value")
					.ToString();
				throw new XPathException(message, "XTDE3400");
			}
			return accumulatorWatch.getPostDescentValue((FleetingNode)node);
		}

		[LineNumberTable((ushort)23)]
		public AccumulatorRegistryEE()
		{
		}
	}
}
