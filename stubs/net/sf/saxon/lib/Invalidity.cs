// Stand-in for the base engine's Invalidity: the members that the files call or override.
namespace net.sf.saxon.lib
{
	/// <summary>
	/// Every getter throws here; in Saxon this is an interface, so the values come from its
	/// implementation.
	/// </summary>
	public class Invalidity : java.lang.Object
	{
		public virtual int getColumnNumber()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getColumnNumber is not available in the engine stand-in");
		}

		public virtual object getConstraintName()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getConstraintName is not available in the engine stand-in");
		}

		public virtual string getConstraintReference()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getConstraintReference is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.AbsolutePath getContextPath()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getContextPath is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getLineNumber is not available in the engine stand-in");
		}

		public virtual string getMessage()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getMessage is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.AbsolutePath getPath()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getPath is not available in the engine stand-in");
		}

		public virtual int getSchemaPart()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getSchemaPart is not available in the engine stand-in");
		}

		public virtual string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("Invalidity.getSystemId is not available in the engine stand-in");
		}
	}
}
