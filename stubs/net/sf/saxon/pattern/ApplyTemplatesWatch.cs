// Stand-in for the base engine's ApplyTemplatesWatch: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class ApplyTemplatesWatch : java.lang.Object
	{
		public ApplyTemplatesWatch()
		{
		}

		public ApplyTemplatesWatch(net.sf.saxon.expr.Expression expression0, net.sf.saxon.@event.SequenceReceiver sequenceReceiver1, global::java.util.Stack stack2)
		{
		}

		public virtual void computeActualParams(object arg0)
		{
		}

		public virtual void computeTunnelParams(object arg0)
		{
		}

		public virtual net.sf.saxon.trans.rules.Context getContext()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyTemplatesWatch.getContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContext getLocalContext()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyTemplatesWatch.getLocalContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.Mode getMode()
		{
			return mode as net.sf.saxon.trans.Mode;
		}

		public static void Reset()
		{
		}

		private net.sf.saxon.evpull.PullEvent anchorNode;

		public virtual void setAnchorNode(net.sf.saxon.evpull.PullEvent fleetingDocumentNode0)
		{
			this.anchorNode = fleetingDocumentNode0;
		}

		private object mode;

		public virtual void setMode(object arg0)
		{
			this.mode = arg0;
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		private net.sf.saxon.pattern.Pattern selection;

		public virtual void setSelection(net.sf.saxon.pattern.Pattern pattern0)
		{
			this.selection = pattern0;
		}

		private net.sf.saxon.@event.ProxyReceiver watchManager;

		public virtual void setWatchManager(net.sf.saxon.@event.ProxyReceiver watchManager0)
		{
			this.watchManager = watchManager0;
		}
	}
}
