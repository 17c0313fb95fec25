using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;

// This is an experimental API to support XPath compilation and type-checking
// on behalf of an XSLT implementation compiled to JavaScript. The XSLT
// implementation supplies the XPath expressions to be compiled together with
// the SEF element that holds them; the global functions and variables that
// these expressions may refer to are supplied as maps.

namespace com.weldelia.ee.extfn
{
    public partial class ExperimentalXPathCompiler
    {
        /// <summary>
        /// Shared by every compilation made with this compiler and by its copies made through
        /// withUniformStaticContext.
        /// </summary>
        private Configuration config;
        private FunctionLibrary globalFunctionLibrary;
        /// <summary>
        /// Keyed by StructuredQName; only its keys are consulted when binding a variable, and the
        /// values are never read here.
        /// </summary>
        private Map globalVariables = new HashMap();
        /// <summary>
        /// When set, every compileXPath call reuses this one context and ignores the element and
        /// namespace node it is given, replacing only the local variable map.
        /// </summary>
        private SEFStaticContext uniformStaticContext;

        // cache for performance: map from the string value of a node containing namespace bindings,
        // to a Map holding the unmarshalled namespaces

        private Map namespaceBindingsCache = new HashMap();

        // state: the most recently unmarshalled namespace node, and its unmarshalled bindings

        private NodeInfo mostRecentNsAttribute = null;
        /// <summary>
        /// Paired with mostRecentNsAttribute: a repeat of the same namespace node skips both the
        /// string read and the cache lookup.
        /// </summary>
        private Map mostRecentNsBindings = null;

        // Convert a sequence type into its map representation
        public static MapItem makeMap(SequenceType st)
        {
            ItemType type = st.getPrimaryType();

            // Structure of the result map:
            //     o: "+" | "?" | "*" | ""  (the occurrence indicator)
            //     p: the alpha code of the primary item type
            //     t: EQName of a user-defined atomic type
            //     u: array of the SequenceTypes in a union type
            //     n: string for a name test: Q{uri}local or Q{uri}* or *:local
            //     e: element test
            //     v: item type for array or map value
            //     k: used for map key; type of keys in the map
            //     r: function item result type
            //     a: array of function item argument types

            DictionaryMap map = new DictionaryMap();
            // The indicator is written before the empty-sequence check, so empty-sequence() yields
            // a map holding only "o".
            String occ = Cardinality.getOccurrenceIndicator(st.getCardinality());
            if (occ.Length != 0) {
                map.initialPut("o", new StringValue(occ));
            }
            // Reference comparison: only the shared EMPTY_SEQUENCE instance takes this early
            // return.
            if (st == SequenceType.EMPTY_SEQUENCE) {
                return map;
            }
            String code = st.getPrimaryType().getAlphaCode();
            map.initialPut("p", new StringValue(code));
            // User atomic types also carry their EQName, because the alpha code alone names only
            // the builtin base.
            if (type is com.weldelia.ee.schema.UserAtomicType) {
                map.initialPut("t", new StringValue(((com.weldelia.ee.schema.UserSimpleType) type).getEQName()));
            } else if (type is UnionType) {
                // If member types cannot be resolved, the map still holds "p" but has no "u"
                // entry.
                try {
                    ArrayList members = new ArrayList();
                    for (Iterator iterator = ((UnionType) type).getPlainMemberTypes().iterator();
                         iterator.hasNext();) {
                        PlainType member = (PlainType) iterator.next();
                        // Each member is wrapped as exactly-one, so every entry in "u" has an
                        // empty "o".
                        members.add(makeMap(SequenceType.makeSequenceType(member, StaticProperty.EXACTLY_ONE)));
                    }
                    map.initialPut("u", new SimpleArrayItem(members));
                } catch (MissingComponentException) {
                    // the member types are left out
                }
            } else if (type is NameTest) {
                // Produces the Q{uri}local form; the other two name test branches give *:local and
                // Q{uri}*.
                String name = ((NameTest) type).getMatchingNodeName().getEQName();
                map.initialPut("n", new StringValue(name));
            } else if (type is LocalNameTest) {
                map.initialPut("n", new StringValue("*:" + ((LocalNameTest) type).getLocalName()));
            } else if (type is NamespaceTest) {
                map.initialPut("n", new StringValue("Q{" + ((NamespaceTest) type).getNamespaceURI() + "}*"));
            } else if (type is CombinedNodeTest) {
                ((CombinedNodeTest) type).addTypeDetails(map);
            } else if (type is DocumentNodeTest) {
                NodeTest contentTest = ((DocumentNodeTest) type).getElementTest();
                // The element test is written as a nested map under "e", so a document-node test
                // recurses once.
                MapItem elementMap = makeMap(SequenceType.makeSequenceType(contentTest, StaticProperty.EXACTLY_ONE));
                map.initialPut("e", elementMap);
            } else if (type is FunctionItemType) {
                // Array and map types are FunctionItemTypes too, so they must be tested before the
                // general function case.
                if (type is ArrayItemType) {
                    SequenceType member = ((ArrayItemType) type).getMemberType();
                    // An unconstrained member type is left out, so a missing "v" means item()*.
                    if (member != SequenceType.ANY_SEQUENCE) {
                        MapItem elementMap = makeMap(member);
                        map.initialPut("v", elementMap);
                    }
                } else if (type is MapType) {
                    AtomicType keyType = ((MapType) type).getKeyType();
                    // A missing "k" means xs:anyAtomicType keys and a missing "v" means item()*
                    // values.
                    if (keyType != BuiltInAtomicType.ANY_ATOMIC) {
                        MapItem elementMap = makeMap(
                            new SequenceType(keyType, StaticProperty.EXACTLY_ONE));
                        map.initialPut("k", elementMap);
                    }
                    SequenceType valueType = ((MapType) type).getValueType();
                    if (valueType != SequenceType.ANY_SEQUENCE) {
                        MapItem elementMap = makeMap(valueType);
                        map.initialPut("v", elementMap);
                    }
                } else {
                    SequenceType result = ((FunctionItemType) type).getResultType();
                    // A missing "r" means an unconstrained result; "a" is written only when
                    // argument types exist, so function(*) carries no "a".
                    if (result != SequenceType.ANY_SEQUENCE) {
                        MapItem elementMap = makeMap(result);
                        map.initialPut("r", elementMap);
                    }
                    SequenceType[] args = ((FunctionItemType) type).getArgumentTypes();
                    if (args != null) {
                        ArrayList argMaps = new ArrayList();
                        foreach (SequenceType temp in args) {
                            argMaps.add(makeMap(temp));
                        }
                        SimpleArrayItem maps = new SimpleArrayItem(argMaps);
                        map.initialPut("a", maps);
                    }
                }
            }
            return map;
        }

        
        /// <summary>
        /// Instances come only from the static make factory or the copy constructor.
        /// </summary>
        private ExperimentalXPathCompiler()
        {
        }
    }
}
