// Stand-in for the base engine's JSONEmitter: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	/// <summary>
	/// This writes nothing, where Saxon writes JSON to the writer.
	/// </summary>
	public class JSONEmitter : java.lang.Object
	{
		public JSONEmitter()
		{
		}

		public JSONEmitter(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0, object arg1, global::java.util.Properties properties2)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
			this.writer = arg1;
			this.outputProperties = properties2;
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		private object writer;

		private global::java.util.Properties outputProperties;

		public virtual void close()
		{
		}

		public virtual void endArray()
		{
		}

		public virtual void endMap()
		{
		}

		public virtual void startArray(bool arg0)
		{
		}

		public virtual void startMap(bool arg0)
		{
		}

		public virtual void writeAtomicValue(net.sf.saxon.value.StringValue stringValue0)
		{
		}

		public virtual void writeKey(string arg0)
		{
		}
	}
}
