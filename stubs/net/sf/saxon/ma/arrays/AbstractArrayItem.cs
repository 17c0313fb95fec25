// Stand-in for the base engine's AbstractArrayItem: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class AbstractArrayItem : net.sf.saxon.ma.arrays.ArrayItem
	{
		// The members the files call or override are ArrayItem's, inherited.
	}
}
