// Stand-in for the base engine's ValidationFailure: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class ValidationFailure : net.sf.saxon.lib.Invalidity, net.sf.saxon.type.ConversionResult
	{
		public ValidationFailure()
		{
		}

		public ValidationFailure(string arg0)
		{
			this.message = arg0;
		}

		private int schemaPart = -1;

		private string constraintName;

		private string constraintClause;

		private bool reported;

		private global::java.util.List offendingNodes;

		// A failed conversion has no value: asking for it raises the failure.
		public virtual net.sf.saxon.value.AtomicValue asAtomic()
		{
			throw new net.sf.saxon.trans.XPathException(getMessage());
		}

		public virtual void addOffendingNode(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			if (offendingNodes == null)
			{
				offendingNodes = new global::java.util.ArrayList();
			}
			offendingNodes.add(nodeInfo0);
		}

		public override int getColumnNumber()
		{
			return locator == null ? -1 : locator.getColumnNumber();
		}

		public virtual object getConstraintClauseNumber()
		{
			return constraintClause;
		}

		public override object getConstraintName()
		{
			return constraintName;
		}

		public virtual string getErrorCode()
		{
			return errorCode;
		}

		public virtual net.sf.saxon.om.StructuredQName getErrorCodeQName()
		{
			return errorCode == null ? null : new net.sf.saxon.om.StructuredQName("err", net.sf.saxon.lib.NamespaceConstant.ERR, errorCode);
		}

		public virtual object getInvalidNode()
		{
			return invalidNode;
		}

		public override int getLineNumber()
		{
			return locator == null ? -1 : locator.getLineNumber();
		}

		public override string getMessage()
		{
			return message;
		}

		public override net.sf.saxon.om.AbsolutePath getPath()
		{
			return path;
		}

		public virtual object getPublicId()
		{
			return null;
		}

		public override int getSchemaPart()
		{
			return schemaPart;
		}

		public override string getSystemId()
		{
			return locator == null ? null : locator.getSystemId();
		}

		public virtual bool hasBeenReported()
		{
			return reported;
		}

		public virtual net.sf.saxon.type.ValidationException makeException()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.makeException is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ValidationException makeException(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.makeException is not available in the engine stand-in");
		}

		public virtual void setConstraintReference(int arg0, string arg1, string arg2)
		{
			this.schemaPart = arg0;
			this.constraintName = arg1;
			this.constraintClause = arg2;
		}

		private object contextPath;

		public virtual void setContextPath(object arg0)
		{
			this.contextPath = arg0;
		}

		private string errorCode;

		public virtual void setErrorCode(string arg0)
		{
			this.errorCode = arg0;
		}

		public virtual void setHasBeenReported(bool arg0)
		{
			this.reported = arg0;
		}

		private net.sf.saxon.om.NodeInfo invalidNode;

		public virtual void setInvalidNode(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			this.invalidNode = nodeInfo0;
		}

		private net.sf.saxon.expr.parser.Location locator;

		public virtual void setLocator(net.sf.saxon.expr.parser.Location location0)
		{
			this.locator = location0;
		}

		private string message;

		public virtual void setMessage(string arg0)
		{
			this.message = arg0;
		}

		private net.sf.saxon.om.AbsolutePath path;

		public virtual void setPath(net.sf.saxon.om.AbsolutePath absolutePath0)
		{
			this.path = absolutePath0;
		}

		private net.sf.saxon.type.SchemaType schemaType;

		public virtual void setSchemaType(net.sf.saxon.type.SchemaType schemaType0)
		{
			this.schemaType = schemaType0;
		}

		private object sourceLocator;

		public virtual void setSourceLocator(object arg0)
		{
			this.sourceLocator = arg0;
		}

		public virtual global::java.util.List getOffendingNodes()
		{
			return offendingNodes;
		}
	}
}
