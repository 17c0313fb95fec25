// Stand-in for the base engine's XPathException: an error with an optional error code.
namespace net.sf.saxon.trans
{
	public class XPathException : javax.xml.transform.TransformerException
	{
		private string errorCode;

		public XPathException(string message) : base(message)
		{
		}

		public XPathException(string message, string errorCode) : base(message)
		{
			this.errorCode = errorCode;
		}

		public XPathException(string message, javax.xml.transform.SourceLocator locator) : base(message, locator)
		{
		}

		public XPathException(string message, System.Exception cause) : base(message, cause)
		{
		}

		protected XPathException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public XPathException(System.Exception cause) : base(cause)
		{
		}

		public virtual string getErrorCodeLocalPart()
		{
			return errorCode;
		}

		public XPathException()
		{
		}

		public XPathException(string arg0, object arg1, object arg2) : this(arg0, arg1 as string)
		{
			base.setLocator(arg2 as javax.xml.transform.SourceLocator);
		}

		// A code given as a string is in the standard error namespace.
		public virtual net.sf.saxon.om.StructuredQName getErrorCodeQName()
		{
			return errorCodeQName ?? (errorCode == null ? null : new net.sf.saxon.om.StructuredQName("err", net.sf.saxon.lib.NamespaceConstant.ERR, errorCode));
		}

		public virtual net.sf.saxon.om.Sequence getErrorObject()
		{
			return errorObject;
		}

		public override global::javax.xml.transform.SourceLocator getLocator()
		{
			return base.getLocator() ?? location;
		}

		public virtual net.sf.saxon.expr.XPathContext getXPathContext()
		{
			return xPathContext;
		}

		private bool reported;

		public virtual bool hasBeenReported()
		{
			return reported;
		}

		public virtual bool isGlobalError()
		{
			return globalError;
		}

		/// <summary>
		/// Saxon returns or wraps the given exception; this stub always throws.
		/// </summary>
		public static net.sf.saxon.trans.XPathException makeXPathException(global::java.lang.Exception exception0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathException.makeXPathException is not available in the engine stand-in");
		}

		public virtual void maybeSetContext(net.sf.saxon.expr.XPathContext xPathContext0)
		{
		}

		/// <summary>
		/// Saxon sets the code only when none is set yet; this stub ignores the argument, so the
		/// code is unchanged.
		/// </summary>
		public virtual void maybeSetErrorCode(string arg0)
		{
		}

		public virtual void maybeSetFailingExpression(net.sf.saxon.expr.UnaryExpression unaryExpression0)
		{
		}

		public virtual void maybeSetLocation(object arg0)
		{
		}

		public virtual void setErrorCode(string arg0)
		{
			this.errorCode = arg0;
			this.errorCodeQName = null;
		}

		private net.sf.saxon.om.StructuredQName errorCodeQName;

		public virtual void setErrorCodeQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.errorCodeQName = structuredQName0;
			this.errorCode = structuredQName0 == null ? null : structuredQName0.getLocalPart();
		}

		private net.sf.saxon.value.ObjectValue errorObject;

		public virtual void setErrorObject(net.sf.saxon.value.ObjectValue objectValue0)
		{
			this.errorObject = objectValue0;
		}

		public virtual void setHasBeenReported(bool arg0)
		{
			this.reported = arg0;
		}

		private bool globalError;

		public virtual void setIsGlobalError(bool arg0)
		{
			this.globalError = arg0;
		}

		private bool isStaticError;

		public virtual void setIsStaticError(bool arg0)
		{
			this.isStaticError = arg0;
		}

		private bool typeError;

		public virtual bool isTypeError()
		{
			return typeError;
		}

		public virtual void setIsTypeError(bool arg0)
		{
			this.typeError = arg0;
		}

		private net.sf.saxon.expr.parser.Location location;

		public virtual void setLocation(net.sf.saxon.expr.parser.Location location0)
		{
			this.location = location0;
		}

		public virtual void setLocator(object arg0)
		{
			base.setLocator(arg0 as javax.xml.transform.SourceLocator);
		}

		private net.sf.saxon.expr.XPathContext xPathContext;

		public virtual void setXPathContext(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			this.xPathContext = xPathContext0;
		}
	}
}
