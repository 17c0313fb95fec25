// Stand-in for the base engine's Doctype: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Doctype : net.sf.saxon.expr.Expression
	{
		public Doctype()
		{
		}

		public Doctype(net.sf.saxon.expr.Expression expression0)
		{
			this.content = expression0;
		}

		private net.sf.saxon.expr.Expression content;
	}
}
