// Stand-in for the base engine's Numberer: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class Numberer : java.lang.Object
	{
		private string country;

		public virtual void setCountry(string arg0)
		{
			this.country = arg0;
		}
	}
}
