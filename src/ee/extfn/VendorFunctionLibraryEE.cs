/*
 * Extends the vendor function library with further registered functions and a compile-time binding
 * for the saxon:stream function.
 */
using com.weldelia.functions.extfn;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using System;
namespace com.weldelia.ee.extfn
{
	public class VendorFunctionLibraryEE : VendorFunctionLibraryPE
	{
		private static StructuredQName streamFn = new StructuredQName("saxon", "http://saxon.sf.net/", "stream");

		public VendorFunctionLibraryEE(Configuration config):base(config)
		{
			
			init();
		}

		protected internal override void init()
		{
			// Base registrations come first, then the additional functions.
			base.init();
			registerFunction(new Highest());
			registerFunction(new Index());
			registerFunction(new Leading());
			registerFunction(new Lowest());
			registerFunction(new SchemaFn());
			registerFunction(new Sort());
			registerFunction(new ValidateFn());
		}

		public override FunctionLibrary copy()
		{
			// Builds a new library from the same configuration, so its functions are registered
			// afresh by init.
			return new VendorFunctionLibraryEE(config);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override Expression bind(SymbolicName symbolicName, Expression[] staticArgs, StaticContext env)
		{
			// Names the base library can bind take precedence; only unresolved names reach the
			// stream check.
			var exp = base.bind(symbolicName, staticArgs, env);
			if (exp != null)
			{
				return exp;
			}

			// force streaming of a document node
			var name = symbolicName.getComponentName();
			if (name.equals(streamFn))
			{
				// Exactly one argument is accepted, with minimum and maximum both 1.
				checkArgumentCount(name, symbolicName.getArity(), 1, 1);
				var result = new CopyOf(staticArgs[0], true, Validation.PRESERVE, null, true);
				// The argument is wrapped in a CopyOf instruction with preserve validation and
				// marked read-once.
				result.setReadOnce(true);
				return result;
			}
			// Null means the name is not bound here.
			return null;
		}
	}
}
