// Stand-in for the base engine's TextImpl: a text node of the linked tree.
namespace net.sf.saxon.tree.linked
{
	public class TextImpl : net.sf.saxon.tree.linked.NodeImpl
	{
		public TextImpl()
		{
		}

		private string content;

		public TextImpl(string arg0)
		{
			this.content = arg0;
		}

		public override int getNodeKind()
		{
			return net.sf.saxon.type.Type.TEXT;
		}

		public override string getStringValue()
		{
			return content;
		}

		public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			@out.characters(getStringValueCS(), locationId, 0);
		}

		public override void replaceStringValue(global::java.lang.CharSequence charSequence0)
		{
			content = charSequence0.toString();
		}
	}
}
