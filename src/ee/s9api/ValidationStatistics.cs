/*
 * Gathers validation statistics maps handed to a nested recipient into this object's list, then
 * writes the latest one to an s9api destination. The constructor binds that recipient to this
 * instance, so each notification it receives lands in this object's list, and report does nothing
 * until at least one map has arrived.
 */
using System;

namespace com.weldelia.ee.s9api
{
	public class ValidationStatistics : java.lang.Object
	{
		private java.util.List collectedStats;

		protected internal net.sf.saxon.lib.ValidationStatisticsRecipient recipient;

		public virtual void report(net.sf.saxon.s9api.Processor processor, net.sf.saxon.s9api.Destination destination)
		{
			try
			{
				if (collectedStats.size() > 0)
				{
					net.sf.saxon.Configuration underlyingConfiguration;
					net.sf.saxon.@event.Receiver receiver;
					com.weldelia.ee.validate.StatisticsReporter statisticsReporter;
					underlyingConfiguration = processor.getUnderlyingConfiguration();
					// The receiver is built from a fresh pipeline configuration and the default
					// serialization properties of the processor's configuration.
					receiver = destination.getReceiver(underlyingConfiguration.makePipelineConfiguration(), underlyingConfiguration.obtainDefaultSerializationProperties());
					statisticsReporter = new com.weldelia.ee.validate.StatisticsReporter();
					statisticsReporter.setReceiver(receiver);
					// After three notifications, index size-1 = 2 picks the third map; earlier
					// maps are never reported.
					statisticsReporter.notifyValidationStatistics((java.util.Map)collectedStats.get(collectedStats.size() - 1));
				}
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				// Callers see only the s9api exception type, with the XPath error wrapped inside.
				throw new net.sf.saxon.s9api.SaxonApiException(e);
			}
		}

		public ValidationStatistics()
		{
			collectedStats = new java.util.ArrayList();
			recipient = new com.weldelia.ee.s9api.ValidationStatistics.StatisticsCollector(this);
		}

		internal static java.util.List getCollectedStats(com.weldelia.ee.s9api.ValidationStatistics statistics)
		{
			return statistics.collectedStats;
		}

		internal class StatisticsCollector : java.lang.Object, net.sf.saxon.lib.ValidationStatisticsRecipient
		{
			internal com.weldelia.ee.s9api.ValidationStatistics owner;

			internal StatisticsCollector(com.weldelia.ee.s9api.ValidationStatistics owner)
			{
				this.owner = owner;
			}

			public virtual void notifyValidationStatistics(java.util.Map statistics)
			{
				// Every call appends, so repeated maps are kept in arrival order.
				com.weldelia.ee.s9api.ValidationStatistics.getCollectedStats(owner).add((object)statistics);
			}
		}
	}
}
