// Stand-in for the base engine's TreatFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class TreatFn : net.sf.saxon.functions.SystemFunction
	{
		public virtual int getRequiredCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("TreatFn.getRequiredCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RoleDiagnostic makeRoleDiagnostic()
		{
			throw new net.sf.saxon.trans.XPathException("TreatFn.makeRoleDiagnostic is not available in the engine stand-in");
		}
	}
}
