// Stand-in for the base engine's JavaExternalObjectType: the type of external objects of one
// host-language class.
namespace net.sf.saxon.type
{
	public class JavaExternalObjectType : net.sf.saxon.type.AnyExternalObjectType
	{
		private readonly global::java.lang.Class javaClass;

		public JavaExternalObjectType()
		{
		}

		public JavaExternalObjectType(net.sf.saxon.Configuration config, global::java.lang.Class javaClass)
		{
			this.javaClass = javaClass;
			this.config = config;
		}

		private net.sf.saxon.Configuration config;

		public JavaExternalObjectType(global::java.lang.Class javaClass)
		{
			this.javaClass = javaClass;
		}

		// The QName of the type of a class: its name, with '$' as '-', in the Java type namespace.
		public static net.sf.saxon.om.StructuredQName classNameToQName(string className)
		{
			return new net.sf.saxon.om.StructuredQName("jt", net.sf.saxon.lib.NamespaceConstant.JAVA_TYPE, className.Replace('$', '-'));
		}

		public virtual global::java.lang.Class getJavaClass()
		{
			return javaClass;
		}

		public override bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			return item is net.sf.saxon.value.ExternalObject && javaClass.isInstance(((net.sf.saxon.value.ExternalObject)item).getObject());
		}

		public override bool matchesItem(net.sf.saxon.om.Item item, bool allowURIPromotion, net.sf.saxon.Configuration config)
		{
			return matches(item, null);
		}

		public virtual string toExportString()
		{
			return "Q{" + net.sf.saxon.lib.NamespaceConstant.JAVA_TYPE + "}" + javaClass.getName().Replace('$', '-');
		}

		public override string toString()
		{
			return javaClass.getName();
		}
	}
}
