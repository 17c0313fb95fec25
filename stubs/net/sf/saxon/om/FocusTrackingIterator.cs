// Stand-in for the base engine's FocusTrackingIterator: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class FocusTrackingIterator : net.sf.saxon.om.FocusIterator, net.sf.saxon.om.SequenceIterator
	{
		public virtual global::net.sf.saxon.om.SequenceIterator getUnderlyingIterator()
		{
			return @base;
		}

		public override global::net.sf.saxon.om.Item next()
		{
			if (pos < 0)
			{
				return null;
			}
			curr = @base.next();
			if (curr == null)
			{
				pos = -1;
			}
			else
			{
				pos++;
			}
			return curr;
		}

		public override global::net.sf.saxon.om.Item current()
		{
			return curr;
		}

		public override int position()
		{
			return pos;
		}

		/// <summary>
		/// Throws in this stub. Saxon's iterator works out the number of items, which last()
		/// depends on.
		/// </summary>
		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("FocusTrackingIterator.getLength is not available in the engine stand-in");
		}

		public virtual bool hasNext()
		{
			throw new net.sf.saxon.trans.XPathException("FocusTrackingIterator.hasNext is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("FocusTrackingIterator.materialize is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.om.GroundedValue getResidue()
		{
			throw new net.sf.saxon.trans.XPathException("FocusTrackingIterator.getResidue is not available in the engine stand-in");
		}

		public override void close()
		{
			@base.close();
		}

		public virtual int getProperties()
		{
			return @base.getProperties();
		}

		public virtual int getSiblingPosition(global::net.sf.saxon.om.NodeInfo node, global::net.sf.saxon.pattern.NodeTest nodeTest, int max)
		{
			throw new net.sf.saxon.trans.XPathException("FocusTrackingIterator.getSiblingPosition is not available in the engine stand-in");
		}

		public FocusTrackingIterator()
		{
		}

		private net.sf.saxon.om.SequenceIterator @base;

		private net.sf.saxon.om.Item curr;

		private int pos;

		public FocusTrackingIterator(object arg0)
		{
			this.@base = (net.sf.saxon.om.SequenceIterator)arg0;
		}
	}
}
