// Stand-in for the base engine's GlobalVariableManager: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class GlobalVariableManager : java.lang.Object
	{
		private readonly global::java.util.ArrayList globalVariables = new global::java.util.ArrayList();

		public virtual void addGlobalVariable(net.sf.saxon.expr.instruct.GlobalVariable globalVariable0)
		{
			globalVariables.add(globalVariable0);
		}

		public virtual net.sf.saxon.expr.instruct.GlobalVariable getEquivalentVariable(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariableManager.getEquivalentVariable is not available in the engine stand-in");
		}
	}
}
