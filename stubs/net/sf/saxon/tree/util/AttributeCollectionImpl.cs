// Stand-in for the base engine's AttributeCollectionImpl: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class AttributeCollectionImpl : net.sf.saxon.om.AttributeCollection
	{
		private readonly java.util.ArrayList names = new java.util.ArrayList();

		private readonly java.util.ArrayList types = new java.util.ArrayList();

		private readonly java.util.ArrayList values = new java.util.ArrayList();

		private readonly java.util.ArrayList locations = new java.util.ArrayList();

		private readonly java.util.ArrayList props = new java.util.ArrayList();

		public AttributeCollectionImpl()
		{
		}

		public AttributeCollectionImpl(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		private net.sf.saxon.Configuration configuration;

		public static net.sf.saxon.om.AttributeCollection EMPTY_ATTRIBUTE_COLLECTION = new AttributeCollectionImpl((net.sf.saxon.Configuration)null);

		public virtual void addAttribute(net.sf.saxon.om.NodeName nodeName, net.sf.saxon.type.SimpleType type, string value, net.sf.saxon.expr.parser.Location location, int properties)
		{
			names.add(nodeName);
			types.add(type);
			values.add(value);
			locations.add(location);
			props.add(java.lang.Integer.valueOf(properties));
		}

		public virtual void clear()
		{
			names.clear();
			types.clear();
			values.clear();
			locations.clear();
			props.clear();
		}

		public static net.sf.saxon.tree.util.AttributeCollectionImpl copy(net.sf.saxon.tree.util.AttributeCollectionImpl attributeCollectionImpl0)
		{
			AttributeCollectionImpl copy = new AttributeCollectionImpl(attributeCollectionImpl0.configuration);
			for (int i = 0; i < attributeCollectionImpl0.getLength(); i++)
			{
				copy.addAttribute(attributeCollectionImpl0.getNodeName(i), attributeCollectionImpl0.getTypeAnnotation(i), attributeCollectionImpl0.getValue(i), attributeCollectionImpl0.getLocation(i), attributeCollectionImpl0.getProperties(i));
			}
			return copy;
		}

		public virtual int findByNodeName(net.sf.saxon.om.NodeName nodeName0)
		{
			return names.indexOf(nodeName0);
		}

		public virtual int getIndex(object arg0, object arg1)
		{
			return base.getIndex((string)arg0, (string)arg1);
		}

		public override int getLength()
		{
			return names.size();
		}

		public override net.sf.saxon.expr.parser.Location getLocation(int arg0)
		{
			return (net.sf.saxon.expr.parser.Location)locations.get(arg0);
		}

		public override net.sf.saxon.om.NodeName getNodeName(int arg0)
		{
			return (net.sf.saxon.om.NodeName)names.get(arg0);
		}

		public override int getProperties(int arg0)
		{
			return ((java.lang.Integer)props.get(arg0)).intValue();
		}

		public override net.sf.saxon.type.SimpleType getTypeAnnotation(int arg0)
		{
			return (net.sf.saxon.type.SimpleType)types.get(arg0);
		}

		public override string getValue(int arg0)
		{
			return (string)values.get(arg0);
		}

		// Replaces the attribute at the index: its name, type, value, location and properties.
		public virtual void setAttribute(int arg0, object arg1, object arg2, object arg3, net.sf.saxon.expr.parser.Location location4, int arg5)
		{
			names.set(arg0, arg1);
			types.set(arg0, arg2);
			values.set(arg0, arg3 == null ? null : arg3.ToString());
			locations.set(arg0, location4);
			props.set(arg0, java.lang.Integer.valueOf(arg5));
		}

		public virtual void swap(int arg0, int arg1)
		{
			foreach (java.util.ArrayList list in new java.util.ArrayList[] { names, types, values, locations, props })
			{
				object o = list.get(arg0);
				list.set(arg0, list.get(arg1));
				list.set(arg1, o);
			}
		}
	}
}
