/*
 * Models a schema list simple type: a value is a whitespace-separated list of tokens, and each
 * token must be valid for an item type reached through a TypeReference. The configuration is set
 * at construction, and setItemTypeReference must be called before getItemType, elaborate,
 * validation, typed-value conversion or serialization, because each of these dereferences the
 * reference. validateContent checks each token against the item type and counts the tokens, then
 * hands the whole string and the count to checkAgainstListFacets. That method applies the pattern,
 * enumeration, assertion and length facets and returns the first failure, or null. getTypedValue
 * builds the typed value by feeding the tokenizer through the nested mapping function, which
 * converts each token with the item type. addInheritedFacets adds an implicit minimum length of
 * one when an ancestor is a built-in list type and no length or minLength facet is present.
 */
using System;
using System.Collections;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;

using com.weldelia.config;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;

using System.Runtime.CompilerServices;

namespace com.weldelia.ee.schema
{

	[Implements(new string[] { "net.sf.saxon.type.ListType" })]
	public class UserListType : UserSimpleType, net.sf.saxon.type.ListType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}
		// Unresolved reference to the item type; it stays null until setItemTypeReference is
		// called, and it is resolved again on every getItemType call.
		private TypeReference itemType;

		public virtual void setItemTypeReference(TypeReference type)
		{
			itemType = type;
		}

		[LineNumberTable(new byte[] { 159, 186, 232, 56, 231, 73, 105 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UserListType(EnterpriseConfiguration config)
			: base()
		{
			itemType = null;
			setConfiguration(config);
		}

		[LineNumberTable(160)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.SimpleType getItemType()
		{
			// getTarget can raise MissingComponentException when the target is unavailable;
			// validateContent and getTypedValue convert it, isNamespaceSensitive maps it to true,
			// and isIdType and isIdRefType let it propagate.
			return (net.sf.saxon.type.SimpleType)itemType.getTarget();
		}

		[LineNumberTable(new byte[]
			{
				159, 87, 170, 127, 4, 107, 130, 63, 1, 55,
				167, 103, 112, 127, 8, 127, 14, 114, 131, 144,
				127, 16, 106, 103, 127, 24, 127, 9, 104, 159,
				9, 105, 114, 255, 2, 72, 229, 58, 98, 112,
				127, 8, 127, 36, 114, 131, 139, 127, 16, 112,
				103, 104, 100, 159, 64, 105, 114, 255, 2, 72,
				229, 58, 98, 112, 127, 8, 127, 36, 114, 163,
				109, 127, 11, 127, 8, 127, 35, 115, 131, 101
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ValidationFailure checkAgainstListFacets(CharSequence value, NamespaceResolver nsResolver, ConversionRules rules, int count)
		{
			// Facets are checked in list order, and the first failure is returned at once, so
			// facets after it are never evaluated.
			java.util.Iterator iterator = getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (facet is PatternFacet)
				{
					// The pattern is matched against the whole list with whitespace collapsed, not
					// token by token; for example, "  a   b " is tested as "a b".
					if (!facet.testAtomicValue(StringValue.makeStringValue(Whitespace.collapseWhitespace(value))))
					{
						ValidationFailure validationFailure = new ValidationFailure(new java.lang.StringBuilder().append("List ")
							.append(Err.wrap(value)).append(" contravenes the pattern facet ")
							.append(Err.wrap(facet.getValue())).toString());
						validationFailure.setConstraintReference(2, "cvc-pattern-valid", "1");
						return validationFailure;
					}
				}
				else if (facet is EnumerationFacetSet)
				{
					try
					{
						// The enumeration is compared using typed values produced by the base
						// type, not by the item type, and any XPathException while converting or
						// comparing becomes a failure rather than propagating.
						net.sf.saxon.type.SimpleType baseType = (net.sf.saxon.type.SimpleType)getBaseType();
						AtomicSequence typedValue = baseType.getTypedValue(value, nsResolver, rules);
						if (!facet.testListValue(typedValue))
						{
							string message = new java.lang.StringBuilder().append("List ")
								.append(Err.wrap(value)).append(" does not match any of the values in the enumeration facet ")
								.append(Err.wrap(facet.getValue())).toString();
							// A facet-specific message is appended after the generated text here,
							// whereas the assertion branch uses the facet's message in place of
							// the generated one.
							if (facet.getMessage() != null)
							{
								message = new java.lang.StringBuilder().append(message).append(". ").append(facet.getMessage()).toString();
							}
							ValidationFailure validationFailure = new ValidationFailure(message);
							validationFailure.setConstraintReference(2, "cvc-enumeration-valid", "1");
							return validationFailure;
						}
					}
					catch (XPathException ex)
					{
						ValidationFailure result = new ValidationFailure(new java.lang.StringBuilder().append("List ")
							.append(Err.wrap(value)).append(" cannot be compared against the enumeration facet ")
							.append(Err.wrap(facet.getValue())).append(": ").append(ex.getMessage()).toString());
						result.setConstraintReference(2, "cvc-enumeration-valid", "1");
						return result;
					}
				}
				else if (facet is AssertionFacet)
				{
					try
					{
						net.sf.saxon.type.SimpleType baseType = (net.sf.saxon.type.SimpleType)getBaseType();
						AtomicSequence typedValue = baseType.getTypedValue(value, nsResolver, rules);
						// Unlike the enumeration test, the assertion test also receives the
						// conversion rules.
						if (!((AssertionFacet)facet).testListValue(typedValue, rules))
						{
							string message = facet.getMessage();
							if (message == null)
							{
								message = new java.lang.StringBuilder().append("List ")
									.append(Err.wrap(value)).append(" does not satisfy the assertion ")
									.append(Err.wrap(facet.getValue())).toString();
							}
							ValidationFailure validationFailure = new ValidationFailure(message);
							validationFailure.setConstraintReference(2, "cvc-assertions-valid", "1");
							return validationFailure;
						}
					}
					catch (XPathException ex)
					{
						ValidationFailure result = new ValidationFailure(new java.lang.StringBuilder().append("List ")
							.append(Err.wrap(value)).append(" cannot be compared against the assertion facet ")
							.append(Err.wrap(facet.getValue())).append(": ").append(ex.getMessage()).toString());
						result.setConstraintReference(2, "cvc-assertions-valid", "1");
						return result;
					}
				}
				// Every facet that did not already return reaches this test, pattern, enumeration
				// and assertion facets included; count is the number of tokens, for example 3 for
				// "1 2 3", not the string length.
				if (!facet.testLength(count))
				{
					ValidationFailure result = new ValidationFailure(new java.lang.StringBuilder().append("Length of list ")
						.append(Err.wrap(count + "")).append(" contravenes ").append(facet.getName()).append(" facet ")
						.append(Err.wrap(facet.getValue())).toString());
					// The constraint name comes from the facet itself, so each length-type facet
					// reports its own rule.
					result.setConstraintReference(2, facet.getConstraintName(), "1");
					return result;
				}
			}
			return null;
		}

		public override bool isAtomicType()
		{
			return false;
		}

		[LineNumberTable(67)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isIdType()
		{
			// A list counts as an ID type exactly when its item type does; a missing item type
			// propagates as MissingComponentException.
			return getItemType().isIdType();
		}

		[LineNumberTable(77)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isIdRefType()
		{
			return getItemType().isIdRefType();
		}

		public override bool isBuiltInType()
		{
			return false;
		}

		public override bool isListType()
		{
			return true;
		}

		[Signature("(Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;)Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
		[LineNumberTable(new byte[]
			{
				56, 105, 107, 109, 112, 226, 61, 230, 71, 98,
				99, 122, 141, 103, 103, 104, 105, 162
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override java.util.List addInheritedFacets(java.util.List localFacets)
		{
			// Inherited facets are merged first, so an explicit length or minLength facet from an
			// ancestor also stops the implicit minimum from being added.
			localFacets = base.addInheritedFacets(localFacets);
			for (int i = 0; i < localFacets.size(); i++)
			{
				Facet facet = (Facet)localFacets.get(i);
				if (facet is LengthFacet || facet is MinLengthFacet)
				{
					return localFacets;
				}
			}
			// Starts at this type, and the first step moves to its base, so only ancestors are
			// tested; the loop ends when getBaseType returns null.
			net.sf.saxon.type.SchemaType type = this;
			while (type != null)
			{
				type = type.getBaseType();
				if (type is net.sf.saxon.type.BuiltInListType)
				{
					// The facets are copied rather than appended in place, so the list returned by
					// the base call is left unchanged. For example, a type restricted from a
					// built-in list type with no length facets gets a minLength of 1 added.
					java.util.ArrayList facets = new java.util.ArrayList(localFacets);
					MinLengthFacet minLength = new MinLengthFacet();
					minLength.setNumericValue(1);
					facets.add(minLength);
					return facets;
				}
			}
			return localFacets;
		}

		[LineNumberTable(new byte[]
			{
				81, 113, 104, 140, 105
			})]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.SchemaException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void elaborate(SchemaCompiler compiler)
		{
			// The item type is elaborated before this type's own base elaboration; item types that
			// are not UserSimpleType, such as built-in ones, are not elaborated here.
			net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)itemType.getTarget();
			if (simpleType is UserSimpleType)
			{
				((UserSimpleType)simpleType).elaborate(compiler);
			}
			base.elaborate(compiler);
		}

		public virtual TypeReference getItemTypeReference()
		{
			return itemType;
		}

		[LineNumberTable(new byte[]
			{
				159, 94, 74, 130, 185, 2, 98, 141, 122, 131,
				108, 127, 21, 100, 131, 102, 98
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ValidationFailure validateContent(CharSequence value, NamespaceResolver nsResolver, ConversionRules rules)
		{
			net.sf.saxon.type.SimpleType simpleType;
			try
			{
				simpleType = getItemType();
			}
			catch (MissingComponentException ex)
			{
				// A missing item type is reported as a validation failure instead of an exception.
				return new ValidationFailure(ex.getMessage());
			}
			// Each whitespace-separated token is validated against the item type, and the first
			// failing token is returned. Only when all tokens pass does itemCount hold the item count
			// for the length facets.
			Whitespace.Tokenizer tokenizer = new Whitespace.Tokenizer(value);
			int itemCount = 0;
			StringValue stringValue;
			while ((stringValue = tokenizer.next()) != null)
			{
				// Every token is validated with the same namespace resolver and conversion rules
				// as the whole list.
				ValidationFailure result = simpleType.validateContent(stringValue.getStringValueCS(), nsResolver, rules);
				if (result != null)
				{
					return result;
				}
				itemCount++;
			}
			// The facets receive the original unsplit string together with the token count, for
			// example "1 2 3" with 3.
			return checkAgainstListFacets(value, nsResolver, rules, itemCount);
		}

		[LineNumberTable(new byte[]
			{
				159, 67, 106, 120, 104, 136, 191, 2, 2, 98,
				141, 136, 127, 15, 130
			})]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.ValidationException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override AtomicSequence getTypedValue(CharSequence value, NamespaceResolver resolver, ConversionRules rules)
		{
			Whitespace.Tokenizer tokenizer = new Whitespace.Tokenizer(value);
			// The argument only selects the accessible constructor and is not used; the three
			// fields are filled in below before the mapping function is used.
			UserListMappingFunction mappingFunction = new UserListMappingFunction(null);
			mappingFunction.resolver = resolver;
			try
			{
				mappingFunction.itemType = getItemType();
			}
			catch (MissingComponentException ex)
			{
				// A missing item type surfaces as a ValidationException, matching the exception
				// this method declares.
				throw new ValidationException(ex);
			}
			mappingFunction.rules = rules;
			try
			{
				AtomicArray.__clinit();
				// Conversion errors raised for any token while the array is built arrive as
				// XPathException, because map wraps them, and are rethrown as ValidationException.
				return new AtomicArray(new MappingIterator(tokenizer, mappingFunction));
			}
			catch (XPathException ex)
			{
				throw new ValidationException(ex);
			}
		}

		[LineNumberTable(new byte[]
			{
				160, 214, 122, 97
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isNamespaceSensitive()
		{
			try
			{
				// When the item type cannot be resolved, this answers true rather than throwing.
				return getItemType().isNamespaceSensitive();
			}
			catch (MissingComponentException)
			{
				return true;
			}
		}

		[LineNumberTable(new byte[]
			{
				160, 247, 112, 121
			})]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void serializeVariety(SchemaModelSerializer serializer)
		{
			// Writes the variety as "list" and links to the resolved item type, so the item type
			// must be resolvable at serialization time.
			serializer.emitAttribute("variety", "list");
			serializer.emitAttribute("itemType", serializer.getTypeLink(getItemType()));
		}

		[LineNumberTable(375)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			// The EQName form includes the namespace URI in braces before the local name.
			return getStructuredQName().getEQName();
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public override net.sf.saxon.type.SchemaType getNearestNamedType()
		{
			// Uses the default implementation that the SchemaType interface supplies.
			return net.sf.saxon.type.SchemaType.__DefaultMethods.getNearestNamedType(this);
		}

		[HideFromJava]
		static UserListType()
		{
			UserSimpleType.ClassInit();
		}

		[SpecialName]
		[InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
		[EnclosingMethod(null, null, null)]
		[Modifiers(Modifiers.Super | Modifiers.Synthetic)]
		internal class SyntheticAccess : java.lang.Object
		{
			internal SyntheticAccess()
			{
			}
		}

		// Converts a single list token into the item type's typed value. getTypedValue uses it
		// with MappingIterator, which concatenates the atomic values produced for each token.
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[Signature("Ljava/lang/Object;Lnet/sf/saxon/expr/MappingFunction<Lnet/sf/saxon/value/StringValue;Lnet/sf/saxon/value/AtomicValue;>;")]
		internal class UserListMappingFunction : java.lang.Object, net.sf.saxon.expr.MappingFunction
		{
			/// <summary>
			/// resolver, itemType and rules are assigned directly by getTypedValue after
			/// construction, and map reads all three, so each must be set before the first call.
			/// </summary>
			public NamespaceResolver resolver;

			public net.sf.saxon.type.SimpleType itemType;

			public net.sf.saxon.lib.ConversionRules rules;

			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(334)]
			internal UserListMappingFunction(UserListType.SyntheticAccess access)
				: this()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(334)]
			private UserListMappingFunction()
			{
			}

			[LineNumberTable(new byte[]
				{
					160, 235, 127, 58, 98
				})]
			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual AtomicIterator map(StringValue s)
			{
				try
				{
					// Each token is converted on its own by the item type, and map returns an
					// iterator over that token's atomic values.
					return (AtomicIterator)itemType.getTypedValue(s.getStringValueCS(), resolver, rules).iterate();
				}
				catch (ValidationException ex)
				{
					// ValidationException is wrapped as XPathException so it can pass through the
					// mapping signature; getTypedValue converts it back.
					throw new XPathException(ex);
				}
			}

			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[LineNumberTable(334)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual SequenceIterator map(Item item)
			{
				// This overload casts the item to StringValue; the tokenizer feeding it yields
				// StringValue items.
				return this.map((StringValue)item);
			}
		}
	}
}
