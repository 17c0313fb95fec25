// Stand-in for the base engine's AttributeGetter: an expression that reads one attribute of the
// context node.
namespace net.sf.saxon.expr
{
	public class AttributeGetter : net.sf.saxon.expr.Expression
	{
		private readonly net.sf.saxon.om.FingerprintedQName attributeName;

		private readonly int requiredChecks;

		public AttributeGetter(net.sf.saxon.om.FingerprintedQName attributeName, int requiredChecks)
		{
			this.attributeName = attributeName;
			this.requiredChecks = requiredChecks;
		}

		public virtual net.sf.saxon.om.FingerprintedQName getAttributeName()
		{
			return attributeName;
		}

		public virtual int getRequiredChecks()
		{
			return requiredChecks;
		}
	}
}
