/*
 * Shared base for the value-bound facets, holding the bound as an atomic value plus a flag
 * recording whether it has been converted to the restricted type. A bound set from schema text
 * starts as a string and must pass through convertToTargetType before testAtomicValue can use it,
 * while setRequiredValue supplies an already typed value. checkFacetRestriction validates the
 * bound at compile time. Each subclass decides through testComparisonOK which comparison results
 * count as passing.
 */
using System;
using java.io;

namespace com.weldelia.schema
{
	[Serializable]
	public abstract class ValueRangeFacet : Facet
	{
		/// <summary>
		/// False until convertToTargetType or setRequiredValue runs; testAtomicValue throws while
		/// it stays false.
		/// </summary>
		internal bool isConverted;

		/// <summary>
		/// Holds either the raw string from setValue or, once isConverted is set, a value of the
		/// target type.
		/// </summary>
		internal net.sf.saxon.value.AtomicValue requiredValue;

		/// <summary>
		/// Receives the result of comparing a candidate value with requiredValue: negative when
		/// smaller, zero when equal, positive when larger.
		/// </summary>
		protected internal abstract bool testComparisonOK(int i);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void setValue(string value)
		{
			// Stores the lexical form only; convertToTargetType parses it later.
			this.requiredValue = net.sf.saxon.value.StringValue.makeStringValue(java.lang.CharSequence.Cast(value));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected internal virtual void convertToTargetType(net.sf.saxon.type.SimpleType @base, net.sf.saxon.Configuration config)
		{
			// Conversion runs at most once, so later calls, including those made from other
			// facets' checks, leave the value untouched.
			if (!this.isConverted)
			{
				net.sf.saxon.type.StringConverter converter = config.getConversionRules().getStringConverter((net.sf.saxon.type.AtomicType)@base);
				net.sf.saxon.type.ConversionResult conversionResult = converter.convertString(this.requiredValue.getStringValueCS());
				// A string not valid for the type fails compilation with a message naming the
				// value, the facet and the type.
				if (conversionResult is net.sf.saxon.type.ValidationFailure)
				{
					string text = net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(this.requiredValue.getStringValue()), 4);
					net.sf.saxon.type.SchemaException schemaException = new net.sf.saxon.type.SchemaException(new java.lang.StringBuilder().append("The value ").append(text).append(" of the ").append(this.getName()).append(" facet is not valid for the type ").append(((net.sf.saxon.type.SchemaType)@base).getDescription()).append(". ").append(((net.sf.saxon.type.ValidationFailure)conversionResult).getMessage()).toString());
					throw schemaException;
				}
				this.requiredValue = (net.sf.saxon.value.AtomicValue)conversionResult;
				this.isConverted = true;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ValueRangeFacet()
		{
			this.isConverted = false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string getValue()
		{
			// Returns the string form of the bound, whether or not it has been converted.
			return this.requiredValue.getStringValue();
		}

		public virtual void setRequiredValue(net.sf.saxon.value.AtomicValue value)
		{
			this.requiredValue = value;
			this.isConverted = true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			// Value bounds need an atomic base; non-atomic bases are rejected before any
			// conversion.
			if (!@base.isAtomicType())
			{
				net.sf.saxon.type.SchemaException schemaException = new net.sf.saxon.type.SchemaException(new java.lang.StringBuilder().append("The ").append(this.getName()).append(" facet is not available on the non-atomic type ").append(((net.sf.saxon.type.SchemaType)@base).getDescription()).toString());
				throw schemaException;
			}
			int primitiveType;
			if (@base is UserAtomicType)
			{
				primitiveType = ((UserAtomicType)@base).getPrimitiveType();
			}
			else if (@base is net.sf.saxon.type.BuiltInAtomicType)
			{
				primitiveType = ((net.sf.saxon.type.BuiltInAtomicType)@base).getPrimitiveType();
			}
			else
			{
				// A base still in its sdoc definition form is skipped without error when either
				// status equals the tested code, and otherwise raises an illegal-state error.
				if (@base is com.weldelia.schema.sdoc.SimpleTypeDefinition)
				{
					if (((net.sf.saxon.type.SchemaComponent)@base).getValidationStatus() == 4 || ((com.weldelia.schema.sdoc.SimpleTypeDefinition)@base).getFixupStatus() == 4)
					{
						return;
					}
					throw new java.lang.IllegalStateException();
				}
				java.lang.IllegalStateException ex = new java.lang.IllegalStateException("Unknown atomic type representation: " + java.lang.Object.instancehelper_getClass(@base).ToString());
				throw ex;
			}

			// Only primitive types in this fixed set count as ordered; any other primitive is
			// reported as unordered.
			int num = (primitiveType == 533 || primitiveType == 517 || primitiveType == 516 || primitiveType == 515 || primitiveType == 518 || primitiveType == 521 || primitiveType == 519 || primitiveType == 520 || primitiveType == 523 || primitiveType == 522 || primitiveType == 526 || primitiveType == 524 || primitiveType == 525 || primitiveType == 634 || primitiveType == 633) ? 1 : 0;
			if (num == 0)
			{
				net.sf.saxon.type.SchemaException schemaException2 = new net.sf.saxon.type.SchemaException(new java.lang.StringBuilder().append("The ").append(this.getName()).append(" facet is not allowed on the unordered type ").append(((net.sf.saxon.type.SchemaType)@base).getDescription()).toString());
				throw schemaException2;
			}
			com.weldelia.config.EnterpriseConfiguration configuration = type.getConfiguration();
			// The bound is parsed against the type's direct base first and, failing that, against
			// its built-in base; if both fail, the first error is reported.
			try
			{
				this.convertToTargetType((net.sf.saxon.type.AtomicType)type.getBaseType(), configuration);
			}
			catch (net.sf.saxon.type.SchemaException e)
			{
				try
				{
					this.convertToTargetType((net.sf.saxon.type.AtomicType)type.getBuiltInBaseType(), configuration);
				}
				catch (net.sf.saxon.type.SchemaException)
				{
					throw e;
				}
			}

			if (@base is UserSimpleType)
			{
				UserSimpleType baseType = (UserSimpleType)@base;
				Facet facet = baseType.getFacet(java.lang.Object.instancehelper_getClass(this));
				// A fixed bound in the base may be repeated but not changed: a fixed base
				// maxInclusive of 10 accepts 10 and rejects 9.
				if (facet != null && facet.isFixed())
				{
					int num3 = this.requiredValue.getSchemaComparable().CompareTo(((ValueRangeFacet)facet).requiredValue.getSchemaComparable());
					if (num3 != 0)
					{
						net.sf.saxon.type.SchemaException schemaException3 = new net.sf.saxon.type.SchemaException("The " + this.getName() + " facet is fixed in the base type and cannot be varied");
						throw schemaException3;
					}
				}

				java.util.List list = baseType.getExtendedFacetList();
				// The new bound must itself satisfy all the base's facets, so it can only narrow
				// the range.
				net.sf.saxon.type.ValidationFailure validationFailure = baseType.checkAgainstFacets(this.requiredValue, default(java.lang.CharSequence), list, (net.sf.saxon.lib.ConversionRules)null);
				if (validationFailure != null)
				{
					// An exclusive bound equal to the base's own bound of the same kind fails the
					// base's check yet is allowed: base minExclusive 5 rejects the value 5, but a
					// derived minExclusive of 5 is accepted.
					if (java.lang.String.instancehelper_endsWith(this.getName(), "Exclusive") && facet != null)
					{
						((ValueRangeFacet)facet).convertToTargetType(@base, configuration);
						int num4 = this.requiredValue.getSchemaComparable().CompareTo(((ValueRangeFacet)facet).requiredValue.getSchemaComparable());
						if (num4 == 0)
						{
							validationFailure = null;
						}
					}
					if (validationFailure != null)
					{
						net.sf.saxon.type.SchemaException schemaException4 = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the " + this.getName() + " facet is not a valid value of the base type");
						throw schemaException4;
					}
				}
			}
			else
			{
				net.sf.saxon.type.BuiltInAtomicType builtInAtomicType = (net.sf.saxon.type.BuiltInAtomicType)@base;
				// For a built-in base only integer bounds are range-checked, against the limits of
				// that type; other values pass this step.
				int num5 = 1;
				if (this.requiredValue is net.sf.saxon.value.Int64Value)
				{
					long num6 = ((net.sf.saxon.value.Int64Value)this.requiredValue).longValue();
					num5 = (net.sf.saxon.value.IntegerValue.checkRange(num6, builtInAtomicType) ? 1 : 0);
				}
				else if (this.requiredValue is net.sf.saxon.value.BigIntegerValue)
				{
					java.math.BigInteger bigInteger = ((net.sf.saxon.value.BigIntegerValue)this.requiredValue).asBigInteger();
					num5 = (net.sf.saxon.value.IntegerValue.checkBigRange(bigInteger, builtInAtomicType) ? 1 : 0);
				}
				if (num5 == 0)
				{
					net.sf.saxon.type.SchemaException schemaException5 = new net.sf.saxon.type.SchemaException("The value of the " + this.getName() + " facet is out of range for the base type");
					throw schemaException5;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool testAtomicValue(net.sf.saxon.value.AtomicValue value)
		{
			// Testing needs the bound in the target type; comparing against the raw string is
			// refused with an AssertionError.
			if (!this.isConverted)
			{
				java.lang.AssertionError assertionError = new java.lang.AssertionError("Value used in facet has not been converted to required type");
				throw assertionError;
			}
			IComparable schemaComparable = value.getSchemaComparable();
			IComparable schemaComparable2 = this.requiredValue.getSchemaComparable();
			// Values that have no schema comparable fail the facet instead of throwing.
			if (schemaComparable == null || schemaComparable2 == null)
			{
				return false;
			}
			int num = schemaComparable.CompareTo(schemaComparable2);
			// An int.MinValue result from CompareTo fails outright; otherwise the subclass rule
			// decides, so maxInclusive passes for -1 or 0.
			int num2 = (num == int.MinValue || !this.testComparisonOK(num)) ? 0 : 1;
			return num2 != 0;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.FunctionItem getFacetAsFunctionItem()
		{
			FacetCallable value = new FacetCallable(this);
			// Wraps the facet as an unnamed function item of arity 1 whose calls go to
			// FacetCallable.
			return new com.weldelia.functions.hof.CallableFunctionItem((net.sf.saxon.om.StructuredQName)null, 1, value, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		protected ValueRangeFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
