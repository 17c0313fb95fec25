// Stand-in for the base engine's FeatureKeys: configuration property names, as the Feature names.
namespace net.sf.saxon.lib
{
	public class FeatureKeys : java.lang.Object
	{
		public const string TRACE_LISTENER = "http://saxon.sf.net/feature/TRACE_LISTENER";

		public const string TIMING = "http://saxon.sf.net/feature/TIMING";
	}
}
