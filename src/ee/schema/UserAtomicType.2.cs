/*
 * Represents a user-defined atomic simple type. It answers type-hierarchy questions by delegating
 * to its base type or primitive item type, checks during schema validation that every declared
 * facet suits the type's primitive family, and validates or converts lexical strings. Lexical
 * checks normally go through a StringConverter cached on the instance. validateContent also counts
 * its calls, and once the count reaches a configured threshold it may ask a compiler service for a
 * bytecode validator, then reuses that validator while the same ConversionRules object is passed.
 * Namespace sensitivity and the converter are computed lazily and cached. The allowed-facet sets
 * are built once in the static constructor.
 */
using System;

namespace com.weldelia.ee.schema
{
	[global::IKVM.Attributes.ImplementsAttribute(new string[] { "net.sf.saxon.type.AtomicType" })]
	public class UserAtomicType : global::com.weldelia.ee.schema.UserSimpleType, global::net.sf.saxon.type.AtomicType
	{
		// Bytecode compilation is allowed only when the built-in base type is not namespace
		// sensitive and no PreprocessFacet is attached. validateContent asks this while no
		// validator is compiled and stores the negated answer in uncompilable.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool isCompilable()
		{
			return !((net.sf.saxon.type.BuiltInAtomicType)this.getBuiltInBaseType()).isNamespaceSensitive() && this.getFacet(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PreprocessFacet>.Value) == null;
		}
		
		// Anonymous types report a null name, so callers must be ready for null rather than a
		// generated name.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual global::net.sf.saxon.om.StructuredQName getTypeName()
		{
			if (this.isAnonymousType()) {
				return null;
			}
			return this.getStructuredQName();
		}
		// Recurses up through atomic base types; when the base is not atomic, this type's own
		// fingerprint is taken as the primitive.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int getPrimitiveType()
		{
			net.sf.saxon.type.SchemaType schemaType = this.getBaseType();
			if (schemaType.isAtomicType()) {
				return ((net.sf.saxon.type.AtomicType) schemaType).getPrimitiveType();
			}
			return this.getFingerprint();
		}
		
		// Both counter and uncompilable start clear. The default threshold of 100 is overwritten
		// at once by the configuration property, which must hold an Integer for the cast to
		// succeed.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public UserAtomicType(com.weldelia.config.EnterpriseConfiguration config)
		{
			this.counter = 0;
			this.thresholdForCompilation = 100;
			this.uncompilable = false;
			this.setConfiguration(config);
			this.thresholdForCompilation = ((java.lang.Integer) config.getConfigurationProperty("http://saxon.sf.net/feature/thresholdForCompilingTypes")).intValue();
		}
		
		// A plain base type supplies the primitive item type; any other base makes this type its
		// own primitive.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.AtomicType getPrimitiveItemType()
		{
			try {
				net.sf.saxon.type.ItemType baseType = (net.sf.saxon.type.ItemType) this.getBaseType();
				if (baseType.isPlainType()) {
					return (net.sf.saxon.type.AtomicType) baseType.getPrimitiveItemType();
				}
				return this;
			} catch (System.Exception ex) {
				// Turns the caught exception into a Java ClassCastException, or null when it is
				// some other kind; those other kinds are rethrown unchanged.
				java.lang.ClassCastException cce = global::IKVM.Runtime.ByteCodeHelper.MapException<java.lang.ClassCastException>(ex, global::IKVM.Runtime.ByteCodeHelper.MapFlags.None);
				if (cce == null) {
					throw;
				}
				// A ClassCastException is tolerated when the base is the AnySimpleType singleton
				// or this type's own fingerprint is primitive; otherwise a message goes to
				// standard error and the exception is rethrown.
				if ((object) this.getBaseType() == (object) net.sf.saxon.type.AnySimpleType.getInstance()) {
					return this;
				}
				if (net.sf.saxon.type.Type.isPrimitiveAtomicType(this.getFingerprint())) {
					return this;
				}
				this.getConfiguration().getStandardErrorOutput().println(new java.lang.StringBuilder().append("Internal failure on type ").append(this.getDescription()).toString());
				throw cce;
			}
		}
		
		// Builds the converter on first use and caches it in stringConverter for later calls.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules rules)
		{
			if (this.stringConverter == null) {
				net.sf.saxon.type.StringConverter converter;
				// Fingerprint 513 chooses between the two string-subtype converters, depending on
				// whether the built-in base is exactly STRING.
				if (((net.sf.saxon.type.AtomicType) this.getPrimitiveItemType()).getFingerprint() == 513) {
					if (this.getBuiltInBaseType() == net.sf.saxon.type.BuiltInAtomicType.STRING) {
						converter = new net.sf.saxon.type.StringConverter.StringToStringSubtype(rules, this);
					} else {
						converter = new net.sf.saxon.type.StringConverter.StringToDerivedStringSubtype(rules, this);
					}
				} else {
					// Any other primitive reuses that primitive's converter and chains a
					// DownCastingConverter to it, so parsing to the primitive is followed by a
					// check against this type.
					net.sf.saxon.type.StringConverter parentConverter = this.getPrimitiveItemType().getStringConverter(rules);
					net.sf.saxon.type.Converter.DownCastingConverter down = new net.sf.saxon.type.Converter.DownCastingConverter((net.sf.saxon.type.PlainType) this, rules);
					converter = new net.sf.saxon.type.StringConverter.StringToNonStringDerivedType(parentConverter, down);
				}
				// A converter built for a ValidationContext that carries validation parameters is
				// returned without being cached, so it is never handed out to later calls that use
				// other rules.
				if (rules is com.weldelia.ee.validate.ValidationContext && ((com.weldelia.ee.validate.ValidationContext) rules).hasValidationParams()) {
					return converter;
				}
				this.stringConverter = converter;
			}
			return this.stringConverter;
		}
		
		// Walks the base chain while the fingerprint is above 1023, stepping from complex types to
		// their simple content type. The answer is true only when the first fingerprint at or
		// below 1023 is 530 or 531. Example: a type with fingerprint 2000 deriving from one with
		// 1500, which derives from 531, takes two steps and returns true.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool isNamespaceSensitive()
		{
			global::java.lang.Boolean nss = this.namespaceSensitive;
			if (nss == null) {
				net.sf.saxon.type.SimpleType baseType = this;
				int fp = baseType.getFingerprint();
				while (fp > 1023) {
					net.sf.saxon.type.SchemaType parent = baseType.getBaseType();
					if (parent is net.sf.saxon.type.ComplexType) {
						try {
							baseType = ((net.sf.saxon.type.ComplexType)parent).getSimpleContentType();
						} catch (net.sf.saxon.type.MissingComponentException) {
							// An unresolved simple content type answers true without caching, so a
							// later call walks the chain again.
							return true;
						}
					} else {
						baseType = (net.sf.saxon.type.SimpleType) parent;
					}
					fp = baseType.getFingerprint();
				}
				this.namespaceSensitive = nss = global::java.lang.Boolean.valueOf(fp == 530 || fp == 531);
			}
			return nss.booleanValue();
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string toString()
		{
			return this.getStructuredQName().getEQName();
		}
		
		// The set holds this type alone, since an atomic type is its own only plain member.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("()Ljava/util/Set<+Lnet/sf/saxon/type/PlainType;>;")]
		public virtual global::java.util.Set getPlainMemberTypes()
		{
			return global::java.util.Collections.singleton(this);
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
		
		// Delegates to the base type and may throw MissingComponentException when that base is
		// unresolved.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public override bool isIdType()
		{
			return this.getBaseType().isIdType();
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public override bool isIdRefType()
		{
			return this.getBaseType().isIdRefType();
		}
		
		public override bool isBuiltInType()
		{
			return false;
		}
		
		public virtual bool isPrimitiveType()
		{
			return false;
		}
		
		// Both the UType and the ordering answer come from the primitive item type, so derived
		// facets never change them.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.UType getUType()
		{
			return this.getPrimitiveItemType().getUType();
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool isOrdered(bool optimistic)
		{
			return this.getPrimitiveItemType().isOrdered(optimistic);
		}
		
		public virtual bool isAbstract()
		{
			return false;
		}
		
		// Runs the inherited checks first and stops at their first failure.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override bool validate(SchemaCompiler compiler)
		{
			if (!base.validate(compiler)) {
				return false;
			}
			// A base still held as a SimpleTypeDefinition is swapped for the simple type built
			// from it, before getPrimitiveItemType walks the chain below.
			if (this.getBaseType() is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition) {
				this.getBaseTypeReference().setTarget(((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition) this.getBaseType()).getSimpleType());
			}
			net.sf.saxon.type.AtomicType primItem = this.getPrimitiveItemType();
			java.util.Set allowed = null;
			// Groups primitive fingerprints into facet families. Any fingerprint not listed leaves
			// allowed null, and then every declared facet is rejected.
			switch (primItem.getFingerprint()) {
			case 513:
			case 527:
			case 528:
			case 529:
			case 530:
			case 531:
				allowed = com.weldelia.ee.schema.UserAtomicType.STRING_FACETS;
				break;
			case 514:
				allowed = com.weldelia.ee.schema.UserAtomicType.BOOLEAN_FACETS;
				break;
			case 516:
			case 517:
			case 518:
			case 633:
			case 634:
				allowed = com.weldelia.ee.schema.UserAtomicType.ORDERED_FACETS;
				break;
			case 519:
			case 520:
			case 521:
			case 522:
			case 523:
			case 524:
			case 525:
			case 526:
				allowed = com.weldelia.ee.schema.UserAtomicType.CALENDAR_FACETS;
				break;
			case 515:
			case 533:
				allowed = com.weldelia.ee.schema.UserAtomicType.DECIMAL_FACETS;
				break;
			}
			java.util.Iterator iter1 = this.getExtendedFacetList().iterator();
			while (iter1.hasNext()) {
				Facet fc = (Facet) iter1.next();
				// Membership is tested on the facet's exact runtime class. Only the first
				// unsuitable facet is reported; for example, a MinLengthFacet on a type whose
				// primitive fingerprint is 514 is not in BOOLEAN_FACETS, so it produces an error
				// and false.
				if (allowed == null || !allowed.contains(java.lang.Object.instancehelper_getClass(fc))) {
					compiler.error(new java.lang.StringBuilder().append("The ").append(fc.getName()).append(" facet is not applicable to types derived from ").append(primItem.getDisplayName()).toString(), this);
					return false;
				}
			}
			return true;
		}
		
		// Only atomic values match, and their item type must be a subtype of this type; the
		// TypeHierarchy argument is not consulted.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			return item is net.sf.saxon.value.AtomicValue && net.sf.saxon.type.Type.isSubType(((net.sf.saxon.value.AtomicValue) item).getItemType(), this);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.ValidationFailure validateContent(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules)
		{
			// The compiled validator is used only when the rules object is the very one it was
			// compiled with (reference comparison). With other rules, the call falls through to
			// counting and the converter path.
			if (this.compiledValidator != null) {
				if (rules == this.compiledConversionRules) {
					return this.compiledValidator.validate(value);
				}
			} else if (!this.uncompilable) {
				this.uncompilable = !this.isCompilable();
			}
			if (!this.uncompilable) {
				// The counter is read before it is incremented. With a threshold of 100, calls 1
				// to 100 see counts 0 to 99, and the first compile attempt happens on call 101.
				int cnt = this.counter;
				this.counter = cnt + 1;
				if (cnt >= this.thresholdForCompilation) {
					com.weldelia.config.EnterpriseConfiguration config = this.getConfiguration();
					// Without the licensed feature or the generateByteCode property, the type is
					// marked uncompilable and is never considered for compilation again.
					if (config.isLicensedFeature(1) && config.getBooleanProperty("http://saxon.sf.net/feature/generateByteCode")) {
						try {
							// The rules are recorded together with the validator. A null result
							// falls through to the converter path, leaving uncompilable clear, so
							// the next call tries to compile again.
							this.compiledValidator = new com.weldelia.ee.bytecode.util.CompilerService(config, 50).compileAtomicValidator(this, rules);
							this.compiledConversionRules = rules;
							if (this.compiledValidator != null) {
								if (config.getBooleanProperty("http://saxon.sf.net/feature/debugByteCode")) {
									config.getLogger().info(new java.lang.StringBuilder().append("Compiled bytecode for type ").append(this.getDescription()).toString());
								}
								return this.compiledValidator.validate(value);
							}
						} catch (global::com.weldelia.ee.bytecode.util.CannotCompileException e) {
							// A CannotCompileException stops all further attempts by raising the
							// threshold to the int maximum and setting uncompilable. An
							// unrecoverable one also prints its stack trace and, when assertions
							// are enabled, throws AssertionError.
							this.thresholdForCompilation = 2147483647;
							this.uncompilable = true;
							if (!e.isRecoverable()) {
								java.lang.Throwable.instancehelper_printStackTrace(e);
								if (!assertionsDisabled) {
									throw new java.lang.AssertionError();
								}
							}
						}
					} else {
						this.uncompilable = true;
					}
				}
			}
			// Interpretive path: the cached or freshly built converter, given a namespace resolver
			// when the type needs one.
			net.sf.saxon.type.StringConverter converter = this.getStringConverter(rules);
			if (this.isNamespaceSensitive()) {
				// Namespace-sensitive types cannot be checked without a resolver, so a null
				// resolver is rejected here rather than inside the converter.
				if (nsResolver == null) {
					throw new java.lang.UnsupportedOperationException("Cannot validate a QName without a namespace resolver");
				}
				// The converter returned by setNamespaceResolver is used in place of the cached
				// one.
				converter = (net.sf.saxon.type.StringConverter) converter.setNamespaceResolver(nsResolver);
			}
			return converter.validate(value);
		}
		
		// Uses the same converter path as validateContent but never the compiled validator, and
		// does not check the resolver for null. It is declared to throw ValidationException.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		public override global::net.sf.saxon.om.AtomicSequence getTypedValue(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules)
		{
			net.sf.saxon.type.StringConverter converter = this.getStringConverter(rules);
			if (!assertionsDisabled && converter == null) {
				throw new java.lang.AssertionError();
			}
			if (this.isNamespaceSensitive()) {
				converter = (net.sf.saxon.type.StringConverter) converter.setNamespaceResolver(resolver);
			}
			return converter.convertString(value).asAtomic();
		}
		
		public virtual bool isAtomizable()
		{
			return true;
		}
		
		// With no enumeration facet, the input string comes back unchanged; otherwise the
		// EnumerationFacetSet found under the EnumerationFacet class decides the result.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string getSharedInstance(string value)
		{
			com.weldelia.ee.schema.EnumerationFacetSet efs = (com.weldelia.ee.schema.EnumerationFacetSet) this.getFacet(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacet>.Value);
			if (efs == null) {
				return value;
			}
			return efs.getSharedInstance(value);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string toExportString()
		{
			return this.toString();
		}
		
		// The hash is the fingerprint, so it depends only on the type's identity in the name pool.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int hashCode()
		{
			return this.getFingerprint();
		}
		
		// A null result means the value is valid. When the built-in base type is itself derived,
		// its own checks run first and their failure is returned; then this type's extended facets
		// are checked.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.ValidationFailure validate(net.sf.saxon.value.AtomicValue primValue, java.lang.CharSequence lexicalValue, net.sf.saxon.lib.ConversionRules rules)
		{
			net.sf.saxon.type.BuiltInAtomicType prim = (net.sf.saxon.type.BuiltInAtomicType) this.getBuiltInBaseType();
			if (!prim.isPrimitiveType()) {
				net.sf.saxon.type.ValidationFailure failure = prim.validate(primValue, lexicalValue, rules);
				if (failure != null) {
					return failure;
				}
			}
			return this.checkAgainstFacets(primValue, lexicalValue, this.getExtendedFacetList(), rules);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void serializeVariety(com.weldelia.ee.schema.SchemaModelSerializer serializer)
		{
			// The primitive type is written as "#" followed by the name of the primitive item
			// type.
			serializer.emitAttribute("variety", "atomic");
			serializer.emitAttribute("primitiveType", new java.lang.StringBuilder().append("#").append(this.getPrimitiveItemType().getName()).toString());
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor visitor)
		{
			// Visits only this component; nothing below it is traversed.
			visitor.visitSchemaComponent(this);
		}
		
		// Clearing the flag lets compile attempts resume, but after a CannotCompileException the
		// raised threshold still blocks them.
		public virtual void setUncompilable(bool flag)
		{
			uncompilable = flag;
		}
		
		// Facet classes that validate accepts for the string-like fingerprint group; the four sets
		// below serve the other groups.
		private static global::java.util.Set STRING_FACETS;
		
		private static global::java.util.Set BOOLEAN_FACETS;
		
		private static global::java.util.Set ORDERED_FACETS;
		
		private static global::java.util.Set CALENDAR_FACETS;
		
		private static global::java.util.Set DECIMAL_FACETS;
		
		// Cached namespace-sensitivity result; null until isNamespaceSensitive first completes its
		// walk.
		private java.lang.Boolean namespaceSensitive;
		
		// Cached converter, left unset for contexts that carry validation parameters.
		private net.sf.saxon.type.StringConverter stringConverter;
		
		// Bytecode validator, valid only together with compiledConversionRules, the rules object
		// it was compiled for.
		private com.weldelia.ee.bytecode.simtype.AtomicTypeValidator compiledValidator;
		
		private net.sf.saxon.lib.ConversionRules compiledConversionRules;
		
		// Counts validateContent calls that reach the compile check; compared against
		// thresholdForCompilation.
		private int counter;
		
		private int thresholdForCompilation;
		
		// Once true, validateContent skips both the compilability check and compile attempts,
		// unless setUncompilable clears it.
		private bool uncompilable;
		
		internal static bool assertionsDisabled = !global::ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.UserAtomicType>.Value.desiredAssertionStatus();
		
		// PatternFacet, WhitespaceFacet, AssertionFacet and PreprocessFacet are allowed in all
		// five sets. Enumeration is allowed in all but the boolean set, and the four bounds in the
		// ordered, calendar and decimal sets. Length facets are allowed only for strings, digit
		// facets only for decimals, and ExplicitTimezoneFacet only for calendar types.
		static UserAtomicType()
		{
			STRING_FACETS = new global::java.util.HashSet(16);
			BOOLEAN_FACETS = new global::java.util.HashSet(16);
			ORDERED_FACETS = new global::java.util.HashSet(16);
			CALENDAR_FACETS = new global::java.util.HashSet(16);
			DECIMAL_FACETS = new global::java.util.HashSet(16);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.LengthFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinLengthFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxLengthFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PatternFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacetSet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.WhitespaceFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.AssertionFacet>.Value);
			STRING_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PreprocessFacet>.Value);
			BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PatternFacet>.Value);
			BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.WhitespaceFacet>.Value);
			BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.AssertionFacet>.Value);
			BOOLEAN_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PreprocessFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PatternFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacetSet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.WhitespaceFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinInclusiveFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxInclusiveFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinExclusiveFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxExclusiveFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.AssertionFacet>.Value);
			ORDERED_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PreprocessFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PatternFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacetSet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.WhitespaceFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinInclusiveFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxInclusiveFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinExclusiveFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxExclusiveFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.ExplicitTimezoneFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.AssertionFacet>.Value);
			CALENDAR_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PreprocessFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.TotalDigitsFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.FractionDigitsFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PatternFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.EnumerationFacetSet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.WhitespaceFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinInclusiveFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxInclusiveFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MinExclusiveFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.MaxExclusiveFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.AssertionFacet>.Value);
			DECIMAL_FACETS.add(ikvm.@internal.ClassLiteral<com.weldelia.ee.schema.PreprocessFacet>.Value);
		}
		
		// These explicit interface members forward to the public methods, so interface callers get
		// the same results as callers that hold the class type.
		[global::IKVM.Attributes.HideFromJava]
		global::java.lang.Iterable net.sf.saxon.type.PlainType.getPlainMemberTypes()
		{
			return this.getPlainMemberTypes();
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::net.sf.saxon.type.ItemType net.sf.saxon.type.ItemType.getPrimitiveItemType()
		{
			return this.getPrimitiveItemType();
		}
		
		[global::IKVM.Attributes.HideFromJava]
		global::net.sf.saxon.type.PlainType net.sf.saxon.type.ItemType.getAtomizedItemType()
		{
			return this.getAtomizedItemType();
		}
	}
}
