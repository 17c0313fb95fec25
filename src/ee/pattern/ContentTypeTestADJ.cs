/*
 * Node test adjunct whose name optimisation ignores the fingerprint and returns the test
 * unchanged, never null.
 */
#region Using directives

using net.sf.saxon.pattern;
using net.sf.saxon.type;

#endregion

namespace com.weldelia.ee.pattern
{
	public class ContentTypeTestADJ : NodeTestADJ
	{
		#region Constructors

		public ContentTypeTestADJ(net.sf.saxon.pattern.NodeTest n) : base(n)
		{
		}

		#endregion

		#region Methods

		public override object optimizeForName(int fingerprint)
		{
			return nodeTest;
		}

		#endregion
	}
}
