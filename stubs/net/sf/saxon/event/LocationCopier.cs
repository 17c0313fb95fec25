// Stand-in for the base engine's LocationCopier: told of each element copied, so that locations can
// be kept with the copy.
namespace net.sf.saxon.@event
{
	public class LocationCopier : java.lang.Object, CopyInformee
	{
		private readonly bool wholeDocument;

		public LocationCopier(bool wholeDocument)
		{
			this.wholeDocument = wholeDocument;
		}

		public virtual object notifyElementNode(net.sf.saxon.om.NodeInfo element)
		{
			return element;
		}
	}
}
