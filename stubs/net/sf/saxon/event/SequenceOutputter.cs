// Stand-in for the base engine's SequenceOutputter: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class SequenceOutputter : net.sf.saxon.@event.SequenceWriter, net.sf.saxon.@event.Receiver
	{
		public SequenceOutputter()
		{
		}

		public SequenceOutputter(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0) : base(pipelineConfiguration0)
		{
		}

		public virtual void append(net.sf.saxon.om.Item item0)
		{
		}

		public virtual void close()
		{
		}

		public virtual net.sf.saxon.om.Sequence getFirstItem()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceOutputter.getFirstItem is not available in the engine stand-in");
		}

		public virtual global::java.util.List getList()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceOutputter.getList is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence getSequence()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceOutputter.getSequence is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceOutputter.iterate is not available in the engine stand-in");
		}

		string net.sf.saxon.@event.Receiver.getSystemId()
		{
			return (string)(object)getSystemId();
		}

		void net.sf.saxon.@event.Receiver.setSystemId(string systemId)
		{
			setSystemId(systemId);
		}
	}
}
