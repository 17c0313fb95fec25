// Stand-in for the base engine's BindingReference: a reference to a variable, fixed up to its
// binding once the declaration is known.
namespace net.sf.saxon.expr
{
	public interface BindingReference
	{
		void setStaticType(net.sf.saxon.value.SequenceType type, net.sf.saxon.om.GroundedValue constantValue, int properties);

		void fixup(net.sf.saxon.expr.Binding binding);
	}
}
