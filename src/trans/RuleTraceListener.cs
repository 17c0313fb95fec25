using net.sf.saxon.trace;

namespace com.weldelia.trans
{
	/// <summary>
	/// The trace listener of a statistics run; it records which source, stylesheet and repeat count
	/// the run is for.
	/// </summary>
	public class RuleTraceListener : AbstractTraceListener
	{
		private string sourceId;

		private string xslId;

		private int repeat;

		public RuleTraceListener()
		{
		}

		public virtual void setSourceId(string sourceId)
		{
			this.sourceId = sourceId;
		}

		public virtual void setXslId(string xslId)
		{
			this.xslId = xslId;
		}

		public virtual void setRepeat(int repeat)
		{
			this.repeat = repeat;
		}
	}
}
