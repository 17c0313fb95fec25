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

		private readonly global::java.util.List list = new global::java.util.ArrayList();

		public override void append(net.sf.saxon.om.Item item0)
		{
			list.add(item0);
		}

		public override void write(net.sf.saxon.om.Item item)
		{
			list.add(item);
		}

		public virtual net.sf.saxon.om.Sequence getFirstItem()
		{
			return list.isEmpty() ? null : (net.sf.saxon.om.Sequence)list.get(0);
		}

		public virtual global::java.util.List getList()
		{
			return list;
		}

		public virtual net.sf.saxon.om.Sequence getSequence()
		{
			return new net.sf.saxon.value.SequenceExtent(list);
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			return new net.sf.saxon.value.SequenceExtent(list).iterate();
		}

		string net.sf.saxon.@event.Receiver.getSystemId()
		{
			return getSystemId();
		}

		void net.sf.saxon.@event.Receiver.setSystemId(string systemId)
		{
			setSystemId(systemId);
		}
	}
}
