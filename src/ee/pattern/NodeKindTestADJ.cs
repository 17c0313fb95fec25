/*
 * Narrows a node-kind test once the node type is known. Name narrowing falls back to the base
 * method.
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.pattern;
	using global::System;
	public class NodeKindTestADJ:global::com.weldelia.ee.pattern.NodeTestADJ
	{
		internal int nodeKind;

		public NodeKindTestADJ(global::net.sf.saxon.pattern.NodeTest n) : base(n)
		{
			var nodeTest0 = (NodeKindTest)n;
			this.nodeKind = nodeTest0.getNodeKind();
		}

		public override object optimizeForType(int type)
		{
			return this.nodeKind != type ? null : this.nodeTest;
		}
	}
}
