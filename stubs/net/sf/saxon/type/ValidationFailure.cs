// Stand-in for the base engine's ValidationFailure: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class ValidationFailure : net.sf.saxon.lib.Invalidity
	{
		public ValidationFailure()
		{
		}

		public ValidationFailure(string arg0)
		{
		}

		public virtual void addOffendingNode(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
		}

		public virtual int getColumnNumber()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getColumnNumber is not available in the engine stand-in");
		}

		public virtual object getConstraintClauseNumber()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getConstraintClauseNumber is not available in the engine stand-in");
		}

		public virtual object getConstraintName()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getConstraintName is not available in the engine stand-in");
		}

		public virtual string getErrorCode()
		{
			return errorCode;
		}

		public virtual net.sf.saxon.om.StructuredQName getErrorCodeQName()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getErrorCodeQName is not available in the engine stand-in");
		}

		public virtual object getInvalidNode()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getInvalidNode is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getLineNumber is not available in the engine stand-in");
		}

		public virtual string getMessage()
		{
			return message;
		}

		public virtual net.sf.saxon.om.AbsolutePath getPath()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getPath is not available in the engine stand-in");
		}

		public virtual object getPublicId()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getPublicId is not available in the engine stand-in");
		}

		public virtual int getSchemaPart()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getSchemaPart is not available in the engine stand-in");
		}

		public virtual object getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getSystemId is not available in the engine stand-in");
		}

		public virtual bool hasBeenReported()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.hasBeenReported is not available in the engine stand-in");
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
			throw new net.sf.saxon.trans.XPathException("ValidationFailure.getOffendingNodes is not available in the engine stand-in");
		}
	}
}
