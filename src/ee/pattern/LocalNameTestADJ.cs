/*
 * Narrows a local-name node test against a known name or node kind, returning the test itself when
 * it can still match and null when it cannot.
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.pattern;
	using global::System;
	public class LocalNameTestADJ:global::com.weldelia.ee.pattern.NodeTestADJ
	{
		internal global::net.sf.saxon.om.NamePool namePool;
		internal int nodeKind;
		internal string localName;

		public LocalNameTestADJ(global::net.sf.saxon.pattern.NodeTest n) : base(n)
		{
			var nodeTest1 = (LocalNameTest)n;
			this.nodeKind = nodeTest1.getNodeKind();
			this.localName = nodeTest1.getLocalName();
			this.namePool = nodeTest1.getNamePool();
		}

		public override object optimizeForName(int fingerprint)
		{
			// The fingerprint is resolved back to its local name, so the comparison ignores
			// namespace.
			var name = this.namePool.getLocalName(fingerprint);
			return String.Equals(name, this.localName) ? this.nodeTest : null;
		}

		public override object optimizeForType(int type)
		{
			return type == this.nodeKind ? this.nodeTest : null;
		}
	}
}
