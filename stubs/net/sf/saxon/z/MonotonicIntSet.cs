// Stand-in for the base engine's MonotonicIntSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class MonotonicIntSet : java.lang.Object
	{
		private readonly System.Collections.Generic.SortedSet<int> members = new System.Collections.Generic.SortedSet<int>();

		public virtual void add(int arg0)
		{
			members.Add(arg0);
		}
	}
}
