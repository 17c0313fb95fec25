// Stand-in for the base engine's Subsequence_3: the three-argument form of the subsequence function.
namespace net.sf.saxon.functions
{
	public class Subsequence_3 : net.sf.saxon.functions.SystemFunction
	{
	}
}
