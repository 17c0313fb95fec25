// Stand-in for the base engine's TextImpl: the members that the files call or override.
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

		public virtual net.sf.saxon.style.StyleElement getParent()
		{
			throw new net.sf.saxon.trans.XPathException("TextImpl.getParent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.StringValue getStringValue()
		{
			return new net.sf.saxon.value.StringValue(content);
		}
	}
}
