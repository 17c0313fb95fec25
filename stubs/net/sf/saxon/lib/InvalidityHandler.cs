// Stand-in for the base engine's InvalidityHandler: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface InvalidityHandler
	{
		net.sf.saxon.om.Sequence endReporting();

		void reportInvalidity(net.sf.saxon.lib.Invalidity failure);

		void startReporting(string arg0);
	}
}
