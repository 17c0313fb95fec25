// Stand-in for the base engine's TypeCheckingFilter: a receiver that checks the items passing
// through it against a required type; here it keeps the required type and passes events on.
namespace net.sf.saxon.@event
{
	public class TypeCheckingFilter : net.sf.saxon.@event.ProxyReceiver
	{
		private net.sf.saxon.type.ItemType itemType;

		private int cardinality;

		private net.sf.saxon.expr.parser.RoleDiagnostic role;

		private net.sf.saxon.expr.parser.Location locator;

		public TypeCheckingFilter(net.sf.saxon.@event.Receiver next) : base(next)
		{
		}

		public virtual void setRequiredType(net.sf.saxon.type.ItemType type, int cardinality, net.sf.saxon.expr.parser.RoleDiagnostic role, net.sf.saxon.expr.parser.Location locator)
		{
			itemType = type;
			this.cardinality = cardinality;
			this.role = role;
			this.locator = locator;
		}
	}
}
