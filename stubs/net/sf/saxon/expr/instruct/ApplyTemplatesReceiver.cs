// Stand-in for the base engine's ApplyTemplatesReceiver: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ApplyTemplatesReceiver : java.lang.Object
	{
		public ApplyTemplatesReceiver()
		{
		}

		public ApplyTemplatesReceiver(object applyTemplatesFeed0, net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration1)
		{
			this.feed = applyTemplatesFeed0;
			this.pipelineConfiguration = pipelineConfiguration1;
		}

		private object feed;

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;
	}
}
