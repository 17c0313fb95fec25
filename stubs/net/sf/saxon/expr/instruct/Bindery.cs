// Stand-in for the base engine's Bindery: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Bindery : java.lang.Object
	{
		private readonly global::java.util.HashMap globals = new global::java.util.HashMap();

		public virtual void setGlobalVariable(net.sf.saxon.expr.instruct.GlobalVariable globalVariable0, net.sf.saxon.om.GroundedValue groundedValue1)
		{
			globals.put(globalVariable0, groundedValue1);
		}
	}
}
