// Stand-in for the base engine's EmptySequence: the sequence of no items.
namespace net.sf.saxon.value
{
	public class EmptySequence : java.lang.Object, net.sf.saxon.om.GroundedValue
	{
		private static readonly EmptySequence THE_INSTANCE = new EmptySequence();

		private EmptySequence()
		{
		}

		public static EmptySequence getInstance()
		{
			return THE_INSTANCE;
		}

		public virtual int getLength()
		{
			return 0;
		}

		public virtual net.sf.saxon.om.Item head()
		{
			return null;
		}

		public virtual net.sf.saxon.om.Item itemAt(int n)
		{
			return null;
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(null);
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.Sequence.iterate()
		{
			return iterate();
		}

		public virtual global::java.util.Iterator iterator()
		{
			return new global::java.util.ArrayList().iterator();
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return this;
		}

		public virtual string getStringValue()
		{
			return "";
		}

		public virtual bool effectiveBooleanValue()
		{
			return false;
		}
	}
}
