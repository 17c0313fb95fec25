// Stand-in for the base engine's RuleManager: the members that the files call or override.
namespace net.sf.saxon.trans
{
	/// <summary>
	/// Saxon returns the named mode, creating it when asked to; this stub always throws.
	/// </summary>
	public class RuleManager : java.lang.Object
	{
		public virtual net.sf.saxon.trans.Mode obtainMode(net.sf.saxon.om.StructuredQName structuredQName0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("RuleManager.obtainMode is not available in the engine stand-in");
		}

		public virtual java.lang.Iterable getAllNamedModes()
		{
			throw new net.sf.saxon.trans.XPathException("RuleManager.getAllNamedModes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.Mode getUnnamedMode()
		{
			throw new net.sf.saxon.trans.XPathException("RuleManager.getUnnamedMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.Mode getDefaultMode()
		{
			throw new net.sf.saxon.trans.XPathException("RuleManager.getDefaultMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.Mode getMode(net.sf.saxon.om.StructuredQName structuredQName0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("RuleManager.getMode is not available in the engine stand-in");
		}
	}
}
