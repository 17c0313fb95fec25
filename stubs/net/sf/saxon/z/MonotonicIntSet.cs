// Stand-in for the base engine's MonotonicIntSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class MonotonicIntSet : java.lang.Object
	{
		public virtual void add(int arg0)
		{
		}
	}
}
