// Stand-in for the base engine's UnionPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class UnionPattern : net.sf.saxon.pattern.Pattern
	{
		public UnionPattern()
		{
		}

		public UnionPattern(net.sf.saxon.pattern.Pattern pattern0, net.sf.saxon.pattern.Pattern pattern1)
		{
		}
	}
}
