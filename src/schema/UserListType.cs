/*
 * A user-defined list simple type: it holds a reference to its item type and validates or types a
 * whitespace-separated string one token at a time. validateContent checks each token against the
 * item type and counts the tokens, then checkAgainstListFacets tests the whole string against the
 * list facets. getTypedValue maps every token through the nested mapping function into one atomic
 * array. The item type reference must be set and resolvable before validation, typing or elaborate
 * are called, because each of them dereferences it. addInheritedFacets adds an implied minimum
 * length of one for lists derived from a built-in list type.
 */
using System;
using System.Runtime.CompilerServices;

using IKVM.Attributes;

using java.lang;

using System.Runtime.Serialization;

using java.util;

using net.sf.saxon.expr;

using net.sf.saxon.lib;

using net.sf.saxon.om;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using net.sf.saxon.value;


namespace com.weldelia.schema
{

	[Implements(new string[] { "net.sf.saxon.type.ListType" })]
	[System.Serializable]
	public class UserListType : com.weldelia.schema.UserSimpleType, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, net.sf.saxon.type.SchemaType, net.sf.saxon.type.SimpleType, net.sf.saxon.type.ListType
	{
		// Null after construction until setItemTypeReference supplies it.
		private TypeReference itemType;

		[SpecialName]
		public static void EnsureInitialized()
		{
		}

		public virtual void setItemTypeReference(TypeReference type)
		{
			itemType = type;
		}

		public UserListType(com.weldelia.config.EnterpriseConfiguration config)
		{
			itemType = null;
			setConfiguration(config);
		}

		[Throws(new string[] { "net.sf.saxon.type.UnresolvedReferenceException" })]
		public virtual SimpleType getItemType()
		{
			// Resolves the reference on every call, so an unresolved target surfaces here and in
			// every caller, such as isIdType and validateContent.
			return (SimpleType)itemType.getTarget();
		}

		// Walks the extended facet list in order and returns the first failure, or null when every
		// facet passes; count is the token count already computed by the caller.
		public virtual ValidationFailure checkAgainstListFacets(java.lang.CharSequence value, NamespaceResolver nsResolver, ConversionRules rules, int count)
		{
			java.util.Iterator iterator = getExtendedFacetList().iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				if (facet is PatternFacet)
				{
					// Patterns are tested against the whole list string after whitespace collapse,
					// so "  a   b " is matched as "a b".
					java.lang.CharSequence collapsed = Whitespace.collapseWhitespace(value);
					if (!facet.testAtomicValue(StringValue.makeStringValue(collapsed)))
						return new ValidationFailure(new StringBuilder().append("List ").append(Err.wrap(value)).append(" contravenes the pattern facet ")
							.append(Err.wrap(java.lang.CharSequence.Cast(facet.getValue())))
							.toString());
				}
				else if (facet is EnumerationFacetSet)
				{
					try
					{
						// Enumeration compares typed values, so the string is parsed again through
						// the base type rather than the item type.
						SimpleType simpleType = (SimpleType)getBaseType();
						AtomicSequence typedValue = simpleType.getTypedValue(value, nsResolver, rules);
						if (!facet.testListValue(typedValue))
						{
							string text = new StringBuilder().append("List ").append(Err.wrap(value)).append(" does not match any of the values in the enumeration facet ")
								.append(Err.wrap(java.lang.CharSequence.Cast(facet.getValue())))
								.toString();
							// A facet's own message is appended after the generated text.
							if (facet.getMessage() != null)
								text = new StringBuilder().append(text).append(". ").append(facet.getMessage()).toString();
							return new ValidationFailure(text);
						}
					}
					catch (XPathException ex)
					{
						return new ValidationFailure(new StringBuilder().append("List ").append(Err.wrap(value)).append(" cannot be compared against the enumeration facet ")
							.append(Err.wrap(java.lang.CharSequence.Cast(facet.getValue())))
							.append(": ")
							.append(ex.getMessage())
							.toString());
					}
				}
				else if (facet is AssertionFacet)
				{
					try
					{
						SimpleType simpleType2 = (SimpleType)getBaseType();
						AtomicSequence typedValue = simpleType2.getTypedValue(value, nsResolver, rules);
						if (!((AssertionFacet)facet).testListValue(typedValue, rules))
						{
							// For assertions, a facet message replaces the generated text instead
							// of extending it.
							string text2 = facet.getMessage();
							if (text2 == null)
								text2 = new StringBuilder().append("List ").append(Err.wrap(value)).append(" does not satisfy the assertion ")
									.append(Err.wrap(java.lang.CharSequence.Cast(facet.getValue())))
									.toString();
							return new ValidationFailure(text2);
						}
					}
					catch (XPathException ex2)
					{
						return new ValidationFailure(new StringBuilder().append("List ").append(Err.wrap(value)).append(" cannot be compared against the assertion facet ")
							.append(Err.wrap(java.lang.CharSequence.Cast(facet.getValue())))
							.append(": ")
							.append(ex2.getMessage())
							.toString());
					}
				}
				// Every facet, including one that just passed a pattern, enumeration or assertion
				// test, is also checked against the token count. For example, an empty string
				// gives count 0, which the implied minLength of 1 rejects.
				if (!facet.testLength(count))
					return new ValidationFailure(new StringBuilder().append("Length of list ").append(Err.wrap(java.lang.CharSequence.Cast(java.lang.Integer.toString(count))))
							.append(" contravenes ")
							.append(facet.getName())
							.append(" facet ")
							.append(Err.wrap(java.lang.CharSequence.Cast(facet.getValue())))
							.toString());
			}
			return null;
		}

		public override bool isAtomicType()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isIdType()
		{
			// Whether the list counts as an ID or IDREF type is taken from its item type.
			return ((SchemaType)getItemType()).isIdType();
		}

		public override bool isIdRefType()
		{
			return ((SchemaType)getItemType()).isIdRefType();
		}

		public override bool isBuiltInType()
		{
			return false;
		}

		public override bool isListType()
		{
			return true;
		}

		[Signature("(Ljava/util/List<Lcom/weldelia/schema/Facet;>;)Ljava/util/List<Lcom/weldelia/schema/Facet;>;")]
		protected internal override java.util.List addInheritedFacets(java.util.List localFacets)
		{
			localFacets = base.addInheritedFacets(localFacets);
			// An explicit length or minLength facet, local or inherited, suppresses the implied
			// minimum.
			for (int num = 0; num < localFacets.size(); num++)
			{
				Facet facet = (Facet)localFacets.get(num);
				if (facet is LengthFacet || facet is MinLengthFacet)
					return localFacets;
			}
			// Climbs the base-type chain from this type and returns the facets unchanged if the
			// chain ends in null before a BuiltInListType is reached.
			SchemaType schemaType = this;
			do
			{
				if (schemaType == null)
					return localFacets;
				schemaType = schemaType.getBaseType();
			}
			while (!(schemaType is BuiltInListType));
			// Adds to a new list, so the list returned by the base call keeps its original
			// contents.
			java.util.ArrayList v = new java.util.ArrayList(localFacets);
			MinLengthFacet minLengthFacet = new MinLengthFacet();
			minLengthFacet.setNumericValue(1);
			((java.util.List)v).add(minLengthFacet);
			return v;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void elaborate(SchemaCompiler compiler)
		{
			// Elaborates the item type first, so that it is ready before the base elaboration
			// runs.
			SimpleType simpleType = (SimpleType)itemType.getTarget();
			if (simpleType is UserSimpleType)
				((UserSimpleType)simpleType).elaborate(compiler);
			base.elaborate(compiler);
		}

		public virtual TypeReference getItemTypeReference()
		{
			return itemType;
		}

		public override ValidationFailure validateContent(java.lang.CharSequence value, NamespaceResolver nsResolver, ConversionRules rules)
		{
			// This local variable holds the resolved type and hides the field of the same name.
			SimpleType itemType = getItemType();
			StringTokenIterator stringTokenIterator = new StringTokenIterator(value.toString());
			int num = 0;
			while (true)
			{
				StringValue stringValue = stringTokenIterator.next();
				if (stringValue == null)
					break;
				ValidationFailure validationFailure = itemType.validateContent(stringValue.getStringValueCS(), nsResolver, rules);
				// The first invalid token ends validation, and list facets are then not checked.
				if (validationFailure != null)
					return validationFailure;
				num++;
			}
			// For "1 2 3" with valid tokens, num is 3 when the facets are checked.
			return checkAgainstListFacets(value, nsResolver, rules, num);
		}

		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		public override AtomicSequence getTypedValue(java.lang.CharSequence value, NamespaceResolver resolver, ConversionRules rules)
		{
			StringTokenIterator stringTokenIterator = new StringTokenIterator(value.toString());
			// The mapping function receives its context through public fields, which must be set
			// before the iterator is consumed.
			UserListMappingFunction userListMappingFunction = new UserListMappingFunction();
			userListMappingFunction.resolver = resolver;
			userListMappingFunction.itemType = getItemType();
			userListMappingFunction.rules = rules;
			try
			{
				// Errors from mapping tokens arrive as XPathException and are rethrown as
				// ValidationException, the type this method declares.
				return new AtomicArray(new MappingIterator(stringTokenIterator, userListMappingFunction));
			}
			catch (XPathException ex)
			{
				throw new ValidationException(ex);
			}
		}

		public override bool isNamespaceSensitive()
		{
			return getItemType().isNamespaceSensitive();
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void serializeVariety(SchemaModelSerializer serializer)
		{
			serializer.emitAttribute("variety", "list");
			// The item type is written as a link, so the serializer must be able to reference the
			// resolved item type.
			serializer.emitAttribute("itemType", serializer.getTypeLink(getItemType()));
		}

		public override string toString()
		{
			// Shows the type by its expanded name from the name pool.
			return getNamePool().getEQName(getNameCode());
		}

		[HideFromJava]
		static UserListType()
		{
			// Runs the base class's static initialization before this class is used.
			UserSimpleType.InitializeClassState();
		}

		[HideFromJava]
		public static implicit operator java.io.Serializable(UserListType t)
		{
			return java.io.Serializable.Cast(t);
		}

		[HideFromJava]
		protected UserListType(SerializationInfo A_1, StreamingContext A_2)
			: base(A_1, A_2)
		{
		}

		// Turns one whitespace token into the atomic values of the item type, for use by
		// MappingIterator in getTypedValue.
		[Implements(new string[] { "net.sf.saxon.expr.MappingFunction" })]
		[Signature("Ljava/lang/Object;Lnet/sf/saxon/expr/MappingFunction<Lnet/sf/saxon/value/StringValue;Lnet/sf/saxon/value/AtomicValue;>;")]
		internal sealed class UserListMappingFunction : java.lang.Object, MappingFunction
		{
			public NamespaceResolver resolver;
			public SimpleType itemType;
			public ConversionRules rules;

			internal UserListMappingFunction()
			{
			}

			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public SequenceIterator map(StringValue token)
			{
				try
				{
					// A token's typed value is a sequence, and MappingIterator flattens the values
					// of all tokens into one stream.
					return itemType.getTypedValue(token.getStringValueCS(), resolver, rules).iterate();
				}
				catch (ValidationException ex)
				{
					// The validation error is wrapped because map may only declare XPathException.
					throw new XPathException(ex);
				}
			}

			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public SequenceIterator map(Item item)
			{
				// Items reaching this overload come from a StringTokenIterator, so the cast to
				// StringValue holds for that use.
				return map((StringValue)item);
			}
		}
	}
}
