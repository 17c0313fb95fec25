// Stand-in for the base engine's LinkedTreeBuilder: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public class LinkedTreeBuilder : net.sf.saxon.@event.Builder
	{
		public LinkedTreeBuilder()
		{
		}

		public LinkedTreeBuilder(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			base.setPipelineConfiguration(pipelineConfiguration0);
		}

		public virtual net.sf.saxon.tree.linked.DocumentImpl getCurrentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("LinkedTreeBuilder.getCurrentRoot is not available in the engine stand-in");
		}

		private bool lineNumbering;

		public virtual void setLineNumbering(bool arg0)
		{
			this.lineNumbering = arg0;
		}

		private object nodeFactory;

		public virtual void setNodeFactory(object arg0)
		{
			this.nodeFactory = arg0;
		}

	}
}
