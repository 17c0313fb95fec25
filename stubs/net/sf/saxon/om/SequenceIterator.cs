// Stand-in for the base engine's SequenceIterator: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface SequenceIterator : java.io.Closeable
	{
		public static class __DefaultMethods
		{
			/// <summary>
			/// These forEachOrFail bodies are empty, so the consumer is never called. Saxon passes
			/// it each remaining item in turn.
			/// </summary>
			public static void forEachOrFail(object arg0, net.sf.saxon.om.ItemConsumer itemConsumer1)
			{
			}

			public static net.sf.saxon.om.GroundedValue materialize(object arg0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.materialize is not available in the engine stand-in");
			}
		}

		public const int LOOKAHEAD = 1 << 0;

		public static void __forEachOrFail(object arg0, net.sf.saxon.om.ItemConsumer itemConsumer1)
		{
		}

		public static net.sf.saxon.om.GroundedValue __materialize(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.__materialize is not available in the engine stand-in");
		}

		void close();

		net.sf.saxon.om.Item current()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.current is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.GroundedValue defaultMaterialize(net.sf.saxon.om.SequenceIterator sequenceIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.defaultMaterialize is not available in the engine stand-in");
		}

		public static void defaultForEachOrFail(net.sf.saxon.om.SequenceIterator sequenceIterator0, net.sf.saxon.om.ItemConsumer itemConsumer1)
		{
		}

		public static void defaultClose(net.sf.saxon.om.SequenceIterator sequenceIterator0)
		{
		}

		public static int defaultGetProperties(net.sf.saxon.om.SequenceIterator sequenceIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.defaultGetProperties is not available in the engine stand-in");
		}

		void forEachOrFail(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.forEachOrFail is not available in the engine stand-in");
		}

		net.sf.saxon.om.SequenceIterator getAnother()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.getAnother is not available in the engine stand-in");
		}

		int getProperties();

		net.sf.saxon.om.GroundedValue materialize()
		{
			return __materialize(this);
		}

		net.sf.saxon.om.Item next();

		int position()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceIterator.position is not available in the engine stand-in");
		}
	}
}
