// Stand-in for the base engine's GlobalParam: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class GlobalParam : net.sf.saxon.expr.instruct.GlobalVariable, net.sf.saxon.expr.parser.Location
	{
		public virtual object getRequiredType()
		{
			return requiredType;
		}

		public virtual net.sf.saxon.expr.Literal getSelectExpression()
		{
			return selectExpression as net.sf.saxon.expr.Literal;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		private net.sf.saxon.expr.instruct.Executable executable;

		public virtual void setExecutable(net.sf.saxon.expr.instruct.Executable executable0)
		{
			this.executable = executable0;
		}

		private object lineNumber;

		public virtual void setLineNumber(object arg0)
		{
			this.lineNumber = arg0;
		}

		private net.sf.saxon.expr.PackageData packageData;

		public virtual void setPackageData(net.sf.saxon.expr.PackageData packageData0)
		{
			this.packageData = packageData0;
		}

		private net.sf.saxon.value.SequenceType requiredType;

		public virtual void setRequiredType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.requiredType = sequenceType0;
		}

		private object selectExpression;

		public virtual void setSelectExpression(object arg0)
		{
			this.selectExpression = arg0;
		}

		private object systemId;

		public virtual void setSystemId(object arg0)
		{
			this.systemId = arg0;
		}

		private net.sf.saxon.om.StructuredQName variableQName;

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.variableQName = structuredQName0;
		}

		public virtual int getColumnNumber()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalParam.getColumnNumber is not available in the engine stand-in");
		}

		public virtual string getPublicId()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalParam.getPublicId is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalParam.saveLocation is not available in the engine stand-in");
		}
	}
}
