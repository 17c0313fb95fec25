// Stand-in for the base engine's EmptyAtomicSequence: the atomic sequence of no items.
namespace net.sf.saxon.functions
{
	public class EmptyAtomicSequence : java.lang.Object, net.sf.saxon.om.AtomicSequence
	{
		private static readonly EmptyAtomicSequence THE_INSTANCE = new EmptyAtomicSequence();

		public static net.sf.saxon.om.AtomicSequence getInstance()
		{
			return THE_INSTANCE;
		}

		public virtual global::java.lang.CharSequence getCanonicalLexicalRepresentation()
		{
			return global::java.lang.CharSequence.Cast("");
		}

		public virtual int getLength()
		{
			return 0;
		}

		public virtual global::java.lang.Comparable getSchemaComparable()
		{
			return null;
		}

		public virtual string getStringValue()
		{
			return "";
		}

		public virtual object getStringValueCS()
		{
			return global::java.lang.CharSequence.Cast("");
		}

		public virtual net.sf.saxon.value.AtomicValue head()
		{
			return null;
		}

		net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.head()
		{
			return null;
		}

		net.sf.saxon.om.Item net.sf.saxon.om.Sequence.head()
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

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.AtomicSequence.iterate()
		{
			return iterate();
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

		public virtual bool effectiveBooleanValue()
		{
			return false;
		}
	}
}
