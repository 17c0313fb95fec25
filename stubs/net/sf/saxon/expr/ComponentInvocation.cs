// Stand-in for the base engine's ComponentInvocation: an expression that calls a component
// (function, template, variable) which a package may rebind through a binding slot.
namespace net.sf.saxon.expr
{
	public interface ComponentInvocation
	{
		net.sf.saxon.trans.SymbolicName getSymbolicName();

		net.sf.saxon.expr.Component getFixedTarget();

		void setBindingSlot(int slot);

		int getBindingSlot();
	}
}
