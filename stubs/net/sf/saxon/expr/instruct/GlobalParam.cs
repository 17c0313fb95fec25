// Stand-in for the base engine's GlobalParam: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class GlobalParam : net.sf.saxon.expr.instruct.GlobalVariable, net.sf.saxon.expr.parser.Location
	{
		public virtual object getRequiredType()
		{
			return base.getRequiredType();
		}

		public virtual net.sf.saxon.expr.Literal getSelectExpression()
		{
			return selectExpression as net.sf.saxon.expr.Literal;
		}

		private net.sf.saxon.expr.PackageData packageData;

		public virtual void setPackageData(net.sf.saxon.expr.PackageData packageData0)
		{
			this.packageData = packageData0;
		}

		private object selectExpression;

		public virtual void setSelectExpression(object arg0)
		{
			this.selectExpression = arg0;
		}

		public virtual int getColumnNumber()
		{
			return base.getColumnNumber();
		}

		public virtual string getPublicId()
		{
			return base.getPublicId();
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalParam.saveLocation is not available in the engine stand-in");
		}
	}
}
