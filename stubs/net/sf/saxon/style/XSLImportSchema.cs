// Stand-in for the base engine's XSLImportSchema: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLImportSchema : net.sf.saxon.style.StyleElement
	{
		public virtual void readSchema()
		{
		}
	}
}
