/*
 * A class loader that defines generated classes from bytecode and serves them by name from its own
 * map before it delegates to the base lookup.
 */
using ikvm.@internal;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm.commons;
using IKVM.Runtime;

namespace com.weldelia.ee.bytecode.util
{
    public class GeneratedClassLoader : java.lang.ClassLoader
    {
		internal java.util.Map classMap;

		public GeneratedClassLoader(java.lang.ClassLoader parentClassLoader) : base(parentClassLoader)
		{
			this.classMap = new java.util.concurrent.ConcurrentHashMap();
		}

		/// <summary>
		/// Each name is defined only once; a later call with the same name ignores its bytes.
		/// </summary>
		public virtual void registerClass(string name, byte[] classFile)
		{
			if (!this.classMap.containsKey(name))
			{
				java.lang.Class class_ = defineClass(name, classFile, 0, classFile.Length);
				this.classMap.put(name, class_);
			}
		}

		protected override java.lang.Class findClass(string name)
		{
			if (this.classMap.containsKey(name))
			{
				return (java.lang.Class)this.classMap.get(name);
			}
			return base.findClass(name);
		}
    }
}
