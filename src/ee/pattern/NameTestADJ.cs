/*
 * Narrows an exact-name node test once the candidate node's name is known.
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.pattern;
	using global::System;
	public class NameTestADJ:global::com.weldelia.ee.pattern.NodeTestADJ
	{
		internal int fingerprint;

		public NameTestADJ(global::net.sf.saxon.pattern.NodeTest n) : base(n)
		{
			var nodeTest0 = (NameTest)n;
			this.fingerprint = nodeTest0.getFingerprint();
		}

		public override object optimizeForName(int fingerprint)
		{
			// On a matching fingerprint the name check is already satisfied, so any node passes.
			return this.fingerprint != fingerprint ? null : AnyNodeTest.getInstance();
		}
	}
}
