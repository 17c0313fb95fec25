// Stand-in for the base engine's Platform: the members that the files call or override.
namespace net.sf.saxon
{
	public class Platform : java.lang.Object
	{
		public virtual net.sf.saxon.regex.RegularExpression compileRegularExpression(global::java.lang.CharSequence charSequence0, string arg1, string arg2, global::java.util.List list3)
		{
			throw new net.sf.saxon.trans.XPathException("Platform.compileRegularExpression is not available in the engine stand-in");
		}

		public virtual string getInstallationDirectory(object arg0, net.sf.saxon.Configuration configuration1)
		{
			return global::System.AppContext.BaseDirectory;
		}

		public virtual string getPlatformVersion()
		{
			throw new net.sf.saxon.trans.XPathException("Platform.getPlatformVersion is not available in the engine stand-in");
		}

		public virtual bool hasICUNumberer()
		{
			return false;
		}

		public virtual void initialize(net.sf.saxon.Configuration config)
		{
		}

		public virtual bool isJava()
		{
			return false;
		}

		// The loader of generated classes is the layer's GeneratedClassLoader, made by name as the
		// engine does, over the loader of the class that asks for it.
		public virtual global::java.lang.ClassLoader makeClassLoader(net.sf.saxon.Configuration configuration0, global::System.Type type1)
		{
			global::System.Type loader = typeof(Platform).Assembly.GetType("com.weldelia.ee.bytecode.util.GeneratedClassLoader");
			return (global::java.lang.ClassLoader)global::System.Activator.CreateInstance(loader, global::java.lang.Class.of(type1).getClassLoader());
		}

		public virtual net.sf.saxon.lib.StringCollator makeCollation(net.sf.saxon.Configuration configuration0, global::java.util.Properties properties1, string arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Platform.makeCollation is not available in the engine stand-in");
		}
	}
}
