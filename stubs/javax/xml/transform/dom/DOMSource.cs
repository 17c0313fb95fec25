// Stand-in for the Java class library's javax.xml.transform.dom.DOMSource: a DOM node to read from.
namespace javax.xml.transform.dom
{
	public class DOMSource : java.lang.Object, Source
	{
		private org.w3c.dom.Node node;
		private string systemId;

		public DOMSource()
		{
		}

		public DOMSource(org.w3c.dom.Node node)
		{
			this.node = node;
		}

		public DOMSource(org.w3c.dom.Node node, string systemId)
		{
			this.node = node;
			this.systemId = systemId;
		}

		public virtual org.w3c.dom.Node getNode()
		{
			return node;
		}

		public virtual void setNode(org.w3c.dom.Node node)
		{
			this.node = node;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}
	}
}
