// Stand-in for the base engine's Position: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Position : java.lang.Object
	{
		public virtual bool isContextPossiblyUndefined()
		{
			throw new net.sf.saxon.trans.XPathException("Position.isContextPossiblyUndefined is not available in the engine stand-in");
		}
	}
}
