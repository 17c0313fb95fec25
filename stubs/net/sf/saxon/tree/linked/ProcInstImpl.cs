// Stand-in for the base engine's ProcInstImpl: a processing instruction of the linked tree.
namespace net.sf.saxon.tree.linked
{
	public class ProcInstImpl : NodeImpl
	{
		private net.sf.saxon.om.NodeName name;

		private string content;

		public ProcInstImpl(string target, string content)
		{
			this.name = new net.sf.saxon.om.FingerprintedQName("", "", target);
			this.content = content;
		}

		internal override net.sf.saxon.om.NodeName getName()
		{
			return name;
		}

		public override int getNodeKind()
		{
			return net.sf.saxon.type.Type.PROCESSING_INSTRUCTION;
		}

		public override string getStringValue()
		{
			return content;
		}

		public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			@out.processingInstruction(getLocalPart(), getStringValueCS(), locationId, 0);
		}

		public override void rename(net.sf.saxon.om.NodeName nodeName0)
		{
			name = nodeName0;
		}

		public override void replaceStringValue(global::java.lang.CharSequence charSequence0)
		{
			content = charSequence0.toString();
		}
	}
}
