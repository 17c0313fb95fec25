using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using ikvm.lang;

namespace com.weldelia.ee.schema
{
    ///
    /// Abstract class representing a simple type facet.
    /// 
    public abstract class Facet : java.lang.Object
    {
        private bool @fixed;
        private string message;

        ///
        /// Get the name of the facet (for example, "pattern")
        /// 
        public abstract string getName();

        ///
        /// Get the value of the facet (for example, the regex of a pattern) in string form
        /// 
        public abstract string getValue();

        ///
        /// Test whether an atomic value conforms to this facet
        /// @return true if this value conforms to the constraint defined in the facet, and false if it does not
        /// 
        public abstract bool testAtomicValue(AtomicValue av);

        /// <summary>
        /// Exposes the facet as a function item whose single argument names a property.
        /// </summary>
        public abstract Function getFacetAsFunctionItem();

        ///
        /// On the assumption that this is a numeric facet, get the value as a long.
        /// @return the value of this facet expressed as a long
        /// @throws NumberFormatException if the facet value is anything other than an integer. Such an error will never
        /// occur if this method is called only for a totalDigits or fractionDigits facet,
        /// or for a length, minLength, or maxLength facet.
        /// 
        [LineNumberTable(119)]
        [Throws(new String[] {"java.lang.NumberFormatException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long toLong()
        {
            // Parses the string form from getValue: "10" gives 10, while a non-integer value such
            // as a regex throws.
            return java.lang.Long.parseLong(this.getValue());
        }

        ///
        /// Ask whether this facet is fixed, that is, whether it is fixed in a type (or one of its
        /// ancestors)
        /// @return true if this facet is fixed
        /// 
        public virtual bool isFixed()
        {
            return this.@fixed;
        }

        /// <summary>
        /// A new facet is not fixed and has no message; a null message means none was given.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 162, 232, 70, 231, 70 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Facet()
        {
            this.@fixed = false;
            this.message = (string)null;
        }

        ///
        /// Declare whether this facet is fixed, that is, whether it is fixed in a type (or one of its
        /// ancestors)
        /// 
        public virtual void setFixed(bool @fixed)
        {
            this.@fixed = @fixed;
        }

        ///
        /// Ask whether this facet is defined to be a constraining
        /// facet, that is, whether it constrains the value or lexical space. 
        /// The pattern and whiteSpace facets are not
        /// constraining, because they act generatively, not restrictively. 
        /// 
        public virtual bool isConstraining()
        {
            return true;
        }

        ///
        /// Set the message to be used if validation fails
        /// @param message the message
        /// 
        public virtual void setMessage(string message)
        {
            this.message = message;
        }

        ///
        /// Get the message to be used if validation fails
        /// @return the error message to be used if validation fails. May be null.
        /// 
        public virtual string getMessage()
        {
            return this.message;
        }

        ///
        /// Get the name of the constraint that defines the semantics of this facet
        /// @return the name of the constraint
        /// 
        [LineNumberTable(100)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string getConstraintName()
        {
            // e.g. "pattern" gives "cvc-pattern-valid".
            string str = "cvc-";
            string name = this.getName();
            return str + name + "-valid";
        }

        [Throws(new String[] {"net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException"})]
        public virtual void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
        {
        }

        ///
        /// Determine whether this facetValue is newly introduced at this level of derivation, or
        /// whether it has been imposed by the base type (Schema Part 2 section 5.2.3)
        /// @param base the base type
        /// @return true if this facetValue is introduced afresh at this level of derivation, false if
        /// it is inherited from the base type
        /// 
        [LineNumberTable(new byte[] { 98, 103, 104, 109, 155 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool isNewlyIntroduced(SimpleType @base)
        {
            // The base facet is looked up by the runtime class of this facet, so only a facet of
            // exactly the same class counts.
            java.lang.Class @class = java.lang.Object.instancehelper_getClass(this);
            // A base that is not a user simple type has no facets to inherit from, so the facet is
            // always new.
            if (!(@base is UserSimpleType))
                return true;
            Facet facet = ((UserSimpleType)@base).getFacet(@class);
            // Compared by string form only, ordinally. With base maxLength "10", a derived "10" is
            // inherited, while "5" or " 10" is new.
            return facet == null || !this.getValue().Equals(facet.getValue(), StringComparison.Ordinal);
        }

        ///
        /// Test whether a supplied sequence conforms to the facetValue for list items
        /// @param value the supplied sequence (must be an atomic sequence)
        /// @return true if conforms, false if not
        /// 
        [LineNumberTable(174)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool testListValue(AtomicSequence value)
        {
            // Facets that do not override this cannot be applied to list values. Callers get an
            // exception, not false.
            throw new java.lang.UnsupportedOperationException("The " + this.getName() + " facet is not applicable to list values");
        }

        ///
        /// Test a length: used for length, minLength, and maxLength facets.
        /// @param count the number of items in the sequence
        /// @return true if the sequence conforms to the facet, false if not or if the test is not applicable
        /// 
        public virtual bool testLength(int count)
        {
            // Facets without a length rule accept any count.
            return true;
        }

        ///
        /// Get the whitespace action required by this facet.
        /// 
        public virtual int getWhitespaceAction()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 160, 95, 108, 104, 159, 21, 113, 104, 144, 104, 145, 104, 108, 107, 172, 104 })]
        [Throws(new String[] { "net.sf.saxon.trans.XPathException" })]
        public virtual void serializeFacet(SchemaModelSerializer serializer)
        {
            serializer.startElement(this.getName());
            // A null value is reported as a NullPointerException naming the facet.
            if (this.getValue() == null)
            {
                string msg = "*** Facet " + this.getName() + " has no value";
                throw new java.lang.NullPointerException(msg);
            }
            serializer.emitAttribute("value", this.getValue());
            // Optional attributes follow value in a fixed order. Fixed is written only when true,
            // message only when set, and flags only for a pattern facet with non-empty flags.
            if (this.isFixed())
                serializer.emitAttribute("fixed", "true");
            if (this.message != null)
                serializer.emitAttribute("message", this.message);
            if (this is PatternFacet)
            {
                string flags = ((PatternFacet)this).getFlags();
                if (flags != null && flags.Length != 0)
                    serializer.emitAttribute("flags", flags);
            }
            serializer.endElement();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 160, 126, 123, 112, 112, 112, 112, 112, 112, 112, 109, 109, 109, 109, 109, 
        109, 109, 240, 49 })]
        public static bool isFacetName(string name, int xsdVersion)
        {
            // assertion and explicitTimezone count as facet names only when xsdVersion is 11; the
            // rest are accepted for any version. Matching is case-sensitive.
            return "assertion".Equals(name, StringComparison.Ordinal) && xsdVersion == 11
                || "enumeration".Equals(name, StringComparison.Ordinal)
                || "length".Equals(name, StringComparison.Ordinal)
                || "pattern".Equals(name, StringComparison.Ordinal)
                || "maxExclusive".Equals(name, StringComparison.Ordinal)
                || "minExclusive".Equals(name, StringComparison.Ordinal)
                || "maxInclusive".Equals(name, StringComparison.Ordinal)
                || "minInclusive".Equals(name, StringComparison.Ordinal)
                || "maxLength".Equals(name, StringComparison.Ordinal)
                || "minLength".Equals(name, StringComparison.Ordinal)
                || "maxScale".Equals(name, StringComparison.Ordinal)
                || "minScale".Equals(name, StringComparison.Ordinal)
                || "whiteSpace".Equals(name, StringComparison.Ordinal)
                || "totalDigits".Equals(name, StringComparison.Ordinal)
                || "fractionDigits".Equals(name, StringComparison.Ordinal)
                || "explicitTimezone".Equals(name, StringComparison.Ordinal) && xsdVersion == 11;
        }

        [LineNumberTable(new byte[] { 160, 168, 159, 161, 181, 103, 103, 162, 102, 167, 103, 130, 103, 104, 163, 103, 
        104, 163, 103, 104, 163, 103, 104, 163, 103, 104, 163, 103, 104, 163, 103, 104, 163, 103, 
        104, 163, 103, 104, 163, 103, 104, 131, 103, 104, 131 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new String[] { "net.sf.saxon.type.SchemaException" })]
        public static Facet makeFacet(string name, string value, EnterpriseConfiguration config, NamespaceResolver resolver, SchemaCompiler compiler)
        {
            // Builds the facet class matching the name and hands the raw value to its setValue,
            // which may reject it (ExplicitTimezoneFacet does so with a SchemaException). A name
            // without a case raises "Unknown facet".
            switch (name)
            {
                case "pattern":
                    PatternFacet patternFacet = new PatternFacet(config);
                    patternFacet.setValue(value);
                    return patternFacet;
                // Only enumeration facets receive the namespace resolver. Each call makes a facet
                // for one value.
                case "enumeration":
                    EnumerationFacet enumerationFacet = new EnumerationFacet();
                    enumerationFacet.setValue(value);
                    enumerationFacet.setNamespaceContext(resolver);
                    return enumerationFacet;
                case "length":
                    LengthFacet lengthFacet = new LengthFacet();
                    lengthFacet.setValue(value);
                    return lengthFacet;
                case "minLength":
                    MinLengthFacet minLengthFacet = new MinLengthFacet();
                    minLengthFacet.setValue(value);
                    return minLengthFacet;
                case "maxLength":
                    MaxLengthFacet maxLengthFacet = new MaxLengthFacet();
                    maxLengthFacet.setValue(value);
                    return maxLengthFacet;
                case "minInclusive":
                    MinInclusiveFacet minInclusiveFacet = new MinInclusiveFacet();
                    minInclusiveFacet.setValue(value);
                    return minInclusiveFacet;
                case "maxInclusive":
                    MaxInclusiveFacet maxInclusiveFacet = new MaxInclusiveFacet();
                    maxInclusiveFacet.setValue(value);
                    return maxInclusiveFacet;
                case "minExclusive":
                    MinExclusiveFacet minExclusiveFacet = new MinExclusiveFacet();
                    minExclusiveFacet.setValue(value);
                    return minExclusiveFacet;
                case "maxExclusive":
                    MaxExclusiveFacet maxExclusiveFacet = new MaxExclusiveFacet();
                    maxExclusiveFacet.setValue(value);
                    return maxExclusiveFacet;
                case "totalDigits":
                    TotalDigitsFacet totalDigitsFacet = new TotalDigitsFacet();
                    totalDigitsFacet.setValue(value);
                    return totalDigitsFacet;
                case "fractionDigits":
                    FractionDigitsFacet fractionDigitsFacet = new FractionDigitsFacet();
                    fractionDigitsFacet.setValue(value);
                    return fractionDigitsFacet;
                case "explicitTimezone":
                    ExplicitTimezoneFacet timezoneFacet = new ExplicitTimezoneFacet();
                    timezoneFacet.setValue(value);
                    return timezoneFacet;
                case "whiteSpace":
                    WhitespaceFacet whitespaceFacet = new WhitespaceFacet();
                    whitespaceFacet.setValue(value);
                    return whitespaceFacet;
                default:
                    string msg = "Unknown facet: " + name;
                    throw new SchemaException(msg);
            }
        }
    }
}
