// Stand-in for the base engine's AbsentExtensionElement: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class AbsentExtensionElement : net.sf.saxon.style.StyleElement
	{
		public virtual void setValidationError(net.sf.saxon.trans.XPathException xPathException0, int arg1)
		{
		}
	}
}
