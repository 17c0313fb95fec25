// Stand-in for the base engine's SerializationProperties: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public class SerializationProperties : java.lang.Object
	{
		private global::java.util.Properties properties;

		public SerializationProperties()
		{
		}

		public SerializationProperties(global::java.util.Properties properties0)
		{
			this.properties = properties0;
		}

		public virtual global::java.util.Properties getProperties()
		{
			return properties;
		}

		public virtual void setProperty(string arg0, string arg1)
		{
			if (properties == null)
			{
				properties = new global::java.util.Properties();
			}
			properties.setProperty(arg0, arg1);
		}
	}
}
