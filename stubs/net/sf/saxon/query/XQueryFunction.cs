// Stand-in for the base engine's XQueryFunction: the members that the files call or override.
namespace net.sf.saxon.query
{
	/// <summary>
	/// Every getter throws in this stub, where Saxon returns the declared function's properties.
	/// </summary>
	public class XQueryFunction : java.lang.Object
	{
		public virtual net.sf.saxon.value.SequenceType[] getArgumentTypes()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.getArgumentTypes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getFunctionName()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.getFunctionName is not available in the engine stand-in");
		}

		public virtual object getIdentificationKey()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.getIdentificationKey is not available in the engine stand-in");
		}

		public virtual int getNumberOfArguments()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.getNumberOfArguments is not available in the engine stand-in");
		}

		public virtual object getResultType()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.getResultType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.UserFunction getUserFunction()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.getUserFunction is not available in the engine stand-in");
		}

		public virtual bool isPrivate()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryFunction.isPrivate is not available in the engine stand-in");
		}
	}
}
