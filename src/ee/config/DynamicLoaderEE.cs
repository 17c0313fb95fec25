/*
 * Extends the inherited table of known classes with one more entry, which maps the
 * EnterpriseConfiguration class name to its class object.
 */
using System.Runtime.CompilerServices;
using ikvm.@internal;
using ikvm.runtime;
using IKVM.Attributes;
using com.weldelia.config;
using org.objectweb.asm;
using com.weldelia.config.pe;
namespace com.weldelia.ee.config
{
	public class DynamicLoaderEE : DynamicLoaderPE
	{
		// Methods
		[LineNumberTable(9), MethodImpl(MethodImplOptions.NoInlining)]
		public DynamicLoaderEE() {
		}
		
		[LineNumberTable(new byte[] { 159, 161, 102, 118 }), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void registerKnownClasses() {
			// Base entries go in first, so a later put with the same key would replace the
			// inherited one.
			base.registerKnownClasses();
			knownClasses.put("com.weldelia.config.EnterpriseConfiguration", ClassLiteral<EnterpriseConfiguration>.Value);
		}
	}
}
