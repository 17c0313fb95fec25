using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	using ProfessionalConfiguration = com.weldelia.config.ProfessionalConfiguration;
	using Configuration = net.sf.saxon.Configuration;
	using Expression = net.sf.saxon.expr.Expression;
	using StaticContext = net.sf.saxon.expr.StaticContext;
	using FunctionLibrary = net.sf.saxon.functions.FunctionLibrary;
	using Function = net.sf.saxon.om.Function;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// A library with no functions: every lookup reports unavailable or returns null, so binding
	/// falls through to any other libraries in the list.
	/// </summary>
	public class CppNativeFunctionLibrary : FunctionLibrary
	{
		private ProfessionalConfiguration config;
		/// <param name="config">The Saxon configuration </param>
		public CppNativeFunctionLibrary(ProfessionalConfiguration config)
		{
			this.config = config;
		}

		public virtual bool isAvailable(net.sf.saxon.trans.SymbolicName functionName)
		{
			// Always false, so the engine never tries to bind a function through this library.
			return false;
		}

		public virtual Expression bind(net.sf.saxon.trans.SymbolicName functionName, Expression[] staticArgs, StaticContext env)
		{
				return null;
		}

		/// <summary>
		/// Get the library registered with the configuration, creating and registering it if there is none.
		/// </summary>
		/// <param name="config">The Saxon configuration</param>
		/// <returns>the library, or null if the configuration is not a ProfessionalConfiguration</returns>
		[LineNumberTable(new byte[] {159, 178, 104, 103, 113, 99, 103, 108, 130, 130})]
		public static CppNativeFunctionLibrary getInstance(Configuration config)
		{
			if (config is ProfessionalConfiguration)
			{
				ProfessionalConfiguration pconfig = (ProfessionalConfiguration)config;
				// Whatever is registered under the "cpp" key must be of this type, or the cast
				// throws an InvalidCastException.
				CppNativeFunctionLibrary lib = (CppNativeFunctionLibrary)pconfig.getExtensionBinder("cpp");
				if (lib == null)
				{
					lib = new CppNativeFunctionLibrary(pconfig);
					// Registering the new instance means later calls with the same configuration
					// get this same object back, so there is one library per configuration.
					pconfig.setExtensionBinder("cpp", lib);
				}
				return lib;
			}
			// Any plain Configuration gets no library.
			return null;
		}

		/// <summary>
		/// Copy a function library. This is needed because a FunctionLibraryList is mutable,
		/// it holds a list of libraries that can be extended.
		/// </summary>
		public virtual FunctionLibrary copy()
		{
				return null;
		}

		public virtual Function getFunctionItem(net.sf.saxon.trans.SymbolicName functionName, StaticContext staticContext)
		{
					return null;
		}
	}
}
