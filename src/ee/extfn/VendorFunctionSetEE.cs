/*
 * Builds the enterprise set of saxon-namespace extension functions. The constructor stores the
 * configuration and then fills the set. It first imports every function of the PE set, then
 * registers schema, stream, validate and compile-XPath with their arities, result types and
 * argument types. The same name is registered once for each arity, and each registration has its
 * own argument list.
 */
using net.sf.saxon.functions.registry;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using SchemaType = net.sf.saxon.type.SchemaType;
using com.weldelia.config;
using com.weldelia.functions.extfn;


namespace com.weldelia.ee.extfn
{
    public class VendorFunctionSetEE : BuiltInFunctionSet
    {
		/// <summary>
		/// This must be set before init runs, because init passes it to the PE function set it
		/// imports.
		/// </summary>
		protected internal EnterpriseConfiguration config;


		public VendorFunctionSetEE(EnterpriseConfiguration config) {
			this.config = config;
			init();
		}


        private void init() {
			// Populate the PE functions into this FS also.
            importFunctionSet(new VendorFunctionSetPE(config));

            // functions saxon:stream() and saxon:schema()
            register("schema", 0, typeof(SchemaFn), AnyFunctionType.getInstance(),
                            OPT, 0, 0);
            // The two-argument form takes exactly one string and exactly one QName, which matches
            // the way SchemaFn reads the head of each argument and casts the second to a QName
            // value.
            register("schema", 2, typeof(SchemaFn), AnyFunctionType.getInstance(),
                            OPT, 0, 0)
                    .arg(0, BuiltInAtomicType.STRING, ONE, null)
                    .arg(1, BuiltInAtomicType.QNAME, ONE, null);
            // Zero or more items go in and come out, so stream() can wrap an expression of any
            // cardinality.
            register("stream", 1, typeof(StreamFn), AnyItemType.getInstance(),
                            STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY);

            // function saxon:validate()
            register("validate", 1, typeof(ValidateFn), AnyFunctionType.getInstance(),
                                OPT, 0, 0)
                        .arg(0, AnyNodeTest.getInstance(), OPT, null);

		    // In the two- and three-argument forms, the node argument carries EMPTY where the
		    // one-argument form gives null, and each extra argument must be exactly one function
		    // item.
		    register("validate", 2, typeof(ValidateFn), AnyFunctionType.getInstance(),
                                OPT, 0, 0)
                        .arg(0, AnyNodeTest.getInstance(), OPT, EMPTY)
                        .arg(1, AnyFunctionType.getInstance(), ONE, null);

		    register("validate", 3, typeof(ValidateFn), AnyFunctionType.getInstance(),
                                OPT, 0, 0)
                        .arg(0, AnyNodeTest.getInstance(), OPT, EMPTY)
                        .arg(1, AnyFunctionType.getInstance(), ONE, null)
                        .arg(2, AnyFunctionType.getInstance(), ONE, null);


		    // function saxon:compile-XPath()

		    register("compile-XPath", 3, typeof(CompileXPath), AnyItemType.getInstance(), ONE,
		             0,
		             LATE)
                .arg(0, BuiltInAtomicType.STRING, ONE, EMPTY)
                .arg(1, AnyItemType.getInstance(), OPT, null)
                .arg(2, AnyItemType.getInstance(), OPT, null);
		  
        }

        /// <summary>
        /// The names registered above, such as schema and stream, are resolved in the Saxon
        /// namespace returned here.
        /// </summary>
        public override string getNamespace() {
            return NamespaceConstant.SAXON;
        }


		/// <summary>Get the conventional prefix for the namespace.</summary>
		/// <remarks>Get the conventional prefix for the namespace. Note that in the case of system functions, this
		/// is only a default; it is not fixed.
		/// </remarks>
		public override string getConventionalPrefix() {
			return "saxon";
		}
	}
}
