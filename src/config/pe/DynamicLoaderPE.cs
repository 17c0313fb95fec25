using ikvm.@internal;

namespace com.weldelia.config.pe
{
	public class DynamicLoaderPE : net.sf.saxon.trans.DynamicLoader
	{
		public DynamicLoaderPE()
		{
		}

		protected internal override void registerKnownClasses()
		{
			base.registerKnownClasses();
			// Lets ProfessionalConfiguration be found by name through the known-class table.
			knownClasses.put("com.weldelia.config.ProfessionalConfiguration", ClassLiteral<ProfessionalConfiguration>.Value);
		}
	}
}
