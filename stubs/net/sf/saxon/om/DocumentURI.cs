// Stand-in for the base engine's DocumentURI: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class DocumentURI : java.lang.Object
	{
		public DocumentURI()
		{
		}

		public DocumentURI(string arg0)
		{
		}
	}
}
