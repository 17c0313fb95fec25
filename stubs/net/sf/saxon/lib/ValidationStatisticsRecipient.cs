// Stand-in for the base engine's ValidationStatisticsRecipient: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface ValidationStatisticsRecipient
	{
		void notifyValidationStatistics(java.util.Map statistics);
	}
}
