// Stand-in for the base engine's DocumentOrderIterator: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class DocumentOrderIterator : java.lang.Object
	{
		public DocumentOrderIterator()
		{
		}

		public DocumentOrderIterator(object arg0, net.sf.saxon.expr.sort.ItemOrderComparer itemOrderComparer1)
		{
		}

		public virtual void forEachOrFail(net.sf.saxon.om.ItemConsumer itemConsumer0)
		{
		}
	}
}
