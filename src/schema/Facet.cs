using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;

using ConversionRules        = net.sf.saxon.lib.ConversionRules;
using Configuration          = net.sf.saxon.Configuration;
using XPathException         = net.sf.saxon.trans.XPathException;
using BuiltInAtomicType      = net.sf.saxon.type.BuiltInAtomicType;
using IntegerValue           = net.sf.saxon.value.IntegerValue;
using StringValue            = net.sf.saxon.value.StringValue;
using UntypedAtomicValue     = net.sf.saxon.value.UntypedAtomicValue;
using AtomicValue            = net.sf.saxon.value.AtomicValue;
using BooleanValue           = net.sf.saxon.value.BooleanValue;
using SchemaType             = net.sf.saxon.type.SchemaType;
using ComplexType            = net.sf.saxon.type.ComplexType;
using SimpleType             = net.sf.saxon.type.SimpleType;
using AtomicType             = net.sf.saxon.type.AtomicType;
using ValidationException    = net.sf.saxon.type.ValidationException;
using SchemaException        = net.sf.saxon.type.SchemaException;
using StructuredQName        = net.sf.saxon.om.StructuredQName;
using NamespaceResolver      = net.sf.saxon.om.NamespaceResolver;
using AtomicSequence         = net.sf.saxon.om.AtomicSequence;
using CharSequence           = java.lang.CharSequence;
using NumberFormatException  = java.lang.NumberFormatException;
using BigDecimal             = java.math.BigDecimal;
using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;

namespace com.weldelia.schema
{
	/// <summary> An implementation of Facets (defined in XML Schema part 2). <p>This covers both
	/// facets like minValue, length, and pattern, and assertions.
    /// The class leaks quite a lot of internal detail, because it is used both
    /// at compile time (where the schema document structure is preserved) and
    /// at run-time (where the validator expects to see a pre-processed schema
    /// tree containing a DFA). At compile-time, or if the schema is created
    /// simply for an explain() request, the required fields may be nulled to
    /// save a bit of space.</p></summary>
	
	[Serializable()]
    [Implements(new string[] {
                                              "java.io.Serializable"
                                          })]
	public abstract class Facet:java.lang.Object, System.Runtime.Serialization.ISerializable, java.io.Serializable.__Interface
	{
		/// <summary>Determines whether the attribute is "fixed" </summary>
		private bool fixed_Renamed;
		
		/// <summary>Optional user-supplied message to be used when the constraint is violated.</summary>
		private System.String message;
		
		/// <summary>Get the name of this facet. The names are effectively enumerated: their values
		/// are defined in FacetModel.
		/// </summary>
		/// <returns> the name of the facet
		/// </returns>
		public abstract System.String getName();
		
		/// <summary>Get the string value of this facet: that is, the content of the "value" attribute
		/// on the facet in the schema document.
		/// </summary>
		/// <returns> the "value" attribute of the facet
		/// </returns>
		public abstract System.String getValue();
		
		/// <summary>Set whether this facet is fixed or not. The default is not fixed</summary>
		/// <param name="fixed"> true if this restriction is fixed; false otherwise
		/// </param>
		public virtual void  setFixed(bool @fixed)
		{
			this.fixed_Renamed = @fixed;
		}
		
		/// <summary>Determine whether this facet is fixed. If a type's facet is fixed, then it
		/// cannot be overridden in a type derived by restriction.
		/// </summary>
		/// <returns> true if the facet is fixed, false if not
		/// </returns>
		public virtual bool isFixed()
		{
			return this.fixed_Renamed;
		}
		
		/// <summary> Test whether a value satisfies this constraint, assuming it already satisfies
		/// all the lower-level constraints
		/// </summary>
		/// <param name="av">the value to be tested</param>
		/// <returns> true if the value passes the check defined in the facet
		/// </returns>
        public abstract bool testAtomicValue(AtomicValue av);

        public abstract net.sf.saxon.om.FunctionItem getFacetAsFunctionItem();

        /// <summary>Construct an empty facet.</summary>
		[LineNumberTable(new byte[]{159, 164, 232, 70, 231, 70})]
		public Facet():base()
		{
			// Every facet starts out not fixed and with no user message.
			fixed_Renamed = false;
			message = null;
		}
		
		/// <summary>Determine whether a facet is a "constraining facet", as defined in DataTypes. The
		/// 12 constraining facets only (for example) incorporate a fixed attribute to prevent
		/// changes being made in a derived type; other facets such as documentation do not have
		/// the same fixed attribute.
		/// </summary>
		/// <returns> true if the facet is constraining, false if it is not
		/// </returns>
		public virtual bool isConstraining()
		{
			return true;
		}
		
		/// <summary>Set an error message associated with this constraint</summary>
		/// <param name="message">the user-supplied message
		/// </param>
		public virtual void  setMessage(System.String message)
		{
			this.message = message;
		}
		
		/// <summary>Get the user-supplied message, if any, associated with this constraint</summary>
		/// <returns> the user-supplied message
		/// </returns>
		public virtual System.String getMessage()
		{
			return this.message;
		}
		
		/// <summary>Convert the facet value to a long integer. Used primarily for length facets, but
		/// also used for computing the fractionDigits of an AtomicType.
		/// </summary>
		[LineNumberTable(103)]
		[Throws(new System.String[]{
										   "java.lang.NumberFormatException"
									   })]
		public virtual long toLong()
		{
			// Text such as "2.0", "abc" or an empty string throws NumberFormatException, as does
			// an integer outside the range of long.
			return java.lang.Long.parseLong(getValue());
		}
		
		/// <summary>Check that this facet is a valid restriction of the facets defined on the
		/// base type. This method makes the relevant checks that apply to this kind of
		/// facet on the assumption that one is defined on the base type. This method is
		/// allowed to modify the facet in the case of certain list subtypes.
		/// </summary>
		/// <param name="type">the type that derives by restriction from the base type
		/// </param>
		/// <param name="base">the base type from which this type derives
		/// </param>
		/// <param name="compiler">a SchemaCompiler object for reporting errors
		/// </param>
		/// <exception cref="SchemaException">if the restriction is invalid. The error message will
		/// be output using the SchemaCompiler's errorListener
		/// </exception>
		/// <exception cref="ValidationException">if some schema component, required for further validation,
		/// cannot be found
		/// </exception>
		[Throws(new System.String[]{
										   "net.sf.saxon.type.SchemaException",
            "net.sf.saxon.type.ValidationException"
		})]
		public virtual void  checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
			// no action
		}
		
		/// <summary> Determine whether this facet is newly introduced. This is true if there isn't
		/// any facet with the same name defined in the base type. This is an important
		/// test, because if it's true, the value of this facet must not be restricted,
		/// whereas there are special rules if the facet is already defined.
		/// </summary>
		[LineNumberTable(new byte[]{78, 103, 104, 109, 155})]
		public virtual bool isNewlyIntroduced(SimpleType @base)
		{
			// This is the exact runtime class, so a base facet matches only if it is of the same
			// class, not a superclass or subclass.
			java.lang.Class thisFacetClass = java.lang.Object.instancehelper_getClass(this);
			if (@base is UserSimpleType)
			{
				Facet baseFacet = ((UserSimpleType) @base).getFacet(thisFacetClass);
				// Values are compared as strings, so "5" on the base type and "05" here count as
				// newly introduced even though the numbers are equal.
				return (baseFacet == null || !getValue().Equals(baseFacet.getValue()));
			}
			else
			{
                // A base that is not a UserSimpleType has no facets to look up here, so every
                // facet counts as new.
                return true;
			}
		}
		
		/// <summary> Test whether this facet is satisfied by a given list value. Note that this is applicable
		/// <em>only</em> to list-valued facets (such as length, maxLength, and so on)
		/// </summary>
		/// <param name="value">the actual value to be checked
		/// </param>
		/// <returns> true if this facet is satisfied
		/// </returns>
		[LineNumberTable(152)]
		public virtual bool testListValue(AtomicSequence value)
		{
			// This is the default for facets that have no meaning on lists. List-valued facets
			// override it.
			System.String message = "The " + getName() + " facet is not applicable to list values";
			throw new java.lang.UnsupportedOperationException(message);
		}
		
		/// <summary> Test whether a list of length n satisfies this constraint, assuming it already satisfies
		/// all the lower-level constraints. This applies only to length, minLength, and maxLength.
		/// </summary>
		/// <param name="count">the value to be tested
		/// </param>
		/// <returns> true if the value passes the check defined in the facet
		/// </returns>
		public virtual bool testLength(int count)
		{
			// The default accepts any count. Only length, minLength and maxLength constrain it.
			return true;
		}
		
		/// <summary> Get the whitespace-processing action required by this facet, or 0 if it does not require any whitespace
		/// processing.</summary>
		/// <returns> the action required, or 0 if the facet does not require any whitespace processing.
		/// </returns>
		public virtual int getWhitespaceAction()
		{
			return 0;
		}
		
		/// <summary>Serialize this facet as an element, with its value and any fixed, message
		/// and flags attributes
		/// </summary>
		/// <param name="serializer">destination for the serialized facet
		/// </param>
		[LineNumberTable(new byte[]{160, 69, 108, 104, 159, 21, 113, 104, 144, 104, 145, 104, 108, 108, 172, 102})]
		[Throws(new System.String[]{
										   "net.sf.saxon.trans.XPathException"
									   })]
		public virtual void  serializeFacet(SchemaModelSerializer serializer)
		{
			serializer.startElement(getName());
			// The value attribute is mandatory, and a facet without a value stops serialization.
			if (getValue() == null)
			{
				throw new java.lang.NullPointerException("*** Facet " + getName() + " has no value");
			}
			serializer.emitAttribute("value", getValue());
			// fixed and message are written only when they differ from their defaults, false and
			// null.
			if (isFixed())
			{
				serializer.emitAttribute("fixed", "true");
			}
			if (message != null)
			{
				serializer.emitAttribute("message", message);
			}

            // Only pattern facets carry flags, and an empty flags string is left out.
            if (this is PatternFacet)
            {
                System.String flags = ((PatternFacet)this).getFlags();
                if (flags != null && flags.Length > 0)
                {
                    serializer.emitAttribute("flags", flags);
                }
            }
			serializer.endElement();
		}
		
		/// <summary> Ask whether a string matches the name of a facet</summary>
		/// <param name="name">The name of the facet as written in the "facet" attribute (used
		/// when compiling a user-defined simple type)
		/// </param>
		/// <param name="xsdVersion">the XML Schema version being used, 10 or 11
		/// </param>
		/// <returns>true if the name matches a known facet name
		/// </returns>
		[LineNumberTable(213)]
		public static bool isFacetName(System.String name, int xsdVersion)
		{
			// assertion and explicitTimezone are recognized only when xsdVersion is 11. Every
			// other name here is accepted under either version, and matching is case-sensitive.
			return (("assertion".Equals(name) && xsdVersion == 11) ||
				"enumeration".Equals(name) ||
				"length".Equals(name) ||
				"pattern".Equals(name) ||
				"maxExclusive".Equals(name) ||
				"minExclusive".Equals(name) ||
				"maxInclusive".Equals(name) ||
				"minInclusive".Equals(name) ||
				"maxLength".Equals(name) ||
				"minLength".Equals(name) ||
				"maxScale".Equals(name) ||
				"minScale".Equals(name) ||
				"whiteSpace".Equals(name) ||
				"totalDigits".Equals(name) ||
				"fractionDigits".Equals(name) ||
				("explicitTimezone".Equals(name) && xsdVersion == 11));
		}
		
		/// <summary> Construct a facet, given the facet name and the facet value (as a String)</summary>
		[LineNumberTable(new byte[]{160, 139, 109, 103, 103, 98, 109, 102, 167, 103, 98, 109, 102, 103, 98, 109, 102, 103, 98, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 99, 109, 103, 104, 131})]
		[Throws(new System.String[]{
										   "net.sf.saxon.type.SchemaException"
									   })]
		public static Facet makeFacet(System.String name, System.String value, EnterpriseConfiguration config, NamespaceResolver resolver, SchemaCompiler compiler)
		{
			// The value text is stored as given and is not parsed or checked here.
			if (name.Equals("pattern"))
			{
                // Pattern is the only facet built here that receives the configuration.
                PatternFacet pf = new PatternFacet(config);
				pf.setValue(value);
				return pf;
			}
			else if (name.Equals("enumeration"))
			{
				EnumerationFacet ef = new EnumerationFacet();
				ef.setValue(value);
				// Enumeration is the only facet built here that receives the namespace resolver.
				ef.setNamespaceContext(resolver);
                return ef;
			}
			else if (name.Equals("length"))
			{
				LengthFacet g = new LengthFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("minLength"))
			{
				MinLengthFacet g = new MinLengthFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("maxLength"))
			{
				MaxLengthFacet g = new MaxLengthFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("minInclusive"))
			{
				MinInclusiveFacet g = new MinInclusiveFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("maxInclusive"))
			{
				MaxInclusiveFacet g = new MaxInclusiveFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("minExclusive"))
			{
				MinExclusiveFacet g = new MinExclusiveFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("maxExclusive"))
			{
				MaxExclusiveFacet g = new MaxExclusiveFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("totalDigits"))
			{
				TotalDigitsFacet g = new TotalDigitsFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("fractionDigits"))
			{
				FractionDigitsFacet g = new FractionDigitsFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("explicitTimezone"))
			{
				ExplicitTimezoneFacet g = new ExplicitTimezoneFacet();
				g.setValue(value);
				return g;
			}
			else if (name.Equals("whiteSpace"))
			{
				WhitespaceFacet wf = new WhitespaceFacet();
				wf.setValue(value);
				return wf;
			}
			// Any other name ends here, including assertion, minScale and maxScale, which
			// isFacetName accepts.
			throw new SchemaException("Unknown facet: " + name);
		}

        [HideFromJava]
        [System.Security.SecurityCritical]
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The fields are written through IKVM's serialization support, and the deserializing
            // constructor reads them back.
            ikvm.@internal.Serialization.writeObject((object)this, info); ;
        }

        void ISerializable.GetObjectData(SerializationInfo p0, StreamingContext p1)
        {
            // The explicit interface method forwards to the protected virtual one, so subclasses
            // can override the behaviour.
            GetObjectData(p0, p1);
        }

        [HideFromJava]
        protected Facet(SerializationInfo info, StreamingContext context)
        {
            // Counterpart of GetObjectData, which restores the fields written there.
            ikvm.@internal.Serialization.readObject((object)this, info);
        }
	}
}
