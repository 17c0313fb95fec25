// Stand-in for the base engine's Sequence: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface Sequence
	{
		public static class __DefaultMethods
		{
			public static net.sf.saxon.om.Sequence makeRepeatable(net.sf.saxon.om.Sequence sequence0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.makeRepeatable is not available in the engine stand-in");
			}
		}

		public static net.sf.saxon.om.Sequence defaultMakeRepeatable(net.sf.saxon.om.Sequence sequence0)
		{
			return sequence0 as net.sf.saxon.om.GroundedValue ?? net.sf.saxon.value.SequenceExtent.makeSequenceExtent(sequence0.iterate());
		}

		net.sf.saxon.om.Item head();

		net.sf.saxon.om.SequenceIterator iterate();

		/// <summary>
		/// Always throws here. Saxon instead collects the iterated items into a grounded value.
		/// </summary>
		net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("Sequence.materialize is not available in the engine stand-in");
		}

		int getLength()
		{
			int count = 0;
			net.sf.saxon.om.SequenceIterator iter = iterate();
			while (iter.next() != null)
			{
				count++;
			}
			return count;
		}
	}
}
