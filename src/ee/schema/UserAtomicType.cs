/*
 * User-defined atomic schema type: it finds its primitive type, string converter and namespace
 * sensitivity by walking up its base-type chain, checks at schema compile time that each facet
 * suits the primitive type, and validates lexical and typed values. validateContent is the hot
 * path. It counts calls and, once the count reaches a configured threshold, tries to compile a
 * bytecode validator tied to one ConversionRules instance; otherwise it falls back to the cached
 * StringConverter. Per-instance caches (namespaceSensitive, stringConverter, compiledValidator,
 * counter, uncompilable) are filled lazily, while the static constructor fills the five
 * facet-class sets read by validate(SchemaCompiler).
 */
using IKVM.Runtime;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.ee.schema
{
	public partial class UserAtomicType : UserSimpleType, net.sf.saxon.type.AtomicType
	{
		/// <summary>
		/// Returns false when the built-in base is namespace-sensitive or when any extended facet
		/// is a PreprocessFacet, and true otherwise, so an empty facet list gives true. The cast
		/// requires getBuiltInBaseType to return a BuiltInAtomicType.
		/// </summary>
		public virtual bool isCompilable()
		{
			net.sf.saxon.type.BuiltInAtomicType builtInAtomicType = (net.sf.saxon.type.BuiltInAtomicType)this.getBuiltInBaseType();
			bool result;
			if (builtInAtomicType.isNamespaceSensitive())
			{
				result = false;
			}
			else
			{
				// The scan returns false as soon as it meets the first PreprocessFacet.
				java.util.Iterator iterator = this.getExtendedFacetList().iterator();
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					Facet facet = (Facet)iterator.next();
					if (facet is PreprocessFacet)
					{
						result = false;
						return result;
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Anonymous types report no name here, so callers get null for them.
		/// </summary>
		public virtual StructuredQName getTypeName()
		{
			return (!this.isAnonymousType()) ? this.getStructuredQName() : null;
		}

		/// <summary>
		/// A non-atomic base, such as the simple-type root, makes this type its own primitive; an
		/// atomic base delegates, so the lookup recurses up the chain.
		/// </summary>
		public virtual int getPrimitiveType()
		{
			net.sf.saxon.type.SchemaType baseType = this.getBaseType();
			return (!baseType.isAtomicType()) ? this.getFingerprint() : ((net.sf.saxon.type.AtomicType)baseType).getPrimitiveType();
		}

		/// <summary>
		/// The default threshold of 100 is replaced at once by THRESHOLD_FOR_COMPILING_TYPES, and
		/// the cast requires that property to hold an Integer.
		/// </summary>
		public UserAtomicType(com.weldelia.config.EnterpriseConfiguration config)
		{
			this.counter = 0;
			this.thresholdForCompilation = 100;
			this.uncompilable = false;
			this.setConfiguration(config);
			this.thresholdForCompilation = ((java.lang.Integer)config.getConfigurationProperty(Feature.THRESHOLD_FOR_COMPILING_TYPES)).intValue();
		}

		/// <summary>
		/// A plain base delegates up the chain, and a non-plain item base makes this type its own
		/// primitive. A base that is not an ItemType makes the cast throw ClassCastException, which
		/// is handled below the try block.
		/// </summary>
		public virtual net.sf.saxon.type.AtomicType getPrimitiveItemType()
		{
			java.lang.ClassCastException cause;
			try
			{
				net.sf.saxon.type.ItemType itemType = (net.sf.saxon.type.ItemType)this.getBaseType();
				if (itemType.isPlainType())
				{
					return (net.sf.saxon.type.AtomicType)itemType.getPrimitiveItemType();
				}
				return this;
			}
			catch (System.Exception ex)
			{
				// Exceptions other than ClassCastException are rethrown unchanged.
				cause = ByteCodeHelper.MapException<java.lang.ClassCastException>(ex, ByteCodeHelper.MapFlags.None);
				if (cause == null)
				{
					throw;
				}
			}
			// After a cast failure, this type counts as its own primitive when its base is
			// AnySimpleType or its own fingerprint is a primitive atomic one; otherwise a message
			// is printed and the ClassCastException is rethrown.
			if (this.getBaseType() == net.sf.saxon.type.AnySimpleType.getInstance())
			{
				return this;
			}
			if (net.sf.saxon.type.Type.isPrimitiveAtomicType(this.getFingerprint()))
			{
				return this;
			}
			this.getConfiguration().getStandardErrorOutput().println("Internal failure on type " + this.getDescription());
			throw cause;
		}

		/// <summary>
		/// Builds a converter according to the primitive. A string primitive whose built-in base is
		/// exactly STRING uses StringToStringSubtype, and a deeper string derivation uses
		/// StringToDerivedStringSubtype. Other primitives parse with the primitive's converter and
		/// then downcast to this type.
		/// </summary>
		public virtual net.sf.saxon.type.StringConverter getStringConverter(ConversionRules rules)
		{
			net.sf.saxon.type.StringConverter result;
			if (this.stringConverter == null)
			{
				net.sf.saxon.type.AtomicType primitiveItemType = this.getPrimitiveItemType();
				net.sf.saxon.type.StringConverter stringConverter;
				if (primitiveItemType.getFingerprint() == StandardNames.XS_STRING)
				{
					if (this.getBuiltInBaseType() == net.sf.saxon.type.BuiltInAtomicType.STRING)
					{
						stringConverter = new net.sf.saxon.type.StringConverter.StringToStringSubtype(rules, this);
					}
					else
					{
						stringConverter = new net.sf.saxon.type.StringConverter.StringToDerivedStringSubtype(rules, this);
					}
				}
				else
				{
					net.sf.saxon.type.StringConverter baseItemConverter = this.getPrimitiveItemType().getStringConverter(rules);
					net.sf.saxon.type.Converter.DownCastingConverter derivedValueConverter = new net.sf.saxon.type.Converter.DownCastingConverter(this, rules);
					stringConverter = new net.sf.saxon.type.StringConverter.StringToNonStringDerivedType(baseItemConverter, derivedValueConverter);
				}
				// A ValidationContext carrying validation parameters gets a fresh converter that
				// is never cached. In every other case the first converter built is stored and
				// returned to later calls, whatever rules those calls pass.
				if (rules is com.weldelia.ee.validate.ValidationContext && ((com.weldelia.ee.validate.ValidationContext)rules).hasValidationParams())
				{
					result = stringConverter;
					return result;
				}
				this.stringConverter = stringConverter;
			}
			result = this.stringConverter;
			return result;
		}

		/// <summary>
		/// Walks base types while the fingerprint exceeds 1023, stepping through a complex base via
		/// its simple content type. At the first fingerprint of 1023 or below it answers true only
		/// for 530 or 531 and memoises that answer. A missing component in a complex base returns
		/// true without caching.
		/// </summary>
		public override bool isNamespaceSensitive()
		{
			java.lang.Boolean sensitive = this.namespaceSensitive;
			if (sensitive == null)
			{
				net.sf.saxon.type.SchemaType schemaType = this;
				int fingerprint = schemaType.getFingerprint();
				while (fingerprint > 1023)
				{
					net.sf.saxon.type.SchemaType baseType = schemaType.getBaseType();
					if (baseType is net.sf.saxon.type.ComplexType)
					{
						try
						{
							schemaType = ((net.sf.saxon.type.ComplexType)baseType).getSimpleContentType();
						}
						catch (net.sf.saxon.type.MissingComponentException)
						{
							return true;
						}
					}
					else
					{
						// Any base that is not complex is cast to SimpleType.
						schemaType = (net.sf.saxon.type.SimpleType)baseType;
					}
					fingerprint = ((net.sf.saxon.type.SimpleType)schemaType).getFingerprint();
				}
				sensitive = (this.namespaceSensitive = java.lang.Boolean.valueOf(fingerprint == 530 || fingerprint == 531));
			}
			return sensitive.booleanValue();
		}

		public override net.sf.saxon.type.SchemaType getNearestNamedType()
		{
			return net.sf.saxon.type.SchemaType.__DefaultMethods.getNearestNamedType(this);
		}

		public override string toString()
		{
			return this.getStructuredQName().getEQName();
		}

		/// <summary>
		/// The namespace resolver is bound only for namespace-sensitive types, and the converter
		/// returned by setNamespaceResolver is the one used.
		/// </summary>
		public override AtomicValue getTypedValue(java.lang.CharSequence value, NamespaceResolver resolver, ConversionRules rules)
		{
			net.sf.saxon.type.StringConverter stringConverter = this.getStringConverter(rules);
			System.Diagnostics.Debug.Assert(stringConverter != null);
			if (this.isNamespaceSensitive())
			{
				stringConverter = stringConverter.setNamespaceResolver(resolver);
			}
			return stringConverter.convertString(value).asAtomic();
		}

		/// <summary>
		/// An atomic type's only plain member is itself.
		/// </summary>
		public virtual java.util.Set getPlainMemberTypes()
		{
			return java.util.Collections.singleton(this);
		}

		public virtual net.sf.saxon.type.AtomicType getAtomizedItemType()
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

		/// <summary>
		/// ID and IDREF status are inherited unchanged from the base type.
		/// </summary>
		public override bool isIdType()
		{
			return this.getBaseType().isIdType();
		}

		public override bool isIdRefType()
		{
			return this.getBaseType().isIdRefType();
		}

		public override bool isBuiltInType()
		{
			return false;
		}

		/// <summary>
		/// The alpha code comes from the built-in base, so every user type derived from the same
		/// built-in shares it.
		/// </summary>
		public virtual string getAlphaCode()
		{
			return ((net.sf.saxon.type.AtomicType)this.getBuiltInBaseType()).getAlphaCode();
		}

		public virtual bool isPrimitiveType()
		{
			return false;
		}

		/// <summary>
		/// UType and ordering follow the primitive item type.
		/// </summary>
		public virtual net.sf.saxon.type.UType getUType()
		{
			return this.getPrimitiveItemType().getUType();
		}

		public virtual bool isOrdered(bool optimistic)
		{
			return this.getPrimitiveItemType().isOrdered(optimistic);
		}

		public virtual bool isAbstract()
		{
			return false;
		}

		/// <summary>
		/// After the inherited checks pass, a base still held as a SimpleTypeDefinition is resolved
		/// to its UserSimpleType and the base reference is retargeted. The primitive is looked up
		/// only after that, so it follows the resolved base.
		/// </summary>
		public override bool validate(SchemaCompiler compiler)
		{
			if (!base.validate(compiler))
			{
				return false;
			}
			if (this.getBaseType() is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)
			{
				UserSimpleType targetType = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)this.getBaseType()).getSimpleType();
				this.getBaseTypeReference().setTarget(targetType);
			}
			net.sf.saxon.type.AtomicType primitiveItemType = this.getPrimitiveItemType();
			java.util.Set set = null;
			// Picks the permitted facet classes by the primitive's fingerprint. A fingerprint not
			// listed leaves set null, so any facet at all is rejected, while a type without facets
			// still passes.
			switch (primitiveItemType.getFingerprint())
			{
			case 513:
			case 527:
			case 528:
			case 529:
			case 530:
			case 531:
				set = UserAtomicType.STRING_FACETS;
				break;
			case 514:
				set = UserAtomicType.BOOLEAN_FACETS;
				break;
			case 515:
			case 533:
				set = UserAtomicType.DECIMAL_FACETS;
				break;
			case 516:
			case 517:
			case 518:
			case 633:
			case 634:
				set = UserAtomicType.ORDERED_FACETS;
				break;
			case 519:
			case 520:
			case 521:
			case 522:
			case 523:
			case 524:
			case 525:
			case 526:
				set = UserAtomicType.CALENDAR_FACETS;
				break;
			}
			java.util.Iterator iterator = this.getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				// Membership uses the facet's exact class, so a subclass of a listed facet is not
				// accepted; the first misfit reports one error and stops.
				if (set == null || !set.contains(java.lang.Object.instancehelper_getClass(facet)))
				{
					compiler.error("The " + facet.getName() + " facet is not applicable to types derived from " + primitiveItemType.getDisplayName(), this);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Only atomic values match, and their item type must be this type or derive from it.
		/// </summary>
		public virtual bool matches(Item item, TypeHierarchy th)
		{
			return item is AtomicValue && net.sf.saxon.type.Type.isSubType(((AtomicValue)item).getItemType(), this);
		}

		/// <summary>
		/// A compiled validator is used only when rules is the same instance it was compiled with.
		/// A different instance falls through and, once the count is past the threshold, triggers a
		/// new compilation that replaces the stored validator and rules.
		/// </summary>
		public override ValidationFailure validateContent(java.lang.CharSequence value, NamespaceResolver nsResolver, ConversionRules rules)
		{
			if (this.compiledValidator != null)
			{
				if (rules == this.compiledConversionRules)
				{
					return this.compiledValidator.validate(value);
				}
			}
			else if (!this.uncompilable)
			{
				// Compilability is checked only while no validator exists, and a negative result
				// sticks in uncompilable.
				this.uncompilable = !this.isCompilable();
			}
			if (!this.uncompilable)
			{
				// The counter is post-incremented. With a threshold of 100, calls 1 to 100 see
				// values 0 to 99, and call 101 sees 100 and attempts compilation.
				if (this.counter++ >= this.thresholdForCompilation)
				{
					com.weldelia.config.EnterpriseConfiguration enterpriseConfiguration = this.getConfiguration();
					// Without the licensed feature or GENERATE_BYTE_CODE, compilation is switched
					// off for good on this instance.
					if (enterpriseConfiguration.isLicensedFeature(1) && enterpriseConfiguration.getBooleanProperty(Feature.GENERATE_BYTE_CODE))
					{
						try
						{
							com.weldelia.ee.bytecode.util.CompilerService compilerService = new com.weldelia.ee.bytecode.util.CompilerService(enterpriseConfiguration, 50);
							this.compiledValidator = compilerService.compileAtomicValidator(this, rules);
							this.compiledConversionRules = rules;
							// When compileAtomicValidator returns null, the interpretive path
							// runs, and since the counter stays past the threshold the next call
							// tries to compile again.
							if (this.compiledValidator != null)
							{
								if (enterpriseConfiguration.getBooleanProperty(Feature.DISPLAY_BYTE_CODE))
								{
									enterpriseConfiguration.getLogger().info("Compiled bytecode for type " + this.getDescription());
								}
								return this.compiledValidator.validate(value);
							}
						}
						catch (com.weldelia.ee.bytecode.util.CannotCompileException)
						{
							// A compile failure raises the threshold to int.MaxValue and marks the
							// type uncompilable, so no further attempt is made.
							this.thresholdForCompilation = int.MaxValue;
							this.uncompilable = true;
						}
					}
					else
					{
						this.uncompilable = true;
					}
				}
			}
			// Interpretive path: the same converter that getStringConverter caches.
			net.sf.saxon.type.StringConverter stringConverter = this.getStringConverter(rules);
			if (this.isNamespaceSensitive())
			{
				// A namespace-sensitive type cannot validate without a resolver, so a null
				// resolver throws UnsupportedOperationException.
				if (nsResolver == null)
				{
					string text = "Cannot validate a QName without a namespace resolver";
					throw new java.lang.UnsupportedOperationException(text);
				}
				stringConverter = (net.sf.saxon.type.StringConverter)stringConverter.setNamespaceResolver(nsResolver);
			}
			return stringConverter.validate(value);
		}

		public virtual bool isAtomizable(TypeHierarchy th)
		{
			return true;
		}

		public virtual bool isAtomizable()
		{
			return true;
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor visitor)
		{
			visitor.visitSchemaComponent(this);
		}

		/// <summary>
		/// With an enumeration facet set present, the lookup is delegated to it; otherwise the
		/// input string is returned unchanged.
		/// </summary>
		public virtual string getSharedInstance(string value)
		{
			EnumerationFacetSet enumerationFacetSet = (EnumerationFacetSet)this.getFacet(ikvm.@internal.ClassLiteral<EnumerationFacet>.Value);
			string result;
			if (enumerationFacetSet == null)
			{
				result = value;
			}
			else
			{
				result = enumerationFacetSet.getSharedInstance(value);
			}
			return result;
		}

		/// <summary>
		/// An anonymous type exports as its nearest named type, which must be atomic for the cast
		/// to hold; a named type exports its EQName.
		/// </summary>
		public virtual string toExportString()
		{
			string result;
			if (this.isAnonymousType())
			{
				result = ((net.sf.saxon.type.AtomicType)this.getNearestNamedType()).toExportString();
			}
			else
			{
				result = this.toString();
			}
			return result;
		}

		/// <summary>
		/// Hashes by fingerprint, so types with the same fingerprint collide.
		/// </summary>
		public override int hashCode()
		{
			return this.getFingerprint();
		}

		/// <summary>
		/// Returns null on success. When the built-in base is itself derived, its restrictions are
		/// checked first and any failure is returned at once; then this type's extended facets are
		/// checked.
		/// </summary>
		public virtual ValidationFailure validate(AtomicValue primValue, java.lang.CharSequence lexicalValue, ConversionRules rules)
		{
			net.sf.saxon.type.BuiltInAtomicType baseAtomicType = (net.sf.saxon.type.BuiltInAtomicType)this.getBuiltInBaseType();
			if (!baseAtomicType.isPrimitiveType())
			{
				ValidationFailure validationFailure = baseAtomicType.validate(primValue, lexicalValue, rules);
				if (validationFailure != null)
				{
					return validationFailure;
				}
			}
			return this.checkAgainstFacets(primValue, lexicalValue, this.getExtendedFacetList(), rules);
		}

		protected internal override void serializeVariety(SchemaModelSerializer serializer)
		{
			serializer.emitAttribute("variety", "atomic");
			// The primitive type is written as the primitive's name prefixed with "#".
			serializer.emitAttribute("primitiveType", "#" + this.getPrimitiveItemType().getName());
		}

		/// <summary>
		/// Setting true stops all compile attempts. Setting false while no validator exists makes
		/// the next validateContent call re-run isCompilable.
		/// </summary>
		public virtual void setUncompilable(bool flag)
		{
			this.uncompilable = flag;
		}

		/// <summary>
		/// Pattern, whitespace, assertion and preprocess facets appear in all five sets, and the
		/// two enumeration classes in all but BOOLEAN_FACETS. Length facets appear only for
		/// strings, bounds for ordered, calendar and decimal types, the explicit-timezone facet
		/// only for calendar types, and digit facets only for decimals.
		/// </summary>
		static UserAtomicType()
		{
			UserAtomicType.STRING_FACETS = new java.util.HashSet(16);
			UserAtomicType.BOOLEAN_FACETS = new java.util.HashSet(16);
			UserAtomicType.ORDERED_FACETS = new java.util.HashSet(16);
			UserAtomicType.CALENDAR_FACETS = new java.util.HashSet(16);
			UserAtomicType.DECIMAL_FACETS = new java.util.HashSet(16);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<LengthFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<PatternFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.STRING_FACETS.add(ikvm.@internal.ClassLiteral<PreprocessFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<PatternFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<PreprocessFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<PatternFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<MaxInclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<MaxExclusiveFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<PreprocessFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<PatternFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<MaxInclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<MaxExclusiveFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<ExplicitTimezoneFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<PreprocessFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<TotalDigitsFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<FractionDigitsFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<PatternFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<EnumerationFacetSet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<WhitespaceFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<MaxInclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<MaxExclusiveFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<AssertionFacet>.Value);
			UserAtomicType.DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<PreprocessFacet>.Value);
		}

		/// <summary>
		/// These methods forward to the interfaces' shared default implementations.
		/// </summary>
		public virtual net.sf.saxon.om.Genre getGenre()
		{
			return net.sf.saxon.type.AtomicType.__DefaultMethods.getGenre(this);
		}

		public virtual bool isTrueItemType()
		{
			return net.sf.saxon.type.ItemType.__DefaultMethods.isTrueItemType(this);
		}

		public virtual java.util.Optional explainMismatch(net.sf.saxon.om.Item item, TypeHierarchy th)
		{
			return net.sf.saxon.type.AtomicType.__DefaultMethods.explainMismatch(this, item, th);
		}

		/// <summary>
		/// These explicit interface members forward to the public methods of the same name, which
		/// return narrower types.
		/// </summary>
		net.sf.saxon.om.AtomicSequence net.sf.saxon.type.SimpleType.getTypedValue(java.lang.CharSequence value, NamespaceResolver resolver, ConversionRules rules)
		{
			return this.getTypedValue(value, resolver, rules);
		}

		java.lang.Iterable net.sf.saxon.type.PlainType.getPlainMemberTypes()
		{
			return this.getPlainMemberTypes();
		}

		net.sf.saxon.type.ItemType net.sf.saxon.type.ItemType.getPrimitiveItemType()
		{
			return this.getPrimitiveItemType();
		}

		net.sf.saxon.type.PlainType net.sf.saxon.type.ItemType.getAtomizedItemType()
		{
			return this.getAtomizedItemType();
		}
	

		private static java.util.Set STRING_FACETS;

		private static java.util.Set BOOLEAN_FACETS;

		private static java.util.Set ORDERED_FACETS;

		private static java.util.Set CALENDAR_FACETS;

		private static java.util.Set DECIMAL_FACETS;

		/// <summary>
		/// Null until isNamespaceSensitive first completes.
		/// </summary>
		private java.lang.Boolean namespaceSensitive;

		/// <summary>
		/// Converter stored by getStringConverter; it is not tied to any particular rules instance.
		/// </summary>
		private net.sf.saxon.type.StringConverter stringConverter;

		/// <summary>
		/// Bytecode validator, which is valid only together with the rules instance held in
		/// compiledConversionRules.
		/// </summary>
		private com.weldelia.ee.bytecode.simtype.AtomicTypeValidator compiledValidator;

		private net.sf.saxon.lib.ConversionRules compiledConversionRules;

		/// <summary>
		/// Counts validateContent calls that reach the compile check.
		/// </summary>
		private int counter;

		/// <summary>
		/// Count at which compilation is attempted; it becomes int.MaxValue after a compile
		/// failure.
		/// </summary>
		private int thresholdForCompilation;

		/// <summary>
		/// Once true, validateContent skips compilation and uses the interpretive path.
		/// </summary>
		private bool uncompilable;
	}
}
