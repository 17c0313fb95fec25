// Stand-in for the base engine's NameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class NameTest : net.sf.saxon.pattern.NodeTest
	{
		public NameTest()
		{
		}

		private int nodeKind;

		private net.sf.saxon.om.NodeName nodeName;

		// The name is given as a node name or as a fingerprint in the name pool.
		public NameTest(int arg0, object arg1, net.sf.saxon.om.NamePool namePool2)
		{
			this.nodeKind = arg0;
			this.nodeName = arg1 as net.sf.saxon.om.NodeName;
			if (nodeName == null && arg1 != null)
			{
				int fingerprint = global::System.Convert.ToInt32(arg1);
				this.nodeName = new net.sf.saxon.om.FingerprintedQName("", namePool2.getURI(fingerprint), namePool2.getLocalName(fingerprint), fingerprint);
			}
		}

		public NameTest(int arg0, string arg1, string arg2, object arg3)
		{
			this.nodeKind = arg0;
			this.nodeName = new net.sf.saxon.om.FingerprintedQName("", arg1, arg2);
		}

		/// <summary>
		/// Always throws here. Saxon returns the fingerprint of the name tested for.
		/// </summary>
		public virtual int getFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getFingerprint is not available in the engine stand-in");
		}

		public virtual string getLocalPart()
		{
			return nodeName.getLocalPart();
		}

		public virtual string getMatchingNodeName()
		{
			throw new net.sf.saxon.trans.XPathException("NameTest.getMatchingNodeName is not available in the engine stand-in");
		}

		public virtual string getNamespaceURI()
		{
			return nodeName.getURI();
		}

		public virtual int getNodeKind()
		{
			return nodeKind;
		}

		public virtual net.sf.saxon.om.NodeName getNodeName()
		{
			return nodeName;
		}

		public override bool matches(int nodeKind, net.sf.saxon.om.NodeName name, net.sf.saxon.type.SchemaType annotation)
		{
			return nodeKind == this.nodeKind && name != null && name.getLocalPart() == nodeName.getLocalPart() && name.getURI() == nodeName.getURI();
		}

		public override bool matchesNode(net.sf.saxon.om.NodeInfo node)
		{
			return node.getNodeKind() == nodeKind && node.getLocalPart() == nodeName.getLocalPart() && node.getURI() == nodeName.getURI();
		}

		public override net.sf.saxon.type.UType getUType()
		{
			return NodeKindTest.uTypeOf(nodeKind);
		}
	}
}
