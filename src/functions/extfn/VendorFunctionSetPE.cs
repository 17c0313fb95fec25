/*
 * Builds the table of Saxon-namespace extension functions offered by a ProfessionalConfiguration.
 * The constructor stores the configuration and then runs init. init first imports the functions
 * from the VendorFunctionSetHE set, then registers further functions: each register call gives a
 * name, arity, implementing class, result type and cardinality, followed by one arg call per
 * parameter. Several signatures use external object types built from the stored configuration,
 * such as compiled queries, stylesheets, prepared expressions and sequences, so the configuration
 * must be set before init runs. getNamespace and getConventionalPrefix supply the namespace and
 * prefix under which the table is exposed.
 */
using System;
using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.functions.registry;
using net.sf.saxon.lib;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.functions.extfn
{
	/// <summary>
	/// Saxon extension functions for Professional/Enterprise Edition.
	/// This library implements extension functions that are outside the basic XPath conformance requirements,
	/// and are unique(ish) to Saxon.
	/// </summary>
	public class VendorFunctionSetPE : BuiltInFunctionSet
    {
        /// <summary>
        /// Kept for the lifetime of the set; init reads it to build the external object types used
        /// in signatures, so it has to be assigned before init is called.
        /// </summary>
        protected internal ProfessionalConfiguration config;


        public VendorFunctionSetPE(ProfessionalConfiguration config)
        {
            // Assigned before init because init dereferences config on many of its calls; swapping
            // these two lines would fail with a null reference.
            this.config = config;
            init();
        }


        /// <summary>
        /// Fills the registry once per instance, called only from the constructor. Order matters
        /// twice: the HE set is imported before anything else, and each
        /// registerReducedArityVariants call comes after the ten-argument registration it names.
        /// </summary>
        private void init()
        {
                // Pulls in the functions of the HE set's shared instance, so this set offers those
                // plus every function registered below.
                importFunctionSet(VendorFunctionSetHE.getInstance());

            // Type of a function that takes exactly one item and returns any number of atomic
            // values; it types the second argument of the two-argument highest and lowest.
            SpecificFunctionType unaryFunction = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM }, SequenceType.ATOMIC_SEQUENCE);
            // Type of a function from one item to a single boolean; it types the predicate
            // argument of group-starting and the two-argument leading.
            SpecificFunctionType itemPredicate = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM }, SequenceType.SINGLE_BOOLEAN);

            // Accepts a sequence of any length and returns exactly one external object of the
            // Sequence type.
            register("array-member", 1, typeof(ArrayMember),
                config.getJavaExternalObjectType(typeof(net.sf.saxon.om.Sequence)),
                ONE, 0, 0)
                .arg(0, AnyItemType.getInstance(), STAR, null);

            
            register("compile-query", 1, typeof(CompileQuery), config.getJavaExternalObjectType(typeof(XQueryExpression)),
                ONE, 0, 0)
                .arg(0, BuiltInAtomicType.STRING, ONE, null);

            register("compile-stylesheet", 1, typeof(CompileStylesheet), config.getJavaExternalObjectType(typeof(PreparedStylesheet)),
                ONE, 0, 0)
                .arg(0, NodeKindTest.DOCUMENT, ONE, null);

            // Two sequences of any length are compared; the third argument is an optional string,
            // the fourth a required one.
            register("deep-equal", 4, typeof(DeepEqual), BuiltInAtomicType.BOOLEAN, ONE, 0, 0)
                .arg(0, AnyItemType.getInstance(), STAR, null)
                .arg(1, AnyItemType.getInstance(), STAR, null)
                .arg(2, BuiltInAtomicType.STRING, OPT, null)
                .arg(3, BuiltInAtomicType.STRING, ONE, null);

            // The two decimal operands are optional with EMPTY as their value-if-empty, so an
            // empty operand gives an empty result, which is why the result cardinality is OPT; the
            // third argument is a required integer.
            register("decimal-divide", 3, typeof(DecimalDivide), BuiltInAtomicType.DECIMAL, OPT, 0, 0)
                .arg(0, BuiltInAtomicType.DECIMAL, OPT, EMPTY)
                .arg(1, BuiltInAtomicType.DECIMAL, OPT, EMPTY)
                .arg(2, BuiltInAtomicType.INTEGER, ONE, null);
    
            // Takes one prepared expression object followed by nine argument sequences of any
            // length.
            register("eval", 10, typeof(Eval), AnyItemType.getInstance(), STAR, 0, 4)
                .arg(0, config.getJavaExternalObjectType(typeof(Evaluate.PreparedExpression)), ONE, null)
                .arg(1, AnyItemType.getInstance(), STAR, null)
                .arg(2, AnyItemType.getInstance(), STAR, null)
                .arg(3, AnyItemType.getInstance(), STAR, null)
                .arg(4, AnyItemType.getInstance(), STAR, null)
                .arg(5, AnyItemType.getInstance(), STAR, null)
                .arg(6, AnyItemType.getInstance(), STAR, null)
                .arg(7, AnyItemType.getInstance(), STAR, null)
                .arg(8, AnyItemType.getInstance(), STAR, null)
                .arg(9, AnyItemType.getInstance(), STAR, null);
            // Adds forms with arities 1 through 9 derived from the entry keyed eval#10, so this
            // call must follow the register call above.
            registerReducedArityVariants("eval#10", 1, 9);


            // Same shape as eval, except that the first argument is the expression text as a
            // string rather than a prepared expression object.
            register("evaluate", 10, typeof(Evaluate), AnyItemType.getInstance(), STAR, 0, 4)
                .arg(0, BuiltInAtomicType.STRING, ONE, null)
                .arg(1, AnyItemType.getInstance(), STAR, null)
                .arg(2, AnyItemType.getInstance(), STAR, null)
                .arg(3, AnyItemType.getInstance(), STAR, null)
                .arg(4, AnyItemType.getInstance(), STAR, null)
                .arg(5, AnyItemType.getInstance(), STAR, null)
                .arg(6, AnyItemType.getInstance(), STAR, null)
                .arg(7, AnyItemType.getInstance(), STAR, null)
                .arg(8, AnyItemType.getInstance(), STAR, null)
                .arg(9, AnyItemType.getInstance(), STAR, null);
            registerReducedArityVariants("evaluate#10", 1, 9);

            register("evaluate-node", 1, typeof(EvaluateNode), AnyItemType.getInstance(), STAR, 0, 0)
                .arg(0, AnyNodeTest.getInstance(), OPT, EMPTY);



            // The one- and two-argument forms are separate registrations sharing the ExpressionFn
            // class; the second adds a required element argument.
            register("expression", 1, typeof(ExpressionFn), config.getJavaExternalObjectType(typeof(Evaluate.PreparedExpression)),
                    ONE, 0, 0)
                    .arg(0, BuiltInAtomicType.STRING, ONE, null);

            register("expression", 2, typeof(ExpressionFn), config.getJavaExternalObjectType(typeof(Evaluate.PreparedExpression)),
                    ONE, 0, 0)
                    .arg(0, BuiltInAtomicType.STRING, ONE, null)
                    .arg(1, NodeKindTest.ELEMENT, ONE, null);


            // The result type comes from a constant on the FunctionAnnotations class itself rather
            // than from a built-in type.
            register("function-annotations", 1, typeof(FunctionAnnotations), FunctionAnnotations.RETURN_TYPE, STAR, 0, 0)
                    .arg(0, AnyFunctionType.getInstance(), ONE, null);

            // Takes a sequence of any items and an item predicate, and returns zero or more
            // arrays.
            register("group-starting", 2, typeof(GroupStarting), ArrayItemType.ANY_ARRAY_TYPE, STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY)
                    .arg(1, itemPredicate, ONE, EMPTY);


            // Returns one map with string keys and node-sequence values; the first two arguments
            // are required, the last two are optional strings.
            register("key-map", 4, typeof(KeyMap), new MapType(BuiltInAtomicType.STRING, SequenceType.NODE_SEQUENCE), ONE, 0, 0)
                    .arg(0, BuiltInAtomicType.STRING, ONE, null)
                    .arg(1, AnyNodeTest.getInstance(), ONE, null)
                    .arg(2, BuiltInAtomicType.STRING, OPT, null)
                    .arg(3, BuiltInAtomicType.STRING, OPT, null);

            // highest and lowest, in both arities, all map to the HighestOrLowest class; the
            // one-argument forms take no key function.
            register("highest", 1, typeof(HighestOrLowest), AnyItemType.getInstance(), STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY);

            register("highest", 2, typeof(HighestOrLowest), AnyItemType.getInstance(), STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY)
                    .arg(1, unaryFunction, ONE, null);

            register("index", 2, typeof(Index), AnyFunctionType.getInstance(), ONE, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY)
                    .arg(1, AnyItemType.getInstance(), ONE, EMPTY);

            // Optional string in, optional dateTime out; EMPTY means an empty argument yields the
            // empty sequence. The properties value 8 is handed to the registry unchanged.
            register("last-modified", 1, typeof(LastModified), BuiltInAtomicType.DATE_TIME, OPT, 0, 8)
                    .arg(0, BuiltInAtomicType.STRING, OPT, EMPTY);

            register("leading", 1, typeof(Leading), AnyItemType.getInstance(), STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY);

            register("leading", 2, typeof(Leading), AnyItemType.getInstance(), STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY)
                    .arg(1, itemPredicate, ONE, null);

            register("lowest", 1, typeof(HighestOrLowest), AnyItemType.getInstance(), STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY);

            register("lowest", 2, typeof(HighestOrLowest), AnyItemType.getInstance(), STAR, 0, 0)
                    .arg(0, AnyItemType.getInstance(), STAR, EMPTY)
                    .arg(1, unaryFunction, ONE, null);    
            
            // Unlike the two function types above, this one accepts a whole sequence as its
            // argument; it types the third argument of the three-argument map-search.
            SpecificFunctionType unaryBooleanFunction = new SpecificFunctionType(new SequenceType[] { SequenceType.ANY_SEQUENCE }, SequenceType.SINGLE_BOOLEAN);
            // Extra bits are OR'd into the cardinality options. Because << binds tighter than |,
            // STAR | 1 << 24 means STAR combined with the single bit 1 << 24, not (STAR | 1)
            // shifted.
            register("map-search", 2, typeof(MapSearch), MapType.ANY_MAP_TYPE, STAR, 0, 0)
                .arg(0, AnyItemType.getInstance(), STAR | 1 << 24, null)
                .arg(1, BuiltInAtomicType.ANY_ATOMIC, ONE | 1 << 25, null);

            register("map-search", 3, typeof(MapSearch), MapType.ANY_MAP_TYPE, STAR, 0, 0)
                .arg(0, AnyItemType.getInstance(), STAR | 1 << 24, null)
                .arg(1, BuiltInAtomicType.ANY_ATOMIC, ONE | 1 << 25, null)
                .arg(2, unaryBooleanFunction, ONE | 1 << 24, null);

            // Takes an optional QName and returns exactly one integer; the same properties value
            // 8704 is also given to timestamp.
            register("message-count", 1, typeof(MessageCount), BuiltInAtomicType.INTEGER, ONE, 0, 8704)
                    .arg(0, BuiltInAtomicType.QNAME, OPT, null);


            register("object-map", 1, typeof(ObjectMap), new MapType(BuiltInAtomicType.STRING, SequenceType.ANY_SEQUENCE), ONE, 0, 0)
                    .arg(0, AnyExternalObjectType.THE_INSTANCE, ONE, null);

            // parse and parse-html both take an optional string, declare one document node as
            // their result, and carry the LATE property from BuiltInFunctionSet.
            register("parse", 1, typeof(Parse), NodeKindTest.DOCUMENT, ONE, 0, BuiltInFunctionSet.LATE)
                    .arg(0, BuiltInAtomicType.STRING, OPT, EMPTY);

            register("parse-html", 1, typeof(ParseHtml), NodeKindTest.DOCUMENT, ONE, 0, BuiltInFunctionSet.LATE)
                    .arg(0, BuiltInAtomicType.STRING, OPT, EMPTY);
            
            // Only the first argument is required; the second is an optional string and the third
            // an optional item of any type.
            register("parse-XPath", 3, typeof(ParseXPath), NodeKindTest.DOCUMENT, ONE, 0, BuiltInFunctionSet.LATE)
                    .arg(0, BuiltInAtomicType.STRING, ONE, EMPTY)
                    .arg(1, BuiltInAtomicType.STRING, OPT, null)
                    .arg(2, AnyItemType.getInstance(), OPT, null);

            register("pedigree", 1, typeof(PedigreeFn), AnyFunctionType.getInstance(), OPT, 0, 0)
                    .arg(0, AnyFunctionType.getInstance(), ONE, null);

            // The one-argument query passes 516 as its properties, while the two- and
            // three-argument forms below use LATE.
            register("query", 1, typeof(QueryFn), AnyItemType.getInstance(), STAR, 0, 516)
                    .arg(0, config.getJavaExternalObjectType(typeof(XQueryExpression)), OPT, EMPTY);

            register("query", 2, typeof(QueryFn), AnyItemType.getInstance(), STAR, 0, BuiltInFunctionSet.LATE)
                    .arg(0, config.getJavaExternalObjectType(typeof(XQueryExpression)), OPT, EMPTY)
                    .arg(1, AnyItemType.getInstance(), ONE, null);

            register("query", 3, typeof(QueryFn), AnyItemType.getInstance(), STAR, 0, BuiltInFunctionSet.LATE)
                    .arg(0, config.getJavaExternalObjectType(typeof(XQueryExpression)), OPT, EMPTY)
                    .arg(1, AnyItemType.getInstance(), ONE, null)
                    .arg(2, AnyNodeTest.getInstance(), STAR, null);

            // Both send-mail forms take a function item, a string and one item; the four-argument
            // form adds a trailing sequence of any length.
            register("send-mail", 3, typeof(SendMail), BuiltInAtomicType.BOOLEAN, ONE, 0, 0)
                    .arg(0, AnyFunctionType.getInstance(), ONE, EMPTY)
                    .arg(1, BuiltInAtomicType.STRING, ONE, null)
                    .arg(2, AnyItemType.getInstance(), ONE, null);

            register("send-mail", 4, typeof(SendMail), BuiltInAtomicType.BOOLEAN, ONE, 0, 0)
                    .arg(0, AnyFunctionType.getInstance(), ONE, EMPTY)
                    .arg(1, BuiltInAtomicType.STRING, ONE, null)
                    .arg(2, AnyItemType.getInstance(), ONE, null)
                    .arg(3, AnyItemType.getInstance(), STAR, null);

            // Takes exactly one node and one item of any type and returns exactly one string.
            register("serialize", 2, typeof(Serialize), BuiltInAtomicType.STRING, ONE, 0, 0)
                    .arg(0, AnyNodeTest.getInstance(), ONE, null)
                    .arg(1, AnyItemType.getInstance(), ONE, null);

            // Arity zero, so no arg calls follow; it returns exactly one dateTimeStamp.
            register("timestamp", 0, typeof(TimestampFn), BuiltInAtomicType.DATE_TIME_STAMP, ONE, 0, 8704);

            // Applies a compiled stylesheet object to one node and may return no document; the
            // three-argument form adds a sequence of any items.
            register("transform", 2, typeof(TransformFn), NodeKindTest.DOCUMENT, OPT, 0, 0)
                    .arg(0, config.getJavaExternalObjectType(typeof(PreparedStylesheet)), ONE, null)
                    .arg(1, AnyNodeTest.getInstance(), ONE, null);
    
            register("transform", 3, typeof(TransformFn), NodeKindTest.DOCUMENT, OPT, 0, 0)
                    .arg(0, config.getJavaExternalObjectType(typeof(PreparedStylesheet)), ONE, null)
                    .arg(1, AnyNodeTest.getInstance(), ONE, null)
                    .arg(2, AnyItemType.getInstance(), STAR, null);

            // Takes one function item and returns exactly one, whereas pedigree above returns at
            // most one.
            register("with-pedigree", 1, typeof(WithPedigree), AnyFunctionType.getInstance(), ONE, 0, 0)
                    .arg(0, AnyFunctionType.getInstance(), ONE, null);

        }

        /// <summary>
        /// The namespace URI under which the functions of this set are found.
        /// </summary>
        public override string getNamespace()
        {
            return NamespaceConstant.SAXON;
        }

        /// <summary>
        /// The prefix conventionally bound to the Saxon namespace, returned as a fixed string.
        /// </summary>
        public override string getConventionalPrefix()
        {
            return "saxon";
        }

    }
}
