/*
 * Holds every value allowed by an enumeration facet and tests candidate values against them. Each
 * value added through addEnumerationValue goes into two stores: a map keyed by its schema
 * comparable, which the membership tests, typed lookups and serialization use, and a list of
 * lexical strings, which the string lookups and the "value" property use. Values must be added
 * before testing, since both test methods only look up keys already in the map.
 * getFacetAsFunctionItem wraps the private property lookup in a one-argument function item through
 * a nested callable.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.validate;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using ikvm.lang;

namespace com.weldelia.ee.schema
{
    ///
    /// Represents an xs:enumeration list as defined in XML Schema 1.0 Part 2.
    /// 
    public class EnumerationFacetSet : Facet
    {
        /// <summary>
        /// Maps each value's schema comparable to the stored sequence, so values that compare equal
        /// under schema rules share one entry and a later duplicate replaces the earlier one.
        /// </summary>
        [Signature("Ljava/util/HashMap<Ljava/lang/Comparable;Lnet/sf/saxon/om/AtomicSequence;>;")]
        private HashMap typedValues;
        /// <summary>
        /// Lexical forms in the order they were added; unlike the map, duplicates are kept.
        /// </summary>
        [Signature("Ljava/util/List<Ljava/lang/String;>;")]
        private List stringValues;

        /// <summary>
        /// Returns the live list, so changes made by the caller reach this facet.
        /// </summary>
        [Signature("()Ljava/util/List<Ljava/lang/String;>;")]
        public virtual List getStringValues()
        {
            return stringValues;
        }

        public override String getName()
        {
            return "enumeration";
        }

        /// <summary>
        /// Answers a property query from the function item: the first item of the first argument,
        /// as a string, names the property.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 65, 110, 159, 122, 159, 4, 201, 103, 127, 5, 127, 0, 98, 170, 119, 
        138 })]
        [Throws(new String[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Modifiers(Modifiers.Private | Modifiers.Synthetic)]
        private Sequence getFacetProperty(XPathContext xPathContext, Sequence[] @params)
        {
            string property = @params[0].head().getStringValue();
            switch (property)
            {
                // Gives the facet name, "enumeration", as a string.
                case "class":
                    return new StringValue(java.lang.CharSequence.Cast(this.getName()));
                // Wraps this facet object itself as an item.
                case "implementation":
                    return new ObjectValue(this);
                // Builds one string item per lexical value, in insertion order and including
                // duplicates.
                case "value":
                    ArrayList values = new ArrayList();
                    Iterator iterator = this.stringValues.iterator();
                    while (iterator.hasNext())
                    {
                        string str = (string)iterator.next();
                        values.add((object)new StringValue(java.lang.CharSequence.Cast(str)));
                    }
                    return SequenceExtent.makeSequenceExtent(values);
                // Returns one array member per distinct typed value, in the map's iteration order
                // rather than insertion order.
                case "typed-value":
                    return new SimpleArrayItem(new ArrayList(this.typedValues.values()));
                // Any unknown property name yields an empty sequence, not an error.
                default:
                    return EmptySequence.getInstance();
            }
        }

        [LineNumberTable(new byte[] { 159, 166, 232, 70, 237, 70 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumerationFacetSet()
        {
            // Both stores start with capacity 20 and grow as values are added.
            this.typedValues = new HashMap(20);
            this.stringValues = new ArrayList(20);
        }

        /// <summary>
        /// Records one allowed value: the typed form goes into the map and the lexical form into
        /// the list.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 126, 98, 109, 145, 127, 7, 141 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void addEnumerationValue(AtomicSequence val, string stringValue)
        {
            // Plain string values are stored as CompactStringValue holding the same string value.
            if (val is StringValue)
                val = new CompactStringValue(((StringValue)val).getStringValue());
            // The key is the schema comparable, so membership tests match by schema equality
            // rather than object identity.
            this.typedValues.put((object)val.getSchemaComparable(), (object)val);
            List list = this.stringValues;
            list.add((object)stringValue);
        }

        /// <summary>
        /// Joins the string values of the typed values with ", ", in map order.
        /// </summary>
        [LineNumberTable(new byte[] { 28, 104, 127, 6, 108, 107, 98, 110 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string getValue()
        {
            FastStringBuffer fastStringBuffer = new FastStringBuffer(64);
            Iterator iterator = ((Map)this.typedValues).values().iterator();
            while (iterator.hasNext())
            {
                AtomicSequence atomicSequence = (AtomicSequence)iterator.next();
                fastStringBuffer.append(atomicSequence.getStringValue());
                fastStringBuffer.append(", ");
            }
            // Drops the final separator; for values 1 and 2 the buffer "1, 2, " becomes "1, 2".
            fastStringBuffer.setLength(fastStringBuffer.length() - 2);
            return fastStringBuffer.toString();
        }

        /// <summary>
        /// Makes no check against the base type.
        /// </summary>
        public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
        {
        }

        /// <summary>
        /// A value conforms only if its schema comparable is already a key in the map.
        /// </summary>
        [LineNumberTable(107)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool testAtomicValue(AtomicValue value)
        {
            return this.typedValues.containsKey((object)value.getSchemaComparable());
        }

        /// <summary>
        /// A whole list value is tested as one key, so it must match an enumerated list value as a
        /// unit.
        /// </summary>
        [LineNumberTable(119)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool testListValue(AtomicSequence value)
        {
            return this.typedValues.containsKey((object)value.getSchemaComparable());
        }

        /// <summary>
        /// Returns the stored string that is ordinally equal to the argument, otherwise the
        /// argument itself, so equal strings can share one instance.
        /// </summary>
        [LineNumberTable(new byte[] { 81, 127, 1, 105, 130, 98 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string getSharedInstance(string value)
        {
            Iterator iterator = this.stringValues.iterator();
            while (iterator.hasNext())
            {
                string candidate = (string)iterator.next();
                if (candidate.Equals(value, StringComparison.Ordinal))
                    return candidate;
            }
            return value;
        }

        /// <summary>
        /// Returns the stored sequence whose schema comparable matches, or null when there is none,
        /// as HashMap.get does.
        /// </summary>
        [LineNumberTable(148)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual AtomicSequence getSharedInstance(AtomicSequence value)
        {
            return (AtomicSequence)this.typedValues.get((object)value.getSchemaComparable());
        }

        /// <summary>
        /// Writes one "enumeration" element for each distinct typed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 107, 127, 9, 107, 98, 124, 105, 110, 110, 106, 130, 98, 113, 99, 144, 102, 
        101 })]
        [Throws(new String[] { "net.sf.saxon.trans.XPathException" })]
        public override void serializeFacet(SchemaModelSerializer serializer)
        {
            Iterator iterator = ((Map)this.typedValues).values().iterator();
            while (iterator.hasNext())
            {
                AtomicSequence atomicSequence = (AtomicSequence)iterator.next();
                serializer.startElement("enumeration");
                // Set when any item in the value is a QName, since such a value can only be read
                // back with its namespace bindings.
                bool namespaceSensitive = false;
                Iterator valueIterator = atomicSequence.iterator();
                while (valueIterator.hasNext())
                {
                    AtomicValue atomicValue = (AtomicValue)valueIterator.next();
                    // Each QName's prefix is declared on the element so that the lexical value
                    // written below stays resolvable.
                    if (atomicValue is QualifiedNameValue)
                    {
                        string prefix = ((QualifiedNameValue)atomicValue).getPrefix();
                        string namespaceURI = ((QualifiedNameValue)atomicValue).getNamespaceURI();
                        serializer.declareNamespace(prefix, namespaceURI);
                        namespaceSensitive = true;
                    }
                }
                serializer.emitAttribute("value", atomicSequence.getStringValue());
                if (namespaceSensitive)
                    serializer.emitAttribute("namespaceSensitive", "true");
                serializer.endElement();
            }
        }

        /// <summary>
        /// Exposes the facet as a function of one argument, the property name, served by
        /// getFacetProperty.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 64, 236, 87 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Function getFacetAsFunctionItem()
        {
            Callable c = new FacetPropertyCallable(this);
            return new CallableFunction(1, c, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        /// <summary>
        /// Forwards calls to the private property lookup of the facet it was built for.
        /// </summary>
        [SpecialName]
        private sealed class FacetPropertyCallable : Callable
        {
            private readonly EnumerationFacetSet facet;

            internal FacetPropertyCallable(EnumerationFacetSet facet)
            {
                this.facet = facet;
            }

            public Sequence call(XPathContext xpathContext, Sequence[] arguments)
            {
                return this.facet.getFacetProperty(xpathContext, arguments);
            }
        }
    }
}
