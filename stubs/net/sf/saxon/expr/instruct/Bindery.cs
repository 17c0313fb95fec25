// Stand-in for the base engine's Bindery: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Bindery : java.lang.Object
	{
		public virtual void setGlobalVariable(net.sf.saxon.expr.instruct.GlobalVariable globalVariable0, net.sf.saxon.om.GroundedValue groundedValue1)
		{
		}
	}
}
