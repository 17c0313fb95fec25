// Stand-in for the base engine's GroundedValue: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface GroundedValue : net.sf.saxon.om.Sequence
	{
		public static class __DefaultMethods
		{
			public static global::java.lang.Iterable asIterable(net.sf.saxon.om.GroundedValue groundedValue0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.asIterable is not available in the engine stand-in");
			}

			public static global::java.util.Iterator iterator(net.sf.saxon.om.GroundedValue groundedValue0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.iterator is not available in the engine stand-in");
			}

			/// <summary>
			/// Throws here. In Saxon, the default materialize of a grounded value returns the value
			/// itself, because it is already read in full.
			/// </summary>
			public static net.sf.saxon.om.GroundedValue materialize(net.sf.saxon.om.GroundedValue groundedValue0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.materialize is not available in the engine stand-in");
			}

			public static string toShortString(net.sf.saxon.om.GroundedValue groundedValue0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.toShortString is not available in the engine stand-in");
			}
		}

		net.sf.saxon.om.SequenceIterator iterateBridge()
		{
			return iterate();
		}

		bool effectiveBooleanValue();

		public static bool defaultEffectiveBooleanValue(net.sf.saxon.om.GroundedValue groundedValue0)
		{
			net.sf.saxon.om.Item first = groundedValue0.head();
			if (first == null)
			{
				return false;
			}
			if (first is net.sf.saxon.om.NodeInfo)
			{
				return true;
			}
			if (first != groundedValue0 && groundedValue0.getLength() == 1)
			{
				return ((net.sf.saxon.om.GroundedValue)first).effectiveBooleanValue();
			}
			throw new net.sf.saxon.trans.XPathException("Effective boolean value is not defined for this sequence", "FORG0006");
		}

		public static global::java.lang.Iterable defaultAsIterable(net.sf.saxon.om.GroundedValue groundedValue0)
		{
			global::java.util.ArrayList list = new global::java.util.ArrayList();
			for (global::java.util.Iterator it = groundedValue0.iterator(); it.hasNext();)
			{
				list.add(it.next());
			}
			return list;
		}

		public static net.sf.saxon.om.GroundedValue defaultMaterialize(net.sf.saxon.om.Sequence sequence0)
		{
			return sequence0 as net.sf.saxon.om.GroundedValue ?? net.sf.saxon.value.SequenceExtent.makeSequenceExtent(sequence0.iterate());
		}

		int getLength();

		string getStringValue();

		net.sf.saxon.om.Item head();

		net.sf.saxon.om.Item itemAt(int i);

		net.sf.saxon.tree.iter.UnfailingIterator iterate();

		global::java.util.Iterator iterator();

		net.sf.saxon.om.GroundedValue materialize();
	}
}
