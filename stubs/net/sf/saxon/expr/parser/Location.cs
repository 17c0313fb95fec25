// Stand-in for the base engine's Location: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public interface Location : javax.xml.transform.SourceLocator
	{
		int getColumnNumber();

		int getLineNumber();

		string getSystemId();

		net.sf.saxon.expr.parser.Location saveLocation();
	}
}
