/*
 * Models a user-defined simple type in a compiled schema: it keeps the type's own facets, merges
 * them with facets inherited along the base-type chain, and uses the merged list to check values,
 * normalize whitespace and preprocess text. Compilation goes through elaborate, which converts
 * range facets and merges enumeration and pattern facets, and validate, which checks the base
 * type; both keep their progress in the shared validation status so repeated or cyclic calls stop
 * early. At run time, atomize and checkAgainstFacets use the cached extended facet list.
 * isTypeDerivationOK walks the base chain to decide whether one type may stand for another, and
 * serialize writes the type and its facets out as a simpleType element.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using ikvm.lang;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.schema
{
	[Implements(new string[] { "net.sf.saxon.type.SimpleType", "com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.SerializableSchemaComponent" })]
	[System.Serializable]
	public abstract class UserSimpleType : UserDefinedType, Serializable.__Interface, SchemaComponent, SchemaType, SimpleType, UserSchemaComponent, SerializableSchemaComponent
	{
		// Facets declared directly on this type; mergeEnumerationFacets edits this list in place,
		// and getLocalFacetList hands out the same list object.
		[Signature("Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		private List facetList;
		// Lazily built cache of local plus inherited facets; once filled it is never rebuilt here,
		// so facets added to facetList afterwards do not appear in it.
		[Signature("Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		private List extendedFacetList;
		private SchemaComponent contextComponent;
		// Set once from the class's assertion status; when false, getBuiltInBaseType throws
		// AssertionError instead of running off a null base.
		internal static bool AssertionsDisabled;

		static UserSimpleType()
		{
			UserSimpleType.AssertionsDisabled = !ClassLiteral<UserSimpleType>.Value.desiredAssertionStatus();
		}

		[HideFromReflection]
		public abstract bool isNamespaceSensitive();

		[HideFromReflection]
		public abstract AtomicSequence getTypedValue(CharSequence value, NamespaceResolver resolver, ConversionRules rules);

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal abstract void serializeVariety(SchemaModelSerializer sms);

		[HideFromReflection]
		public abstract bool isBuiltInType();

		[HideFromReflection]
		public abstract ValidationFailure validateContent(CharSequence value, NamespaceResolver resolver, ConversionRules rules);

		[SpecialName]
		protected internal static void InitializeClassState()
		{
		}

		// Returns null when d may be used where b is expected, or else a message saying why not.
		// Checks run in order: external types fail, identity succeeds, a disallowed restriction
		// bit fails, a base that forbids restriction fails, and a base equal to b by identity or
		// fingerprint succeeds. Otherwise the test recurses up the base chain, allows a list or
		// union type under AnySimpleType, and finally tries each member of a facet-free union b.
		public static string isTypeDerivationOK(SimpleType d, SchemaType b, int derivation)
		{
			if (((SchemaType)d).isExternalType())
			{
				return "External types cannot be used in schema validation";
			}
			if (d == b)
			{
				return null;
			}
			// Bit 1 of derivation is the restriction bit, as the message shows; when it is set,
			// every d other than b itself fails.
			if ((derivation & 1) != 0)
			{
				return "Simple type derivation is not OK: 'restriction' is in the set of disallowed derivations";
			}
			SchemaType baseType = ((SchemaType)d).getBaseType();
			if (baseType != null && !baseType.allowsDerivation(1))
			{
				return new StringBuilder().append("Simple type derivation is not OK: the base type of type ").append(((SchemaType)d).getDescription()).append(" does not allow derivation by restriction").ToString();
			}
			// Fingerprints are compared as well as references, so two distinct objects for the
			// same named type still count as equal.
			if (baseType == b || baseType.getFingerprint() == b.getFingerprint())
			{
				return null;
			}
			string result = null;
			if (baseType != AnyType.getInstance())
			{
				if (baseType is SimpleType)
				{
					// Recursing on the base means a chain d to c to b succeeds at the second
					// level; a failure keeps its message in result so it can be appended to the
					// final error.
					result = UserSimpleType.isTypeDerivationOK((SimpleType)baseType, b, derivation);
					if (result == null)
					{
						return null;
					}
				}
				else
				{
					try
					{
						// A complex base is checked by the complex-type rules, which report
						// failure by throwing; that exception's message becomes the reason.
						UserComplexType.checkTypeDerivation((net.sf.saxon.type.ComplexType)baseType, b, derivation);
						return null;
					}
					catch (SchemaException ex)
					{
						result = Throwable.instancehelper_getMessage(ex);
					}
				}
			}
			if ((d.isListType() || d.isUnionType()) && b == AnySimpleType.getInstance())
			{
				return null;
			}
			if (b.isSimpleType())
			{
				SimpleType simpleType = (SimpleType)b;
				if (simpleType.isUnionType())
				{
					if (simpleType != ErrorType.getInstance())
					{
						UserUnionType userUnionType = (UserUnionType)simpleType;
						// A union restricted by facets of its own is skipped, so d must then match
						// the union itself rather than just one of its members.
						if (userUnionType.getExtendedFacetList().isEmpty())
						{
							Iterator iterator = userUnionType.getMemberTypeReferences().iterator();
							while (iterator.hasNext())
							{
								TypeReference typeReference = (TypeReference)iterator.next();
								SimpleType simpleType2 = (SimpleType)typeReference.getTarget();
								result = UserSimpleType.isTypeDerivationOK(d, simpleType2, derivation);
								if (result == null)
								{
									return null;
								}
							}
						}
					}
				}
			}
			StringBuilder stringBuilder = new StringBuilder().append("Type ").append(((SchemaType)d).getDescription()).append(" is not validly derived from type ").append(b.getDescription());
			string text3 = "";
			// The inner reason is appended only when it does not already contain the standard
			// phrase, which stops the same sentence from nesting once for every level of
			// recursion.
			if (result != null && !java.lang.String.instancehelper_contains(result, " is not validly derived from type "))
			{
				text3 = new StringBuilder().append(". ").append(result).ToString();
			}
			return stringBuilder.append(text3).ToString();
		}

		// Compares exact runtime classes, so a subclass of the requested facet class does not
		// match; local facets come first in the extended list, so a local facet wins over an
		// inherited one.
		public virtual Facet getFacet(Class name)
		{
			Iterator iterator = this.getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (java.lang.Object.instancehelper_getClass(facet) == name)
				{
					return facet;
				}
			}
			return null;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		public override bool validate(SchemaCompiler compiler)
		{
			// Status 2 is set before the base type is validated. A cycle of base types then ends
			// by returning true here instead of recursing forever. Statuses 3 and 4 mean the work
			// was done earlier; status 4 means it failed.
			switch (this.getValidationStatus())
			{
			case 3:
				return true;
			case 4:
				return false;
			case 2:
				return true;
			}
			this.setValidationStatus(2);
			// Types with a fingerprint below 1023 are marked valid at once, without any base-type
			// checks.
			if (this.getFingerprint() < 1023)
			{
				this.setValidationStatus(3);
				return true;
			}
			SchemaType baseType = this.getBaseType();
			if (baseType == null)
			{
				// A type with no base is given a reference that points at AnySimpleType, so later
				// walks of the base chain always find a parent.
				TypeReference typeReference = new TypeReference(573, this.getConfiguration(), this);
				typeReference.setTarget(AnySimpleType.getInstance());
				this.setBaseTypeReference(typeReference);
			}
			else
			{
				// The base's own result is ignored here; only a base that is not simple at all
				// marks this type as failed (status 4).
				if (baseType is UserSimpleType)
				{
					((UserSimpleType)baseType).validate(compiler);
				}
				else
				{
					if (!baseType.isSimpleType())
					{
						string message = new StringBuilder().append("The base type of the simple type ").append(this.getDescription()).append(" is not a simple type").ToString();
						compiler.error(message, this);
						this.setValidationStatus(4);
						return false;
					}
				}
			}
			this.setValidationStatus(3);
			return true;
		}

		// Steps up the base chain from the parent and stops at the first type whose fingerprint is
		// 1023 or less, so this type itself is never returned.
		public virtual SchemaType getBuiltInBaseType()
		{
			SchemaType result = this;
			do
			{
				result = result.getBaseType();
				if (!UserSimpleType.AssertionsDisabled && result == null)
				{
					throw new AssertionError();
				}
			}
			while (result.getFingerprint() > 1023);
			return result;
		}

		[Signature("()Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		public virtual List getExtendedFacetList()
		{
			if (this.extendedFacetList != null)
			{
				return this.extendedFacetList;
			}
			// Built on the first call from the local facets plus the base's extended list, which
			// in turn fills the base's cache recursively.
			this.extendedFacetList = this.addInheritedFacets(this.facetList);
			return this.extendedFacetList;
		}

		[Signature("(Lnet/sf/saxon/om/AtomicSequence;Ljava/lang/CharSequence;Ljava/util/List<Lcom/weldelia/schema/Facet;>;Lnet/sf/saxon/lib/ConversionRules;)Lnet/sf/saxon/type/ValidationFailure;")]
		public virtual ValidationFailure checkAgainstFacets(AtomicSequence primitiveValue, CharSequence lexicalValue, List facets, ConversionRules rules)
		{
			StringValue stringValue = null;
			Iterator iterator = facets.iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (facet is PatternFacet)
				{
					// The normalized string is built once and reused for every pattern facet. If
					// the lexical form is null, the typed value's string is used instead.
					if (stringValue == null)
					{
						if (lexicalValue.ToObject() == null)
						{
							stringValue = StringValue.makeStringValue(primitiveValue.getStringValueCS());
						}
						else
						{
							// Patterns are matched against the whitespace-normalized lexical form.
							// For a string-typed value, the normalized text is also written back
							// into that value, so the caller's value changes.
							stringValue = StringValue.makeStringValue(this.applyWhitespaceNormalization(lexicalValue));
							if (primitiveValue is StringValue)
							{
								((StringValue)primitiveValue).setStringValueCS(stringValue.getStringValueCS());
							}
						}
					}
					if (!facet.testAtomicValue(stringValue))
					{
						string facetValue = "";
						if (facet.getValue() != null)
						{
							facetValue = new StringBuilder().append(Err.wrap(facet.getValue(), 4)).append(' ').ToString();
						}
						string message = new StringBuilder().append("Value ").append(Err.wrap(stringValue.getStringValue(), 4)).append(" contravenes the pattern facet ").append(facetValue).append("of the type ").append(this.getDescription()).ToString();
						if (facet.getMessage() != null)
						{
							message = new StringBuilder().append(message).append(". ").append(facet.getMessage()).ToString();
						}
						ValidationFailure validationFailure = new ValidationFailure(message);
						validationFailure.setConstraintReference(1, "cvc-pattern-valid", "1");
						validationFailure.setErrorCode("FORG0001");
						return validationFailure;
					}
				}
				else if (facet is AssertionFacet)
				{
					if (primitiveValue is AtomicValue)
					{
						AtomicValue atomicValue = (AtomicValue)primitiveValue;
						if (!((AssertionFacet)facet).testAtomicValue(atomicValue, rules))
						{
							string facetValue = "";
							if (facet.getValue() != null)
							{
								facetValue = new StringBuilder().append(Err.wrap(facet.getValue(), 4)).append(' ').ToString();
							}
							// displayValue cuts long values short, so a 40-character value appears
							// as its first 30 characters followed by "...".
							string message = new StringBuilder().append("Value ").append(Err.wrap(displayValue(atomicValue), 4)).append(" contravenes the ").append(facet.getName()).append(" facet ").append(facetValue).append("of the type ").append(this.getDescription()).ToString();
							if (facet.getMessage() != null)
							{
								message = new StringBuilder().append(message).append(". ").append(facet.getMessage()).ToString();
							}
							ValidationFailure validationFailure = new ValidationFailure(message);
							validationFailure.setConstraintReference(1, "cvc-simple-type", "1");
							validationFailure.setErrorCode("FORG0001");
							return validationFailure;
						}
					}
					else if (!((AssertionFacet)facet).testListValue(primitiveValue, rules))
					{
						string facetValue = "";
						if (facet.getValue() != null)
						{
							facetValue = new StringBuilder().append(Err.wrap(facet.getValue(), 4)).append(' ').ToString();
						}
						string message = new StringBuilder().append("Value ").append(Err.wrap(displayValue(primitiveValue), 4)).append(" contravenes the ").append(facet.getName()).append(" facet ").append(facetValue).append("of the type ").append(this.getDescription()).ToString();
						if (facet.getMessage() != null)
						{
							message = new StringBuilder().append(message).append(". ").append(facet.getMessage()).ToString();
						}
						ValidationFailure validationFailure = new ValidationFailure(message);
						validationFailure.setConstraintReference(1, "cvc-simple-type", "1");
						validationFailure.setErrorCode("FORG0001");
						return validationFailure;
					}
				}
				else if (primitiveValue is AtomicValue)
				{
					AtomicValue atomicValue = (AtomicValue)primitiveValue;
					if (!facet.testAtomicValue(atomicValue))
					{
						string facetValue = "";
						if (facet.getValue() != null)
						{
							facetValue = new StringBuilder().append(Err.wrap(facet.getValue(), 4)).append(' ').ToString();
						}
						string message = new StringBuilder().append("Value ").append(Err.wrap(displayValue(atomicValue), 4)).append(" contravenes the ").append(facet.getName()).append(" facet ").append(facetValue).append("of the type ").append(this.getDescription()).ToString();
						if (facet.getMessage() != null)
						{
							message = new StringBuilder().append(message).append(". ").append(facet.getMessage()).ToString();
						}
						ValidationFailure validationFailure = new ValidationFailure(message);
						validationFailure.setConstraintReference(1, "cvc-simple-type", "1");
						validationFailure.setErrorCode("FORG0001");
						return validationFailure;
					}
				}
				else if (!facet.testListValue(primitiveValue))
				{
					string facetValue = "";
					if (facet.getValue() != null)
					{
						facetValue = new StringBuilder().append(Err.wrap(facet.getValue(), 4)).append(' ').ToString();
					}
					string message = new StringBuilder().append("Value ").append(Err.wrap(displayValue(primitiveValue), 4)).append(" contravenes the ").append(facet.getName()).append(" facet ").append(facetValue).append("of the type ").append(this.getDescription()).ToString();
					if (facet.getMessage() != null)
					{
						message = new StringBuilder().append(message).append(". ").append(facet.getMessage()).ToString();
					}
					ValidationFailure validationFailure = new ValidationFailure(message);
					validationFailure.setConstraintReference(1, "cvc-simple-type", "1");
					validationFailure.setErrorCode("FORG0001");
					return validationFailure;
				}
			}
			return null;
		}

		// Adds to the local list only; if getExtendedFacetList has already been called, its cached
		// result will not include this facet.
		public virtual void addFacet(Facet facet)
		{
			this.facetList.add(facet);
		}

		[Signature("(Lnet/sf/saxon/type/BuiltInAtomicType;Lnet/sf/saxon/Configuration;)Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		private static List getExtendedFacetList(BuiltInAtomicType type, Configuration config)
		{
			ArrayList arrayList = new ArrayList(4);
			int primitiveType = type.getPrimitiveType();
			int fingerprint = type.getFingerprint();
			if (primitiveType == 533)
			{
				IntegerValue minInclusive = IntegerValue.getMinInclusive(type);
				if (minInclusive != null)
				{
					MinInclusiveFacet minInclusiveFacet = new MinInclusiveFacet();
					minInclusiveFacet.setRequiredValue(minInclusive);
					arrayList.add(minInclusiveFacet);
				}
				IntegerValue maxInclusive = IntegerValue.getMaxInclusive(type);
				if (maxInclusive != null)
				{
					MaxInclusiveFacet maxInclusiveFacet = new MaxInclusiveFacet();
					maxInclusiveFacet.setRequiredValue(maxInclusive);
					arrayList.add(maxInclusiveFacet);
				}
			}
			else if (primitiveType == 513)
			{
				try
				{
					PatternFacet patternFacet;
					switch (fingerprint)
					{
					case 553:
					case 554:
						// These two fingerprints fall through with no facet added.
						break;
					case 555:
						patternFacet = new PatternFacet(config);
						patternFacet.setValue("[a-zA-Z]{1,8}(-[a-zA-Z0-9]{1,8})*");
						arrayList.add(patternFacet);
						break;
					case 556:
						patternFacet = new PatternFacet(config);
						patternFacet.setValue("\\c+");
						arrayList.add(patternFacet);
						break;
					case 558:
						patternFacet = new PatternFacet(config);
						patternFacet.setValue("\\i\\c*");
						arrayList.add(patternFacet);
						break;
					case 559:
					case 560:
					case 561:
					case 563:
						// These fingerprints get two pattern facets, and a value must satisfy
						// both.
						patternFacet = new PatternFacet(config);
						patternFacet.setValue("\\i\\c*");
						arrayList.add(patternFacet);
						patternFacet = new PatternFacet(config);
						patternFacet.setValue("[\\i-[:]][\\c-[:]]*");
						arrayList.add(patternFacet);
						break;
					}
				}
				catch (SchemaException)
				{
				}
			}
			return arrayList;
		}

		[Signature("(Ljava/util/List<Lcom/weldelia/schema/Facet;>;)Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		protected internal virtual List addInheritedFacets(List localFacets)
		{
			SchemaType baseType = this.getBaseType();
			if (!(baseType is UserSimpleType))
			{
				return localFacets;
			}
			ArrayList list = new ArrayList(10);
			HashSet hashSet = new HashSet();
			Iterator iterator = localFacets.iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				list.add(facet);
				hashSet.add(facet.getName());
			}
			List list2 = ((UserSimpleType)baseType).getExtendedFacetList();
			Iterator iterator2 = list2.iterator();
			while (iterator2.hasNext())
			{
				Facet facet2 = (Facet)iterator2.next();
				if (facet2 is PatternFacet || facet2 is AssertionFacet || !hashSet.contains(facet2.getName()))
				{
					list.add(facet2);
					hashSet.add(facet2.getName());
				}
			}
			return list;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		public virtual void mergeEnumerationFacets(SchemaCompiler compiler)
		{
			bool hasEnumerations = false;
			EnumerationFacetSet enumerationFacetSet = new EnumerationFacetSet();
			PatternFacet patternFacet = null;
			ConversionRules conversionRules = this.getConfiguration().getConversionRules();
			// The rules are copied before the notation set is changed, so the configuration's
			// shared conversion rules stay as they were.
			conversionRules = conversionRules.copy();
			conversionRules.setNotationSet(compiler.getPreparedSchema());
			// The list is walked from the end so that removing the current entry never shifts an
			// entry still to be visited. For example, [enum a, pattern P1, enum b, pattern P2]
			// ends as [P2 with branch P1, set {b, a}].
			int index = this.facetList.size() - 1;
			while (index >= 0)
			{
				if (this.facetList.get(index) is EnumerationFacet)
				{
					EnumerationFacet enumerationFacet = (EnumerationFacet)this.facetList.get(index);
					SchemaType baseType = this.getBaseType();
					AtomicSequence typedValue;
					if (baseType is SimpleType)
					{
						try
						{
							typedValue = enumerationFacet.getTypedValue((SimpleType)baseType, conversionRules);
						}
						catch (SchemaException ex)
						{
							compiler.error(new StringBuilder().append("Enumeration value does not match base type. ").append(Throwable.instancehelper_getMessage(ex)).ToString(), this);
							this.setValidationStatus(4);
							return;
						}
					}
					else
					{
						typedValue = new StringValue(enumerationFacet.getValue());
					}
					// Only single-item enumeration values are checked against the other local
					// facets, and a mismatch is reported as a warning rather than an error.
					if (typedValue.getLength() == 1)
					{
						AtomicValue atomicValue = typedValue.head();
						Iterator iterator = this.facetList.iterator();
						while (iterator.hasNext())
						{
							Facet facet = (Facet)iterator.next();
							if (!(facet is EnumerationFacet) && !(facet is EnumerationFacetSet) && !(facet is WhitespaceFacet) && !facet.testAtomicValue(atomicValue))
							{
								string stringValue = atomicValue.getStringValue();
								string text5 = new StringBuilder().append("Enumeration value ").append(Err.wrap(stringValue, 4)).append(" is not a valid instance of the type: ").append("it contravenes the ").append(facet.getName()).append(" facet").ToString();
								string message = facet.getMessage();
								if (message != null)
								{
									text5 = new StringBuilder().append(text5).append(". ").append(message).ToString();
								}
								compiler.warning(text5, this);
							}
						}
					}
					enumerationFacetSet.addEnumerationValue(typedValue, enumerationFacet.getValue());
					this.facetList.remove(index);
					hasEnumerations = true;
				}
				else if (this.facetList.get(index) is PatternFacet)
				{
					if (!((PatternFacet)this.facetList.get(index)).isDoNotMerge())
					{
						if (patternFacet == null)
						{
							// The last mergeable pattern in the list is kept as the target, and
							// each earlier one becomes a branch of it and is removed.
							patternFacet = (PatternFacet)this.facetList.get(index);
						}
						else
						{
							string value = ((Facet)this.facetList.get(index)).getValue();
							patternFacet.addBranch(value);
							this.facetList.remove(index);
						}
					}
				}
				index--;
			}
			// A set is added only when at least one enumeration was found, so a type without
			// enumerations gains no empty set.
			if (hasEnumerations)
			{
				this.facetList.add(enumerationFacetSet);
			}
			SchemaType superType = this.getBaseType();
			if (superType is UserSimpleType)
			{
				((UserSimpleType)superType).mergeEnumerationFacets(compiler);
			}
		}

		public virtual bool isUnionType()
		{
			return false;
		}

		// An explicit whitespace facet decides unless it reports -1. Otherwise, atomic types with
		// primitive 513 get 2 if they derive from token, 1 if they derive from normalizedString,
		// and 0 for anything else. Union types get 0, and all other types get 2.
		public virtual int getWhitespaceAction()
		{
			int action = -1;
			Facet facet = this.getFacet(ClassLiteral<WhitespaceFacet>.Value);
			if (facet != null)
			{
				action = facet.getWhitespaceAction();
			}
			if (action != -1)
			{
				return action;
			}
			if (this is UserAtomicType && ((UserAtomicType)this).getPrimitiveType() == 513)
			{
				TypeHierarchy typeHierarchy = this.getConfiguration().getTypeHierarchy();
				// In the XSD type hierarchy token is itself a subtype of normalizedString, so
				// token must be tested first for its subtypes to get 2 rather than 1.
				if (typeHierarchy.isSubType((UserAtomicType)this, BuiltInAtomicType.TOKEN))
				{
					return 2;
				}
				if (typeHierarchy.isSubType((UserAtomicType)this, BuiltInAtomicType.NORMALIZED_STRING))
				{
					return 1;
				}
				return 0;
			}
			if (this.isUnionType())
			{
				return 0;
			}
			return 2;
		}

		public virtual CharSequence applyWhitespaceNormalization(CharSequence value)
		{
			return Whitespace.applyWhitespaceNormalization(this.getWhitespaceAction(), value);
		}

		// Shortens values for error messages: strings longer than 30 characters are cut to 30 and
		// followed by "...".
		private static string displayValue(AtomicSequence val)
		{
			string text = val.getStringValue();
			if (java.lang.String.instancehelper_length(text) > 30)
			{
				text = new StringBuilder().append(java.lang.String.instancehelper_substring(text, 0, 30)).append("...").ToString();
			}
			return text;
		}

		// Wraps the type as an anonymous function item of arity 1 whose calls are handled by
		// SimpleTypeFunctionCallable.
		public static net.sf.saxon.om.FunctionItem getComponentAsFunction(SimpleType type)
		{
			SimpleTypeFunctionCallable callable = new SimpleTypeFunctionCallable(type);
			return new CallableFunctionItem((StructuredQName)null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public UserSimpleType()
		{
			// The initial empty list lets addFacet work before any setFacetList call.
			this.facetList = new ArrayList(10);
		}

		public sealed override bool isSimpleType()
		{
			return true;
		}

		public override bool isAtomicType()
		{
			return false;
		}

		public override bool isIdType()
		{
			return false;
		}

		public override bool isIdRefType()
		{
			return false;
		}

		public virtual bool isListType()
		{
			return false;
		}

		public virtual SchemaComponent getContextComponent()
		{
			return this.contextComponent;
		}

		public virtual void setContextComponent(SchemaComponent contextComponent)
		{
			this.contextComponent = contextComponent;
		}

		// Builds the braced expanded-name form, so namespace ns and name t give Q{ns}t, and an
		// empty namespace gives Q{}t.
		public override string getEQName()
		{
			return new StringBuilder().append("Q{").append(this.getTargetNamespace()).append("}").append(this.getName()).ToString();
		}

		[Signature("(Ljava/util/List<Lcom/weldelia/schema/Facet;>;)V")]
		public virtual void setFacetList(List facetList)
		{
			this.facetList = facetList;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void convertFacetValues()
		{
			Iterator iterator = this.facetList.iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (facet is ValueRangeFacet)
				{
					((ValueRangeFacet)facet).convertToTargetType((SimpleType)this.getBaseType(), this.getConfiguration());
				}
			}
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public override void checkTypeDerivationIsOK(SchemaType type, int block)
		{
			// Turns the message-or-null result of isTypeDerivationOK into an exception; a null
			// result means success and returns normally.
			string text = UserSimpleType.isTypeDerivationOK(this, type, block);
			if (text != null)
			{
				string text2 = text;
				throw new SchemaException(text2);
			}
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void analyzeContentExpression(Expression expression, int kind, StaticContext env)
		{
			BuiltInAtomicType.analyzeContentExpression(this, expression, env, kind);
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override AtomicSequence atomize(NodeInfo node)
		{
			// A nilled node has no content, so it atomizes to an empty sequence without being
			// parsed.
			if (node.isNilled())
			{
				return new AtomicArray(EmptyIterator.emptyIterator());
			}
			try
			{
				CharSequence charSequence = ((Item)node).getStringValueCS();
				// A namespace resolver is built from the node only when the type's values depend
				// on namespaces; otherwise null is passed.
				NamespaceResolver namespaceResolver = (!this.isNamespaceSensitive()) ? null : new InscopeNamespaceResolver(node);
				ConversionRules conversionRules = this.getConfiguration().getConversionRules();
				return this.getTypedValue(charSequence, namespaceResolver, conversionRules);
			}
			catch (ValidationException ex)
			{
				string message = new StringBuilder().append("Internal error: value doesn't match its type annotation. ").append(Throwable.instancehelper_getMessage(ex)).ToString();
				throw new XPathException(message);
			}
		}

		[Signature("()Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		public virtual List getLocalFacetList()
		{
			// Returns the live list, so edits made by the caller change this type's local facets
			// directly.
			return this.facetList;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.ValidationException"
		})]
		public virtual CharSequence preprocess(CharSequence input)
		{
			// Runs every preprocess facet in extended-list order, with each one receiving the
			// previous one's output; input with no such facets is returned unchanged.
			CharSequence result = input;
			Iterator iterator = this.getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (facet is PreprocessFacet)
				{
					PreprocessFacet preprocessFacet = (PreprocessFacet)facet;
					result = preprocessFacet.preprocess(result);
				}
			}
			return result;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.ValidationException"
		})]
		public virtual CharSequence postprocess(CharSequence input)
		{
			// Applies the postprocess step of the same facets in the same order as preprocess.
			CharSequence result = input;
			Iterator iterator = this.getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (facet is PreprocessFacet)
				{
					PreprocessFacet preprocessFacet = (PreprocessFacet)facet;
					result = preprocessFacet.postprocess(result);
				}
			}
			return result;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public override void elaborate(SchemaCompiler compiler)
		{
			// Runs only from status 0. Ending at status 3 means both a later elaborate and a later
			// validate return at once.
			if (this.getValidationStatus() == 0)
			{
				// The base is elaborated first so that its facets are already converted and merged
				// before this type relies on them.
				if (this.getBaseType() is UserSchemaComponent)
				{
					((UserSchemaComponent)this.getBaseType()).elaborate(compiler);
				}
				Iterator iterator = this.facetList.iterator();
				while (iterator.hasNext())
				{
					Facet facet = (Facet)iterator.next();
					if (facet is ValueRangeFacet)
					{
						((ValueRangeFacet)facet).convertToTargetType((SimpleType)this.getBuiltInBaseType(), this.getConfiguration());
					}
				}
				// Merging comes after range conversion, and the merge also recurses into the base
				// type.
				this.mergeEnumerationFacets(compiler);
				this.setValidationStatus(3);
			}
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			string id = serializer.getId(this, true);
			serializer.startElement("simpleType");
			serializer.emitAttribute("id", id);
			// Anonymous types get neither a name nor a target namespace attribute, and an empty
			// namespace is left out.
			if (!this.isAnonymousType())
			{
				serializer.emitAttribute("name", this.getName());
				if (java.lang.String.instancehelper_length(this.getTargetNamespace()) != 0)
				{
					serializer.emitAttribute("targetNamespace", this.getTargetNamespace());
				}
			}
			serializer.emitAttribute("base", serializer.getTypeLink(this.getBaseType()));
			// Each set bit adds one token, separated by spaces; for example, finalProhibitions 9
			// (bits 1 and 8) gives "restriction list".
			if (this.finalProhibitions != 0)
			{
				string text = "";
				if ((this.finalProhibitions & 1) != 0)
				{
					text = new StringBuilder().append((java.lang.String.instancehelper_length(text) != 0) ? " " : "").append("restriction").ToString();
				}
				if ((this.finalProhibitions & 8) != 0)
				{
					text = new StringBuilder().append(text).append((java.lang.String.instancehelper_length(text) != 0) ? " " : "").append("list").ToString();
				}
				if ((this.finalProhibitions & 4) != 0)
				{
					text = new StringBuilder().append(text).append((java.lang.String.instancehelper_length(text) != 0) ? " " : "").append("union").ToString();
				}
				serializer.emitAttribute("final", text);
			}
			// The variety is written before the facets, so facet elements follow it inside
			// simpleType.
			this.serializeVariety(serializer);
			bool enumerationWritten = false;
			Iterator iterator = this.getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				// Only the first enumeration set is written; because local facets come first in
				// the extended list, a local set is written in preference to an inherited one.
				if (facet is EnumerationFacetSet)
				{
					if (enumerationWritten)
					{
						continue;
					}
					enumerationWritten = true;
				}
				facet.serializeFacet(serializer);
			}
			serializer.endElement();
		}

		public override net.sf.saxon.om.FunctionItem getComponentAsFunction()
		{
			return UserSimpleType.getComponentAsFunction((SimpleType)this);
		}

		// Gives other classes in the assembly access to the private built-in facet builder.
		internal static List GetBuiltInFacetList(BuiltInAtomicType type, Configuration config)
		{
			return UserSimpleType.getExtendedFacetList(type, config);
		}

		[HideFromJava]
		public static implicit operator Serializable(UserSimpleType obj)
		{
			return Serializable.Cast(obj);
		}

		[HideFromJava]
		protected UserSimpleType(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
