// Stand-in for the base engine's CommentImpl: a comment of the linked tree.
namespace net.sf.saxon.tree.linked
{
	public class CommentImpl : NodeImpl
	{
		private string content;

		public CommentImpl(string content)
		{
			this.content = content;
		}

		public override int getNodeKind()
		{
			return net.sf.saxon.type.Type.COMMENT;
		}

		public override string getStringValue()
		{
			return content;
		}

		public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			@out.comment(getStringValueCS(), locationId, 0);
		}

		public override void replaceStringValue(global::java.lang.CharSequence charSequence0)
		{
			content = charSequence0.toString();
		}
	}
}
