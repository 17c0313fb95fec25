// Stand-in for the base engine's FocusTrackingIterator: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class FocusTrackingIterator : net.sf.saxon.om.FocusIterator, net.sf.saxon.om.SequenceIterator
	{
		public virtual global::net.sf.saxon.om.SequenceIterator getUnderlyingIterator()
		{
			return null;
		}

		public virtual global::net.sf.saxon.om.Item next()
		{
			return null;
		}

		public virtual global::net.sf.saxon.om.Item current()
		{
			return null;
		}

		public virtual int position()
		{
			return 0;
		}

		public virtual int getLength()
		{
			return 0;
		}

		public virtual bool hasNext()
		{
			return false;
		}

		public virtual global::net.sf.saxon.om.GroundedValue materialize()
		{
			return null;
		}

		public virtual global::net.sf.saxon.om.GroundedValue getResidue()
		{
			return null;
		}

		public virtual void close()
		{
		}

		public virtual int getProperties()
		{
			return 0;
		}

		public virtual int getSiblingPosition(global::net.sf.saxon.om.NodeInfo node, global::net.sf.saxon.pattern.NodeTest nodeTest, int max)
		{
			return 0;
		}

		public FocusTrackingIterator()
		{
		}

		public FocusTrackingIterator(object arg0)
		{
		}
	}
}
