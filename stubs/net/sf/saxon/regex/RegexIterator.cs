// Stand-in for the base engine's RegexIterator: the members that the files call or override.
namespace net.sf.saxon.regex
{
	public interface RegexIterator
	{
		int getNumberOfGroups();

		string getRegexGroup(int arg0);

		bool isMatching();

		public class MatchHandler : java.lang.Object
		{
		}
	}
}
