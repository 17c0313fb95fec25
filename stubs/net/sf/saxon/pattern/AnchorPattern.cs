// Stand-in for the base engine's AnchorPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AnchorPattern : net.sf.saxon.pattern.Pattern
	{
		public static net.sf.saxon.pattern.Pattern Instance;

		public static void __clinit()
		{
		}

		public static net.sf.saxon.pattern.AnchorPattern getInstance()
		{
			if (Instance == null)
			{
				Instance = new AnchorPattern();
			}
			return (AnchorPattern) Instance;
		}
	}
}
