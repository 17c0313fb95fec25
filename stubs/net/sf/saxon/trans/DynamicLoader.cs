// Stand-in for the base engine's DynamicLoader: loads classes by name, first from its table of
// known classes.
namespace net.sf.saxon.trans
{
	public class DynamicLoader : java.lang.Object
	{
		protected internal java.util.HashMap knownClasses = new java.util.HashMap();

		public DynamicLoader()
		{
			registerKnownClasses();
		}

		protected internal virtual void registerKnownClasses()
		{
		}

		public virtual java.lang.Class getClass(string className, net.sf.saxon.lib.Logger traceOut, java.lang.ClassLoader classLoader)
		{
			java.lang.Class known = (java.lang.Class)knownClasses.get(className);
			return known ?? java.lang.Class.forName(className);
		}
	}
}
