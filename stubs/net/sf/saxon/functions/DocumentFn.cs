// Stand-in for the base engine's DocumentFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class DocumentFn : net.sf.saxon.expr.Expression
	{
		public static net.sf.saxon.om.NodeInfo makeDoc(object arg0, string arg1, net.sf.saxon.expr.PackageData packageData2, net.sf.saxon.lib.ParseOptions parseOptions3, net.sf.saxon.expr.XPathContext xPathContext4, net.sf.saxon.expr.parser.Location location5, bool arg6)
		{
			throw new net.sf.saxon.trans.XPathException("DocumentFn.makeDoc is not available in the engine stand-in");
		}

		/// <summary>
		/// Does nothing in this stub, where Saxon parses the document and sends it to the given
		/// receiver.
		/// </summary>
		public static void sendDoc(string arg0, object arg1, net.sf.saxon.expr.XPathContext xPathContext2, object arg3, object arg4, net.sf.saxon.lib.ParseOptions parseOptions5)
		{
		}

		public virtual void sendDocuments(net.sf.saxon.expr.XPathContext xPathContext0, object arg1)
		{
		}
	}
}
