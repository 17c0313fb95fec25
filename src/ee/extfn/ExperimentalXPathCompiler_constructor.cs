/*
 * Builds and configures the compiler. make turns the global variables map into a name-keyed map,
 * registers extension classes, and assembles a function library list that ends with the user
 * function library from setupUserFunctionLibrary. withUniformStaticContext derives a copy that
 * shares config, functions and variables but fixes one static context for all later compilations.
 * fromMap decodes the map form of a sequence type, as written by makeMap, back into a
 * SequenceType. make parses and simplifies one expression, and allocateSlots walks the finished
 * tree, giving stack slots to variables in depth-first order.
 */
using System;
using ikvm.extensions;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.functions.registry;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
    public partial class ExperimentalXPathCompiler
    {
        // Create the library of user-defined functions
        private FunctionLibrary setupUserFunctionLibrary(MapItem globalFunctions)
        {
            // Keys are SymbolicName.F values, pairing name and arity, which is what
            // SEFFunctionLibrary looks up.
            Map functionMap = new HashMap();
            // A null map yields a library with no functions.
            if (globalFunctions != null) {
                new NameTest(net.sf.saxon.type.Type.ELEMENT, "http://ns.weldelia.com/xslt/export", "arg", config.getNamePool());
                globalFunctions.keys();
                
                Iterator iterator = globalFunctions.keyValuePairs().iterator();
                while (iterator.hasNext()) {
                    KeyValuePair pair = (KeyValuePair) iterator.next();
                    // Each key must contain '#' followed by a decimal arity; for example, Q{}f#2
                    // splits into the EQName Q{}f and arity 2.
                    String nameKey = pair.key.getStringValue();
                    String[] parts = nameKey.Split('#');
                    int arity = java.lang.Integer.parseInt(parts[1]);
                    StructuredQName name = StructuredQName.fromEQName(parts[0]);
                    // The value is the function's type map, decoded with fromMap. The cast needs a
                    // specific function type, so the entry must carry an a array; without one,
                    // fromMap returns function(*).
                    MapItem entry = (MapItem)(object)pair.value;
                    
                    SpecificFunctionType functionType =
                     (SpecificFunctionType)(object)fromMap(entry).getPrimaryType();


                    // A duplicate name and arity replaces the earlier entry, since HashMap.put
                    // overwrites.
                    functionMap.put(
                        new SymbolicName.F(name, arity), new ProvisionalSEFFunction(name, arity, functionType));
                }
            }

            return new SEFFunctionLibrary(this, globalFunctions, functionMap);
        }


        /// <summary>
        /// Copy used by withUniformStaticContext. The config, function library and global variables
        /// map are shared with the original, not copied. The namespace caches start empty here, and
        /// uniformStaticContext starts null.
        /// </summary>
        private ExperimentalXPathCompiler(
   ExperimentalXPathCompiler original) : this()
   {
       this.config = original.config;
       this.globalFunctionLibrary = original.globalFunctionLibrary;
       this.globalVariables = original.globalVariables;
   }



        // Convert a SEF representation of a sequence type into an internal SequenceType object
        public static SequenceType fromMap(MapItem typeAsMap)
        {
            // Cardinality comes from the first character of the o string; for example, * gives
            // zero-or-more.
            java.lang.CharSequence key = "o";
            StringValue occValue = (StringValue)typeAsMap.get(new StringValue(key));
            // Maps from makeMap with exactly-one cardinality omit "o", so an absent key means
            // exactly one.
            int card = occValue == null
                ? StaticProperty.EXACTLY_ONE
                : Cardinality.fromOccurrenceIndicator(occValue.getStringValue()[0]);
            key = "p";
            // The p entry must be present; an empty code stands for item().
            String code = ((StringValue)typeAsMap.get(new StringValue(key))).getStringValue();
            if (code.Length == 0) {
                return SequenceType.makeSequenceType(AnyItemType.getInstance(), card);
            }
            // The first character selects the family: N for node kinds, A for atomic types, F for
            // function, map and array types. Any other code fails the assertion.
            switch (code[0]) {
                case 'N':
                    return SequenceType.makeSequenceType(nodeTestFromAlphaCode(code), card);
                case 'A':
                    // Only built-in atomic types are resolved here, from the full alpha code; the
                    // t entry is not read.
                    BuiltInAtomicType bt = BuiltInAtomicType.getTypeWithAlphaCode(code);
                    if (!assertionsDisabled && bt == null) {
                        throw new java.lang.AssertionError();
                    }
                    return SequenceType.makeSequenceType(bt, card);
                case 'F':
                    // A bare "F" carries "a" only for constrained function types, and "r" only
                    // when the result is not item()*; without "a" it means function(*).
                    if (code.Length == 1) {
                        // function(*)
                        MapItem resultItem = (MapItem) (object) typeAsMap.get(new StringValue("r"));
                        ArrayItem args = (ArrayItem) (object) typeAsMap.get(new StringValue("a"));
                        // Without an a entry the type is function(*), whatever r holds.
                        if (args == null) {
                            return SequenceType.makeSequenceType(AnyFunctionType.getInstance(), card);
                        }

                        if (!assertionsDisabled && args == null) {
                            throw new java.lang.AssertionError();
                        }

                        // A missing r means the result type is item()*; each argument map is
                        // decoded by a recursive call.
                        SequenceType result = resultItem == null ? SequenceType.ANY_SEQUENCE : fromMap(resultItem);
                        int argCount = args.arrayLength();
                        SequenceType[] argTypes = new SequenceType[argCount];
                        for (int a = 0; a < argCount; a++) {
                            try {
                                argTypes[a] = fromMap((MapItem) (object) args.get(a));
                            } catch (XPathException ex) {
                                // An XPathException while reading an argument becomes an
                                // AssertionError.
                                throw new java.lang.AssertionError(ex);
                            }
                        }
                        SpecificFunctionType fct = new SpecificFunctionType(argTypes, result);
                        return SequenceType.makeSequenceType(fct, card);
                    } else if (code[1] == 'M') {
                        return SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, card);
                    } else if (code[1] == 'A') {
                        return SequenceType.makeSequenceType(ArrayItemType.ANY_ARRAY_TYPE, card);
                    } else {
                        throw new java.lang.AssertionError();
                    }
                default:
                    throw new java.lang.AssertionError();
            }
        }

        // Compile an XPath expression without access to any parameter values
        private static Expression make(
            String expression, StaticContext env, bool catchable, bool allowEmpty)
        {
            try {
                // The parser works at the context's XPath version, which is 31 for
                // SEFStaticContext.
                int languageVersion = env.getXPathVersion();
                XPathParser parser = env.getConfiguration().newExpressionParser("XP", false, languageVersion);
                if (catchable) {
                    // catchable comes from the ancestor catch test in compileXPath and reaches the
                    // parser as a catch depth of 1.
                    parser.setCatchDepth(1);
                }

                // allowEmpty reaches the parser as permission for an absent expression.
                parser.setAllowAbsentExpression(allowEmpty);
                // The whole string is parsed, from offset 0 up to end of input.
                Expression exp = parser.parse(expression, 0, Token.EOF, env);
                // The retained static context is attached to every subexpression before simplify
                // runs.
                ExpressionTool.setDeepRetainedStaticContext(exp, env.makeRetainedStaticContext());
                exp = exp.simplify();

                return exp;
            } catch (Exception ex) {
                // Any failure is printed to standard error and then rethrown.
                ex.printStackTrace();
                throw ex;
            }
        }

        // Bind arguments (variable references) to slots
        public static int allocateSlots(Expression exp, int nextFree, SlotManager frame)
        {
            // Let-style bindings take getRequiredSlots slots starting at nextFree. For example,
            // with nextFree 3, a variable needing one slot gets slot 3 and the counter moves to 4.
            if (exp is Assignation) {
                ((Assignation) exp).setSlotNumber(nextFree);
                int slots = ((Assignation) exp).getRequiredSlots();
                nextFree += slots;
                // The slot manager records only the variable name; the slot number itself comes
                // from nextFree.
                if (frame != null) {
                    frame.allocateSlotNumber(((Assignation) exp).getVariableQName());
                }
            }

            // Parameters that already have a non-negative slot keep it; only unnumbered ones take
            // the next free slot.
            if (exp is LocalParam && ((LocalParam) exp).getSlotNumber() < 0) {
                LocalParam param = (LocalParam) exp;
                param.setSlotNumber(nextFree++);
            }

            // Each range variable of each FLWOR clause gets its own consecutive slot, in clause
            // order.
            if (exp is FLWORExpression) {
                Iterator iter = ((FLWORExpression) exp).getClauseList().iterator();
                while (iter.hasNext()) {
                    Clause clause = (Clause) iter.next();
                    foreach (LocalVariableBinding v in clause.getRangeVariables()) {
                        v.setSlotNumber(nextFree++);
                        frame.allocateSlotNumber(v.getVariableQName());
                    }
                }
            }

            // A reference copies its binding's slot, and each node is handled before its operands,
            // so a binding is numbered before the references under it. References with no binding,
            // such as those bindVariable makes, keep the slot they already hold.
            if (exp is LocalVariableReference)
            {
                LocalVariableReference ref1 = (LocalVariableReference)exp;
                LocalBinding binding = ref1.getBinding();
                if (binding != null)
                {
                    ref1.setSlotNumber(binding.getLocalSlotNumber());
                }
            }

            // The counter is threaded through the operands in order, so it only grows and sibling
            // bindings never share a slot. The value returned is the next unassigned slot number.
            Iterator iterator = exp.operands().iterator();

            while (iterator.hasNext()) {
                Operand o = (Operand) iterator.next();
                nextFree = allocateSlots(o.getChildExpression(), nextFree, frame);
            }

            return nextFree;
        }

        private static NodeTest nodeTestFromAlphaCode(String s)
        {
            // Maps a node alpha code to a node-kind test; the bare N code and any unrecognised
            // code give node().
            switch (s) {
                case "NE": return NodeKindTest.ELEMENT;
                case "NA": return NodeKindTest.ATTRIBUTE;
                case "NT": return NodeKindTest.TEXT;
                case "NC": return NodeKindTest.COMMENT;
                case "NP": return NodeKindTest.PROCESSING_INSTRUCTION;
                case "ND": return NodeKindTest.DOCUMENT;
                case "NN": return NodeKindTest.NAMESPACE;
                case "N": return AnyNodeTest.getInstance();
                default: return AnyNodeTest.getInstance();
            }
        }

        // Create a compiler
        public static ExperimentalXPathCompiler make(
            XPathContext context, MapItem globalFunctions, MapItem globalVariables)
        {
            // Global variable values are stored under the StructuredQName parsed from each EQName
            // key.
            ExperimentalXPathCompiler c = new ExperimentalXPathCompiler();
            c.config = context.getConfiguration();
            Iterator iterator = globalVariables.keyValuePairs().iterator();
            while (iterator.hasNext()) {
                KeyValuePair pair = (KeyValuePair) iterator.next();
                String name = pair.key.getStringValue();
                GroundedValue value = pair.value;
                c.globalVariables.put(StructuredQName.fromEQName(name), value);
            }

            // Extension function classes are registered under fixed namespace URIs in a library
            // tied to the current configuration. That configuration must be a professional one for
            // the cast to succeed.
            com.weldelia.config.JavaExtensionLibrary libJava = new com.weldelia.config.JavaExtensionLibrary(
                (com.weldelia.config.ProfessionalConfiguration)context.getConfiguration());
            libJava.declareJavaClass("http://saxon.sf.net/", ikvm.@internal.ClassLiteral<com.weldelia.functions.extfn.Extensions>.Value);
            libJava.declareJavaClass("http://exslt.org/sets", ikvm.@internal.ClassLiteral<net.sf.saxon.option.exslt.Sets>.Value);
            libJava.declareJavaClass("http://exslt.org/math", ikvm.@internal.ClassLiteral<net.sf.saxon.option.exslt.Math>.Value);
            libJava.declareJavaClass(
                "http://exslt.org/dates-and-times", ikvm.@internal.ClassLiteral<net.sf.saxon.option.exslt.Date>.Value);
            libJava.declareJavaClass("http://exslt.org/random", ikvm.@internal.ClassLiteral<net.sf.saxon.option.exslt.Random>.Value);
            libJava.declareJavaClass("http://expath.org/ns/file", ikvm.@internal.ClassLiteral<com.weldelia.functions.extfn.EXPathFile>.Value);
            libJava.declareJavaClass(
                "http://expath.org/ns/binary", ikvm.@internal.ClassLiteral<com.weldelia.functions.extfn.EXPathBinary>.Value);

            libJava.declareJavaClass(
                "http://expath.org/ns/archive", ikvm.@internal.ClassLiteral<com.weldelia.functions.extfn.EXPathArchive.Archive>.Value);

            // Libraries are added in this order: XSLT 3.0 functions, map and array functions,
            // constructor functions, vendor functions (which need an enterprise configuration),
            // extension classes, then user functions. The list searches in this order, so a user
            // function sharing a name and arity with an earlier library is not reached.
            FunctionLibraryList lib = new FunctionLibraryList();
            lib.addFunctionLibrary(XSLT30FunctionSet.getInstance());
            lib.addFunctionLibrary(MapFunctionSet.getInstance());
            lib.addFunctionLibrary(ArrayFunctionSet.getInstance());
            lib.addFunctionLibrary(new ConstructorFunctionLibrary(context.getConfiguration()));
            lib.addFunctionLibrary(
                new VendorFunctionSetEE((com.weldelia.config.EnterpriseConfiguration)context.getConfiguration()));
            lib.addFunctionLibrary(libJava);
            lib.addFunctionLibrary(c.setupUserFunctionLibrary(globalFunctions));
            c.globalFunctionLibrary = lib;
            return c;
        }

        // Returns a copy of this ExperimentalXPathCompiler with the supplied static context
        //     for compiling XPath expressions
        public virtual ExperimentalXPathCompiler withUniformStaticContext(
            XPathContext context, NodeInfo sefElement, NodeInfo nsAttribute)
        {
            // Both nodes are required: the shared context takes its namespaces from nsAttribute
            // and its other properties from sefElement.
            Objects.requireNonNull(sefElement);
            Objects.requireNonNull(nsAttribute);
            ExperimentalXPathCompiler result = new ExperimentalXPathCompiler(this);
            // The context's local variable map starts null, and compileXPath sets it on each call.
            // Its outer is this instance, so namespace caches and the function library are this
            // compiler's, not the copy's.
            result.uniformStaticContext = new SEFStaticContext(this, sefElement, null, nsAttribute);
            return result;
        }

        // Unmarshal a bunch of namespace bindings found in the serialized SEF file
        private static Optional makeNamespaceMap(MapItem bindings)
        {
            // Copies the prefix-to-URI string pairs, then binds xml to the XML namespace,
            // overriding any supplied binding for that prefix.
            HashMap map = new HashMap();
            Iterator iterator = bindings.keyValuePairs().iterator();
            while (iterator.hasNext()) {
                KeyValuePair pair = (KeyValuePair) iterator.next();
                map.put(
                    pair.key.getStringValue(),
                    ((StringValue)(object)pair.value).getStringValue());
            }

            map.put("xml", "http://www.w3.org/XML/1998/namespace");
            return Optional.of(map);
        }
    }
}
