// Stand-in for the base engine's SequenceTool: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class SequenceTool : java.lang.Object
	{
		// The one item of a sequence, or null when it is empty; more than one is an error.
		public static net.sf.saxon.om.Item asItem(object arg0)
		{
			if (arg0 is net.sf.saxon.om.Item)
			{
				return (net.sf.saxon.om.Item)arg0;
			}
			net.sf.saxon.om.SequenceIterator iter = ((net.sf.saxon.om.Sequence)arg0).iterate();
			net.sf.saxon.om.Item first = iter.next();
			if (first != null && iter.next() != null)
			{
				throw new net.sf.saxon.trans.XPathException("Sequence contains more than one item");
			}
			return first;
		}

		public static net.sf.saxon.om.Sequence[] fromItems(net.sf.saxon.om.Item[] items0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceTool.fromItems is not available in the engine stand-in");
		}

		public static int getCardinality(net.sf.saxon.om.Sequence sequence0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceTool.getCardinality is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.ItemType getItemType(object arg0, net.sf.saxon.type.TypeHierarchy typeHierarchy1)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceTool.getItemType is not available in the engine stand-in");
		}

		/// <summary>
		/// Always throws here. Saxon returns the string value of the sequence.
		/// </summary>
		public static string getStringValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceTool.getStringValue is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Item itemAt(object arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceTool.itemAt is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Sequence[] makeSequenceArray(int arg0)
		{
			return new net.sf.saxon.om.Sequence[arg0];
		}

		public static net.sf.saxon.om.GroundedValue toGroundedValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceTool.toGroundedValue is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Sequence toLazySequence(object arg0)
		{
			return new net.sf.saxon.om.LazySequence((net.sf.saxon.om.SequenceIterator)arg0);
		}
	}
}
