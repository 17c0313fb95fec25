// Stand-in for the base engine's JPConverter: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class JPConverter : java.lang.Object
	{
		public static net.sf.saxon.expr.JPConverter allocate(global::java.lang.Class class0, net.sf.saxon.Configuration configuration1)
		{
			throw new net.sf.saxon.trans.XPathException("JPConverter.allocate is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.JPConverter allocate(global::java.lang.Class class0, global::java.lang.reflect.Type type1, net.sf.saxon.Configuration configuration2)
		{
			throw new net.sf.saxon.trans.XPathException("JPConverter.allocate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence convert(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("JPConverter.convert is not available in the engine stand-in");
		}

		public virtual int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("JPConverter.getCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getItemType()
		{
			throw new net.sf.saxon.trans.XPathException("JPConverter.getItemType is not available in the engine stand-in");
		}

		public class ExternalObjectWrapper : JPConverter
		{
			public ExternalObjectWrapper()
			{
			}

			public ExternalObjectWrapper(net.sf.saxon.type.JavaExternalObjectType javaExternalObjectType0)
			{
			}
		}

		public class VoidConverter : java.lang.Object
		{
		}
	}
}
