// Stand-in for the base engine's XPathContextMinor: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class XPathContextMinor : net.sf.saxon.expr.XPathContext
	{
		public virtual net.sf.saxon.om.SequenceIterator getCurrentIterator()
		{
			return currentIterator as net.sf.saxon.om.SequenceIterator;
		}

		public override net.sf.saxon.expr.XPathContextMinor newMinorContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMinor.newMinorContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.FocusIterator trackFocus(object arg0)
		{
			net.sf.saxon.om.FocusIterator focus = new net.sf.saxon.om.FocusTrackingIterator(arg0);
			setCurrentIterator(focus);
			return focus;
		}

		public virtual void makeStackFrameMutable()
		{
		}
	}
}
