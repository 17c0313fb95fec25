/*
 * Models a user-defined atomic simple type and answers the item-type questions that query
 * evaluation and validation ask of it. Most answers come from walking the base-type chain: the
 * primitive type, namespace sensitivity, ID-ness and default priority all climb through
 * getBaseType. During schema compilation, validate(SchemaCompiler) resolves the base reference and
 * maps the primitive fingerprint to one of five static facet sets built in the static constructor.
 * It then rejects any facet whose class is not in that set. At instance time, lexical values go
 * through the StringConverter from the ConversionRules, and typed values are then checked against
 * the extended facet list.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.config;
using com.weldelia.schema.sdoc;
using IKVM.Attributes;
using ikvm.extensions;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using java.util;
namespace com.weldelia.schema
{
	[Serializable]
	[Implements(new string[]
	{
		"net.sf.saxon.type.AtomicType"
	})]
	public class UserAtomicType : UserSimpleType, java.io.Serializable.__Interface, ItemType, SchemaComponent, SchemaType, SimpleType, PlainType, AtomicType
	{
		// Cached answer for isNamespaceSensitive: null until the first call, then the computed
		// value. It is only assigned inside that method, so the answer is worked out once per
		// instance.
		private java.lang.Boolean namespaceSensitive;

		// Facet classes permitted when the primitive fingerprint falls in the string-like group of
		// cases in validate; filled by the static constructor.
		[Signature("Ljava/util/Set<Ljava/lang/Class;>;")]
		[Modifiers(Modifiers.Private | Modifiers.Final | Modifiers.Static)]
		private static Set STRING_FACETS;

		// Facet classes permitted for the single boolean-group case in validate; it has no length,
		// enumeration or range facets.
		[Modifiers(Modifiers.Private | Modifiers.Final | Modifiers.Static)]
		[Signature("Ljava/util/Set<Ljava/lang/Class;>;")]
		private static Set BOOLEAN_FACETS;

		// Facet classes permitted for the ordered numeric group in validate: range bounds, but no
		// length or digit facets.
		[Modifiers(Modifiers.Private | Modifiers.Final | Modifiers.Static)]
		[Signature("Ljava/util/Set<Ljava/lang/Class;>;")]
		private static Set ORDERED_FACETS;

		// Facet classes permitted for the calendar group in validate: the ordered facets plus
		// ExplicitTimezoneFacet.
		[Modifiers(Modifiers.Private | Modifiers.Final | Modifiers.Static)]
		[Signature("Ljava/util/Set<Ljava/lang/Class;>;")]
		private static Set CALENDAR_FACETS;

		// Facet classes permitted for the decimal group in validate: the ordered facets plus
		// TotalDigitsFacet and FractionDigitsFacet.
		[Modifiers(Modifiers.Private | Modifiers.Final | Modifiers.Static)]
		[Signature("Ljava/util/Set<Ljava/lang/Class;>;")]
		private static Set DECIMAL_FACETS;

		// True when desiredAssertionStatus reports assertions off for this class; when false,
		// getTypedValue throws AssertionError on a null converter.
		[Modifiers(Modifiers.Static | Modifiers.Final | Modifiers.Synthetic)]
		internal static bool AssertionsDisabled2;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void InitializeClass()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			24,
			103,
			104,
			142
		})]
		public virtual int getPrimitiveType()
		{
			// Recurses up through atomic bases until one answers; a non-atomic base ends the climb
			// and this type's own fingerprint is used instead.
			SchemaType schemaType = getBaseType();
			int result;
			if (schemaType.isAtomicType())
			{
				result = ((AtomicType)schemaType).getPrimitiveType();
			}
			else
			{
				result = getFingerprint();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			43,
			104,
			103
		})]
		public UserAtomicType(EnterpriseConfiguration config)
		{
			// Only stores the configuration; the base type and facets are set later by other
			// members.
			setConfiguration(config);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			0,
			108,
			104,
			159,
			6,
			130,
			129,
			109,
			130,
			127,
			16
		})]
		public virtual ItemType getPrimitiveItemType()
		{
			try
			{
				// Throws InvalidCastException when the base is not an ItemType, which the catch
				// below handles.
				ItemType itemType = (ItemType)getBaseType();
				if (itemType.isPlainType())
				{
					return itemType.getPrimitiveItemType();
				}
				// A base that is not plain cannot supply a primitive, so this type stands as its
				// own primitive item type.
				return this;
			}
			catch (InvalidCastException)
			{
				// On a failed cast, a type whose own fingerprint is primitive is still a valid
				// answer; any other type logs the description and rethrows the same exception.
				if (net.sf.saxon.type.Type.isPrimitiveType(getFingerprint()))
				{
					return this;
				}
				getConfiguration().getStandardErrorOutput().println(new java.lang.StringBuilder().append("Internal failure on type ").append(getDescription()).toString());
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			164,
			104,
			103,
			103,
			103,
			157
		})]
		public virtual bool matchesItem(Item item, bool allowURIPromotion, Configuration config)
		{
			if (item is AtomicValue)
			{
				AtomicValue atomicValue = (AtomicValue)item;
				TypeHierarchy typeHierarchy = config.getTypeHierarchy();
				AtomicType itemType = atomicValue.getItemType();
				// Accepts an exact fingerprint match or any subtype according to the
				// configuration's type hierarchy; non-atomic items fall through to false.
				if (((SchemaType)itemType).getFingerprint() == getFingerprint() || typeHierarchy.isSubType(itemType, this))
				{
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			40,
			103,
			102,
			98,
			108,
			104,
			123,
			105,
			143,
			136,
			108,
			130,
			191,
			2
		})]
		public override bool isNamespaceSensitive()
		{
			java.lang.Boolean cached = namespaceSensitive;
			if (cached == null)
			{
				SimpleType type = this;
				int fingerprint;
				// Climbs while the fingerprint is above 1023, replacing a complex base with its
				// simple content type. For example, a type with fingerprint 2000 whose simple base
				// has fingerprint 530 takes one step, leaves the loop, and yields true.
				for (fingerprint = ((SchemaType)type).getFingerprint(); fingerprint > 1023; fingerprint = ((SchemaType)type).getFingerprint())
				{
					SchemaType baseType = ((SchemaType)type).getBaseType();
					if (baseType is ComplexType)
					{
						type = ((ComplexType)baseType).getSimpleContentType();
					}
					else
					{
						type = (SimpleType)baseType;
					}
				}
				// Only fingerprints 530 and 531 count as namespace-sensitive; these are the same
				// two codes that sit in the string group in validate.
				bool result = (fingerprint == 530 || fingerprint == 531);
				// Stores the result so later calls skip the walk.
				namespaceSensitive = (cached = java.lang.Boolean.valueOf(result));
			}
			return cached.booleanValue();
		}

		public virtual AtomicType getAtomizedItemType()
		{
			return this;
		}

		public override bool isAtomicType()
		{
			return true;
		}

		public virtual bool isPlainType()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(125)]
		public override bool isIdType()
		{
			// ID-ness is inherited unchanged from the base type.
			return getBaseType().isIdType();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(135)]
		public override bool isIdRefType()
		{
			// IDREF-ness is inherited unchanged from the base type.
			return getBaseType().isIdRefType();
		}

		public override bool isBuiltInType()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			103,
			104,
			130
		})]
		public virtual StructuredQName getTypeName()
		{
			// Anonymous types have no name, so callers must handle null here.
			if (isAnonymousType())
			{
				return null;
			}
			return getNamePool().getStructuredQName(getNameCode());
		}

		public virtual bool isPrimitiveType()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(181)]
		public virtual bool isOrdered(bool optimistic)
		{
			// Ordering is decided by the primitive item type; the cast assumes
			// getPrimitiveItemType returned an atomic type.
			return ((AtomicType)this.getPrimitiveItemType()).isOrdered(optimistic);
		}

		public virtual bool isAbstract()
		{
			return false;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			89,
			105,
			130,
			109,
			113,
			140,
			103,
			130,
			byte.MaxValue,
			160,
			193,
			71,
			102,
			130,
			102,
			226,
			70,
			102,
			226,
			73,
			102,
			162,
			166,
			127,
			5,
			114,
			159,
			35,
			130,
			101
		})]
		public override bool validate(SchemaCompiler compiler)
		{
			// Generic simple-type checks run first; if they fail, the facet check is skipped.
			if (!base.validate(compiler))
			{
				return false;
			}
			// When the base is still a definition wrapper, the reference is pointed at its
			// compiled simple type so that getPrimitiveType below walks real types.
			if (getBaseType() is SimpleTypeDefinition)
			{
				UserSimpleType simpleType = ((SimpleTypeDefinition)getBaseType()).getSimpleType();
				getBaseTypeReference().setTarget(simpleType);
			}
			int primitiveType = this.getPrimitiveType();
			Set allowedFacets = null;
			// Fingerprints not listed leave allowedFacets null, so any facet at all on such a type
			// is reported as an error.
			switch (primitiveType)
			{
			case 513:
			case 527:
			case 528:
			case 529:
			case 530:
			case 531:
				allowedFacets = UserAtomicType.STRING_FACETS;
				break;
			case 514:
				allowedFacets = UserAtomicType.BOOLEAN_FACETS;
				break;
			case 515:
			case 533:
				allowedFacets = UserAtomicType.DECIMAL_FACETS;
				break;
			case 516:
			case 517:
			case 518:
			case 633:
			case 634:
				allowedFacets = UserAtomicType.ORDERED_FACETS;
				break;
			case 519:
			case 520:
			case 521:
			case 522:
			case 523:
			case 524:
			case 525:
			case 526:
				allowedFacets = UserAtomicType.CALENDAR_FACETS;
				break;
			}
			// Stops at the first facet that is not allowed. For example, a LengthFacet on a type
			// whose primitive is 514 is missing from BOOLEAN_FACETS, so an error naming that facet
			// and the primitive's display name is reported and false is returned.
			Iterator iterator = this.getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet current = (Facet)iterator.next();
				// Membership is tested by exact runtime class, so a subclass of an allowed facet
				// class does not match.
				if (allowedFacets == null || !allowedFacets.contains(current.getClass()))
				{
					compiler.error(new java.lang.StringBuilder().append("The ").append(current.getName()).append(" facet is not applicable to types derived from ").append(getNamePool().getDisplayName(primitiveType))
						.toString(), this);
					return false;
				}
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(265)]
		public virtual bool matches(Item item, XPathContext context)
		{
			// Same test as matchesItem, with URI promotion off and the context's configuration.
			return this.matchesItem(item, false, context.getConfiguration());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			66,
			75,
			98,
			104,
			104,
			99,
			144,
			135,
			123,
			105,
			136
		})]
		public override ValidationFailure validateContent(java.lang.CharSequence value, NamespaceResolver nsResolver, ConversionRules rules)
		{
			ValidationFailure result = null;
			// The converter is chosen per type by the rules, so lexical parsing follows this
			// type's derivation.
			StringConverter stringConverter = rules.getStringConverter(this);
			if (this.isNamespaceSensitive())
			{
				// QName-like values cannot be parsed without prefix bindings, so this fails loudly
				// instead of returning a ValidationFailure.
				if (nsResolver == null)
				{
					throw new java.lang.UnsupportedOperationException("Cannot validate a QName without a namespace resolver");
				}
				stringConverter.setNamespaceResolver(nsResolver);
			}
			// The conversion yields either a value or a ValidationFailure; only the failure is
			// kept, so null means the lexical form is valid.
			ConversionResult conversionResult = stringConverter.convertString(value);
			if (conversionResult is ValidationFailure)
			{
				result = (ValidationFailure)conversionResult;
			}
			return result;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.type.ValidationException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			59,
			75,
			104,
			117,
			104,
			135
		})]
		public override AtomicSequence getTypedValue(java.lang.CharSequence value, NamespaceResolver resolver, ConversionRules rules)
		{
			// Unlike validateContent, there is no null check on the resolver here; the converter
			// receives whatever was passed in.
			StringConverter stringConverter = rules.getStringConverter(this);
			if (!AssertionsDisabled2 && stringConverter == null)
			{
				throw new java.lang.AssertionError();
			}
			if (this.isNamespaceSensitive())
			{
				stringConverter.setNamespaceResolver(resolver);
			}
			// asAtomic turns the conversion result into the typed sequence; this method declares
			// ValidationException for conversions that fail.
			return stringConverter.convertString(value).asAtomic();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			238,
			103,
			127,
			2,
			97,
			127,
			16
		})]
		public virtual ItemType getSuperType(TypeHierarchy th)
		{
			try
			{
				// The base type is the supertype; if the cast fails, the description is logged and
				// the exception is rethrown.
				SchemaType baseType = getBaseType();
				return (ItemType)baseType;
			}
			catch (InvalidCastException)
			{
				getConfiguration().getStandardErrorOutput().println(new java.lang.StringBuilder().append("Internal failure on type ").append(getDescription()).toString());
				throw;
			}
		}

		public virtual bool isAtomizable()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			89,
			113,
			99,
			130
		})]
		public virtual string getSharedInstance(string value)
		{
			// Looks up the enumeration set under the EnumerationFacet class key; a type without
			// enumerations returns the input string unchanged.
			EnumerationFacetSet enumerationFacetSet = (EnumerationFacetSet)getFacet(ClassLiteral<EnumerationFacet>.Value);
			if (enumerationFacetSet == null)
			{
				return value;
			}
			return enumerationFacetSet.getSharedInstance(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(473)]
		public override string toString()
		{
			// Renders the type as the EQName of its fingerprint.
			return getNamePool().getEQName(getFingerprint());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(482)]
		public override int hashCode()
		{
			// Hash follows the fingerprint, so instances that share a fingerprint share a hash
			// code.
			return getFingerprint();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			17,
			75,
			108,
			104,
			127,
			4,
			100,
			163
		})]
		public virtual ValidationFailure validate(AtomicValue primValue, java.lang.CharSequence lexicalValue, ConversionRules rules)
		{
			// When the built-in ancestor is itself derived, its lexical rules are checked first
			// with no namespace resolver, and any failure is returned before the user facets run.
			BuiltInAtomicType builtInBaseType = (BuiltInAtomicType)getBuiltInBaseType();
			if (!builtInBaseType.isPrimitiveType())
			{
				ValidationFailure result = builtInBaseType.validateContent(lexicalValue, null, rules);
				if (result != null)
				{
					return result;
				}
			}
			// A null result means the value satisfied every facet in the extended list.
			return checkAgainstFacets(primValue, lexicalValue, this.getExtendedFacetList(), rules);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			145,
			112,
			127,
			21
		})]
		public override void serializeVariety(SchemaModelSerializer serializer)
		{
			// Writes the variety and a "#"-prefixed reference to the primitive type's name.
			serializer.emitAttribute("variety", "atomic");
			serializer.emitAttribute("primitiveType", new java.lang.StringBuilder().append("#").append(((SchemaType)(AtomicType)this.getPrimitiveItemType()).getName()).toString());
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			155,
			103
		})]
		public virtual void visitNamedSchemaComponents(SchemaComponentVisitor visitor)
		{
			// Only this component is visited; no member types are visited.
			visitor.visitSchemaComponent(this);
		}

		[Signature("()Ljava/util/Set<Lnet/sf/saxon/type/PlainType;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(535)]
		public virtual Set getPlainMemberTypes()
		{
			// An atomic type's plain member set is just itself.
			return new SingletonSet(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			174,
			98,
			108,
			109,
			100,
			142
		})]
		public virtual double getDefaultPriority()
		{
			// Counts derivation steps from the base up to the type with fingerprint 632. For
			// example, a base with fingerprint 632 gives 0, and one more level of derivation gives
			// 1.
			int num = 0;
			AtomicType baseType = (AtomicType)getBaseType();
			while (((SchemaType)baseType).getFingerprint() != 632)
			{
				num++;
				baseType = (AtomicType)((SchemaType)baseType).getBaseType();
			}
			return (double)num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[NameSig("getAtomizedItemType", "()Lnet.sf.saxon.type.PlainType;")]
		[LineNumberTable(23)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		public virtual PlainType GetAtomizedPlainType()
		{
			// Casts the atomized item type to PlainType; that is always this instance.
			return (PlainType)this.getAtomizedItemType();
		}

		[LineNumberTable(new byte[]
		{
			159,
			137,
			165,
			245,
			69,
			108,
			108,
			108,
			108,
			172,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			144,
			112,
			112,
			112,
			144,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			144,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			144,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			112,
			144
		})]
		static UserAtomicType()
		{
			// The parent class's static state must be ready before the facet sets are built.
			UserSimpleType.InitializeClassState();
			UserAtomicType.AssertionsDisabled2 = !ClassLiteral<UserAtomicType>.Value.desiredAssertionStatus();
			// All five sets start with capacity 16 and are only filled here.
			UserAtomicType.STRING_FACETS = new HashSet(16);
			UserAtomicType.BOOLEAN_FACETS = new HashSet(16);
			UserAtomicType.ORDERED_FACETS = new HashSet(16);
			UserAtomicType.CALENDAR_FACETS = new HashSet(16);
			UserAtomicType.DECIMAL_FACETS = new HashSet(16);
			// String types get the length family, pattern, enumeration (single and set),
			// whitespace, assertion and preprocess facets.
			UserAtomicType.STRING_FACETS.add(ClassLiteral<LengthFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<MinLengthFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<MaxLengthFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<PatternFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ClassLiteral<PreprocessFacet>.Value);
			// Boolean types allow only pattern, whitespace, assertion and preprocess.
			UserAtomicType.BOOLEAN_FACETS.add(ClassLiteral<PatternFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ClassLiteral<PreprocessFacet>.Value);
			// Ordered types drop the length facets and add the four range bounds.
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<PatternFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<MinInclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<MaxInclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<MinExclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<MaxExclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ClassLiteral<PreprocessFacet>.Value);
			// Calendar types repeat the ordered list and add the explicit-timezone facet.
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<PatternFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<MinInclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<MaxInclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<MinExclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<MaxExclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<ExplicitTimezoneFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ClassLiteral<PreprocessFacet>.Value);
			// Decimal types repeat the ordered list and add the two digit-count facets.
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<TotalDigitsFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<FractionDigitsFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<PatternFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<MinInclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<MaxInclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<MinExclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<MaxExclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ClassLiteral<PreprocessFacet>.Value);
		}

		[HideFromJava]
		PlainType ItemType.getAtomizedItemType()
		{
			// The explicit interface member forwards to the PlainType-returning method so both
			// signatures return the same object.
			return this.GetAtomizedPlainType();
		}

		// Deserialization constructor; all state restoration is left to the base class.
		[HideFromJava]
		protected UserAtomicType(SerializationInfo A_0, StreamingContext A_1)
			: base(A_0, A_1)
		{
		}
	}
}
