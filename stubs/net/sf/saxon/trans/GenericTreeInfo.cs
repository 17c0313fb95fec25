// Stand-in for the base engine's GenericTreeInfo: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class GenericTreeInfo : java.lang.Object
	{
		private string systemId;

		public virtual void setSystemId(string arg0)
		{
			this.systemId = arg0;
		}
	}
}
