// Stand-in for the base engine's AtomicArray: the members that the files call or override.
namespace net.sf.saxon.om
{
	// A sequence of atomic values held in a list.
	public class AtomicArray : java.lang.Object, net.sf.saxon.om.AtomicSequence, global::java.lang.Iterable
	{
		private readonly net.sf.saxon.value.SequenceExtent content;

		public AtomicArray()
		{
			content = new net.sf.saxon.value.SequenceExtent();
		}

		// From a java.util.List of atomic values, or by reading a SequenceIterator to its end.
		public AtomicArray(object arg0)
		{
			content = new net.sf.saxon.value.SequenceExtent(arg0);
		}

		public virtual net.sf.saxon.value.AtomicValue head()
		{
			return (net.sf.saxon.value.AtomicValue)content.head();
		}

		net.sf.saxon.om.Item net.sf.saxon.om.Sequence.head()
		{
			return head();
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			return content.iterate();
		}

		public virtual int getLength()
		{
			return content.getLength();
		}

		public virtual string getStringValue()
		{
			return content.getStringValue();
		}

		public virtual object getStringValueCS()
		{
			return getStringValue();
		}

		public virtual global::java.lang.CharSequence getCanonicalLexicalRepresentation()
		{
			return global::java.lang.CharSequence.Cast(getStringValue());
		}

		public virtual global::java.lang.Comparable getSchemaComparable()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicArray.getSchemaComparable is not available in the engine stand-in");
		}

		public static void __clinit()
		{
		}

		public virtual object itemAt(int arg0)
		{
			return content.itemAt(arg0);
		}

		public virtual global::java.util.Iterator iterator()
		{
			return content.iterator();
		}

		/// <summary>
		/// Throws in this stub. Saxon computes the effective boolean value of the whole sequence.
		/// </summary>
		public virtual bool effectiveBooleanValue()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicArray.effectiveBooleanValue is not available in the engine stand-in");
		}

		bool net.sf.saxon.om.GroundedValue.effectiveBooleanValue()
		{
			return effectiveBooleanValue();
		}

		net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.head()
		{
			return head();
		}

		net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.itemAt(int i)
		{
			return (net.sf.saxon.om.Item)(object)itemAt(i);
		}

		net.sf.saxon.tree.iter.UnfailingIterator net.sf.saxon.om.GroundedValue.iterate()
		{
			return (net.sf.saxon.tree.iter.UnfailingIterator)(object)iterate();
		}

		/// <summary>
		/// Throws in this stub. In Saxon, materializing an atomic sequence that is already held in
		/// memory returns the same value.
		/// </summary>
		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicArray.materialize is not available in the engine stand-in");
		}

		net.sf.saxon.om.GroundedValue net.sf.saxon.om.GroundedValue.materialize()
		{
			return materialize();
		}
	}
}
