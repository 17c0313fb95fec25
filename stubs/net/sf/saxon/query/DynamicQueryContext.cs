// Stand-in for the base engine's DynamicQueryContext: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class DynamicQueryContext : java.lang.Object
	{
		public DynamicQueryContext()
		{
		}

		public DynamicQueryContext(object arg0)
		{
			this.configuration = arg0;
		}

		private object configuration;

		/// <summary>
		/// Copies nothing into the controller here, unlike Saxon.
		/// </summary>
		public virtual void initializeController(net.sf.saxon.Controller controller0)
		{
		}

		private net.sf.saxon.om.Item contextItem;

		public virtual void setContextItem(net.sf.saxon.om.Item item0)
		{
			this.contextItem = item0;
		}

		public virtual void setParameter(object arg0, net.sf.saxon.om.AtomicSequence atomicSequence1)
		{
			parameters.put(arg0, atomicSequence1);
		}

		private readonly global::java.util.HashMap parameters = new global::java.util.HashMap();
	}
}
