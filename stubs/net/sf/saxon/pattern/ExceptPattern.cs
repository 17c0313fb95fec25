// Stand-in for the base engine's ExceptPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class ExceptPattern : net.sf.saxon.pattern.Pattern
	{
		public ExceptPattern()
		{
		}

		public ExceptPattern(net.sf.saxon.pattern.Pattern pattern0, net.sf.saxon.pattern.Pattern pattern1)
		{
		}
	}
}
