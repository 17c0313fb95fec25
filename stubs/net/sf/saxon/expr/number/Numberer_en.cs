// Stand-in for the base engine's Numberer_en: the members that the files call or override.
namespace net.sf.saxon.expr.number
{
	public class Numberer_en : net.sf.saxon.lib.Numberer
	{
		private string tensUnitsSeparatorCardinal;

		public virtual void setTensUnitsSeparatorCardinal(string arg0)
		{
			this.tensUnitsSeparatorCardinal = arg0;
		}

		public virtual object toWords(long arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Numberer_en.toWords is not available in the engine stand-in");
		}

		public virtual object toWords(long arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Numberer_en.toWords is not available in the engine stand-in");
		}
	}
}
