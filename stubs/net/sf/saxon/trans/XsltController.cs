// Stand-in for the base engine's XsltController: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class XsltController : net.sf.saxon.Controller
	{
		/// <summary>
		/// Saxon runs the transformation here; this empty body writes nothing.
		/// </summary>
		public virtual void applyTemplates(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.@event.TreeReceiver treeReceiver1)
		{
		}

		public virtual void initializeController(net.sf.saxon.expr.instruct.GlobalParameterSet globalParameterSet0)
		{
		}

		private bool applyFunctionConversionRulesToExternalVariables;

		public virtual void setApplyFunctionConversionRulesToExternalVariables(bool arg0)
		{
			this.applyFunctionConversionRulesToExternalVariables = arg0;
		}

		private net.sf.saxon.om.NodeInfo globalContextItem;

		public virtual void setGlobalContextItem(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			this.globalContextItem = nodeInfo0;
		}

		public virtual net.sf.saxon.trans.IAccumulatorManager getAccumulatorManager()
		{
			throw new net.sf.saxon.trans.XPathException("XsltController.getAccumulatorManager is not available in the engine stand-in");
		}
	}
}
