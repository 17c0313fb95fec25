// Stand-in for the base engine's Context: the members that the files call or override.
namespace net.sf.saxon.trans.rules
{
	public class Context : java.lang.Object
	{
		public static net.sf.saxon.@event.Receiver Receiver;

		public class Configuration : java.lang.Object
		{
			public static net.sf.saxon.lib.StringCollator getCollation(string arg0)
			{
				throw new net.sf.saxon.trans.XPathException("Configuration.getCollation is not available in the engine stand-in");
			}
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("Context.getConfiguration is not available in the engine stand-in");
		}

		private net.sf.saxon.@event.SequenceWriter receiver;

		public virtual void setReceiver(net.sf.saxon.@event.SequenceWriter sequenceWriter0)
		{
			this.receiver = sequenceWriter0;
		}

		public virtual void trackFocus(net.sf.saxon.tree.iter.AxisIterator axisIterator0)
		{
		}
	}
}
