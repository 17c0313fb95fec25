// Stand-in for the base engine's ContextItemExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ContextItemExpression : net.sf.saxon.expr.Expression
	{
		public virtual void setLocation(object arg0)
		{
			base.setLocation((net.sf.saxon.expr.parser.Location)arg0);
		}

		private net.sf.saxon.expr.parser.ContextItemStaticInfo staticInfo;

		public virtual void setStaticInfo(net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfoEE0)
		{
			this.staticInfo = contextItemStaticInfoEE0;
		}

		public virtual bool isContextPossiblyUndefined()
		{
			throw new net.sf.saxon.trans.XPathException("ContextItemExpression.isContextPossiblyUndefined is not available in the engine stand-in");
		}
	}
}
