// Stand-in for the base engine's ValidationException: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class ValidationException : net.sf.saxon.trans.XPathException
	{
		private object errorCodeQName;

		private string constraintName;

		public ValidationException()
		{
		}

		public ValidationException(object arg0) : base(arg0 as string ?? (arg0 as global::System.Exception)?.Message ?? (arg0 as net.sf.saxon.type.ValidationFailure)?.getMessage(), arg0 as global::System.Exception)
		{
			this.failure = arg0 as net.sf.saxon.type.ValidationFailure;
		}

		// the failure this exception reports, when it was made from one
		private net.sf.saxon.type.ValidationFailure failure;

		public ValidationException(string arg0, net.sf.saxon.om.NodeInfo nodeInfo1) : base(arg0)
		{
			this.node = nodeInfo1;
		}

		private net.sf.saxon.om.NodeInfo node;

		public virtual int getConstraintClauseNumber()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationException.getConstraintClauseNumber is not available in the engine stand-in");
		}

		public virtual string getConstraintName()
		{
			return constraintName;
		}

		public virtual int getConstraintSchemaPart()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationException.getConstraintSchemaPart is not available in the engine stand-in");
		}

		public virtual object getErrorCodeQName()
		{
			return base.getErrorCodeQName();
		}

		public virtual net.sf.saxon.type.ValidationFailure getValidationFailure()
		{
			if (failure == null)
			{
				failure = new net.sf.saxon.type.ValidationFailure(getMessage());
				failure.setErrorCode(getErrorCodeLocalPart());
				failure.setConstraintReference(-1, constraintName, null);
			}
			return failure;
		}

		public virtual void setConstraintReference(int arg0, string arg1, global::System.IComparable arg2)
		{
			// Keeps only the name here; Saxon keeps the schema part and clause as well and returns
			// them.
			this.constraintName = arg1;
		}

		private object contextPath;

		public virtual void setContextPath(object arg0)
		{
			this.contextPath = arg0;
		}

		private net.sf.saxon.om.Sequence errorObject;

		public virtual void setErrorObject(net.sf.saxon.om.Sequence sequence0)
		{
			this.errorObject = sequence0;
		}

		private object path;

		public virtual void setPath(object arg0)
		{
			this.path = arg0;
		}

		private net.sf.saxon.type.SchemaType schemaType;

		public virtual void setSchemaType(net.sf.saxon.type.SchemaType schemaType0)
		{
			this.schemaType = schemaType0;
		}

		private global::javax.xml.transform.SourceLocator sourceLocator;

		public virtual void setSourceLocator(global::javax.xml.transform.SourceLocator sourceLocator0)
		{
			this.sourceLocator = sourceLocator0;
		}
	}
}
