// Stand-in for the base engine's FingerprintedNode: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface FingerprintedNode
	{
		int getFingerprint();
	}
}
