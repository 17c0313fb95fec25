// Stand-in for the base engine's JsonReceiver: the members that the files call or override.
namespace net.sf.saxon.ma.json
{
	public class JsonReceiver : net.sf.saxon.@event.SequenceReceiver
	{
		public JsonReceiver()
		{
		}

		public JsonReceiver(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0) : base(pipelineConfiguration0)
		{
		}

		public override void close()
		{
		}

		public virtual string getJsonString()
		{
			throw new net.sf.saxon.trans.XPathException("JsonReceiver.getJsonString is not available in the engine stand-in");
		}

		public override void open()
		{
		}

		private bool indenting;

		public virtual void setIndenting(bool arg0)
		{
			this.indenting = arg0;
		}
	}
}
