// Stand-in for the base engine's ManualIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class ManualIterator : net.sf.saxon.om.FocusIterator
	{
		private int properties;

		public ManualIterator()
		{
		}

		public ManualIterator(net.sf.saxon.om.Item item0)
		{
			this.contextItem = item0;
		}

		public ManualIterator(net.sf.saxon.om.Item item0, int arg1)
		{
			this.contextItem = item0;
			this.properties = arg1;
		}

		public virtual void forEachOrFail(net.sf.saxon.om.ItemConsumer action)
		{
		}

		public virtual void incrementPosition()
		{
			currentPosition++;
		}

		private net.sf.saxon.om.Item contextItem;

		public virtual void setContextItem(net.sf.saxon.om.Item item0)
		{
			this.contextItem = item0;
		}

		private net.sf.saxon.expr.LastPositionFinder lastPositionFinder;

		public virtual void setLastPositionFinder(net.sf.saxon.expr.LastPositionFinder lastPositionFinder0)
		{
			this.lastPositionFinder = lastPositionFinder0;
		}

		private int currentPosition;

		public virtual void setPosition(int arg0)
		{
			this.currentPosition = arg0;
		}

		public override net.sf.saxon.om.Item current()
		{
			return contextItem;
		}

		public override int position()
		{
			return currentPosition;
		}

		public virtual int getProperties()
		{
			return properties;
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("ManualIterator.materialize is not available in the engine stand-in");
		}
	}
}
