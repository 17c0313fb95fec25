using System;
using com.weldelia.config;
using com.weldelia.ee.schema.sdoc;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{

	/// <summary>An abstract superclass for range facets, specifically minExclusive, minInclusive, maxExclusive, maxInclusive</summary>
	public abstract class ValueRangeFacet : Facet
	{
		/// <summary>
		/// Indicates whether the value has been converted to the base type of the type against which
		/// it is to be validated
		/// </summary>
		internal bool isConverted;

		/// <summary>An atomic value holding the value defined in the range facet. This
		/// will not initially be fully validated (e.g. QNames. NOTATIONS etc.).
		/// </summary>
		internal AtomicValue requiredValue;

		/// <summary>
		/// Method to check the result of comparing a test value (in the case of the typed value method)
		/// against a limit value, for example if testing for MaxExclusive the test will return
		/// true if the comparison result is &lt;0; for MaxInclusive, if the result is &lt;=0, etc.
		/// </summary>
		/// <param name="comparisonResult">the result of comparing the typed value being tested with the limit value</param>
		/// <returns>true if the constraint is satisified</returns>
		protected internal abstract bool testComparisonOK(int comparisonResult);

		/// <summary>Set the value specified in the range facet</summary>
		/// <param name="value">the value as written in the schema</param>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the value is not a schema-valid value</exception>
		public virtual void setValue(System.String value)
		{
			// The literal is kept as an untyped string, and isConverted is left alone;
			// convertToTargetType parses it later, once the base type is known.
			this.requiredValue = net.sf.saxon.value.StringValue.makeStringValue(value);
		}

		/// <summary>
		/// Check against the base type that the restriction is valid.
		/// Also convert the range limits to the typed value so they can be compared with
		/// supplied values
		/// </summary>
		/// <param name="type">the simple type definition being checked</param>
		/// <param name="base">the base type from which this type is derived</param>
		/// <param name="compiler">the schema compiler</param>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the constraint is not satisfied</exception>
		public override void  checkFacetRestriction(com.weldelia.ee.schema.UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
            // List and union bases have no ordering the range facets can use, so they are rejected
            // before any conversion.
            if (!@base.isAtomicType())
            {
                throw new SchemaException("The " + getName() + " facet is not available on the non-atomic type " + @base.getDescription());
            }
			// Follow the chain to find the underlying primitive type
			int prim;
			if (@base is UserAtomicType)
			{
				prim = ((UserAtomicType) @base).getPrimitiveType();
			}
			else if (@base is BuiltInAtomicType)
			{
				prim = ((BuiltInAtomicType) @base).getPrimitiveType();
			}
			else if (@base is SimpleTypeDefinition)
			{
				// A base that is neither user-atomic nor built-in is only accepted when it is
				// already marked invalid; returning quietly avoids a second error for the same
				// fault.
				if ((@base.getValidationStatus() == SchemaComponent.ValidationStatus.INVALID) || ((SimpleTypeDefinition) @base).getFixupStatus() == SchemaComponent.ValidationStatus.INVALID)
					// An error has already been reported for the base type being invalid
					return ;
				throw new java.lang.IllegalStateException();
			}
			else
			{
				throw new java.lang.IllegalStateException("Unknown atomic type representation: " + @base.GetType());
			}
			{
				// Only ordered primitive types may carry a range facet; for example, a string or
				// boolean base is rejected here.
				if (prim != StandardNames.XS_INTEGER 
						&& prim != StandardNames.XS_DOUBLE 
						&& prim != StandardNames.XS_FLOAT 
						&& prim != StandardNames.XS_DECIMAL 
						&& prim != StandardNames.XS_DURATION 
						&& prim != StandardNames.XS_DATE
						&& prim != StandardNames.XS_DATE_TIME
						&& prim != StandardNames.XS_TIME
						&& prim != StandardNames.XS_G_YEAR
						&& prim != StandardNames.XS_G_YEAR_MONTH
						&& prim != StandardNames.XS_G_MONTH
						&& prim != StandardNames.XS_G_MONTH_DAY
						&& prim != StandardNames.XS_G_DAY
						&& prim != StandardNames.XS_YEAR_MONTH_DURATION
						&& prim != StandardNames.XS_DAY_TIME_DURATION)
				{
					throw new SchemaException("The " + getName() + " facet is not allowed on the unordered type " + @base.getDescription());
				}
			}
			EnterpriseConfiguration config = type.getConfiguration();
			// Compare the literal value with the base as the base may have a different value space

			// The incoming value is checked against the base type by conversion as though the base type were
			// being declared in a schema, with no special normalization of the attribute value. If that fails
			// we go back to the primitive base type, because conversion to a user-derived type
			// will check against any facets in the base definition.

			try
			{
				// The common (permissable) case is that the supplied value is a valid value of the immediate base type
				convertToTargetType((net.sf.saxon.type.AtomicType) type.getBaseType(), config);
			}
			catch (net.sf.saxon.type.SchemaException err)
			{
				// But if not, we carry on and try with the primitive type. For example, the supplied
				// value will be valid if it is valid against an earlier built-in type on this chain.
				try
				{
					// A value converted against the built-in type can lie outside the immediate
					// base's own limits; checkAgainstFacets below catches that.
					convertToTargetType((net.sf.saxon.type.AtomicType) type.getBuiltInBaseType(), config);
				}
				catch (net.sf.saxon.type.SchemaException)
				{
					// But if it's still invalid, then it's invalid, so throw the error.
					throw err;
				}
			}
			// Note that it's no use testing that the facet is a valid value of the base type. This is because
			// the facets must be TESTED in the form where they appear in the restriction, not in the form where
			// they appear in the base type. The statement that the facet is a valid value of the base type assumed
			// that it was to be tested in the base type form.
			if (@base is UserSimpleType)
			{
				UserSimpleType sBase = (UserSimpleType) @base;
				// This looks up the same kind of facet as this one, e.g. the base's maxInclusive
				// when this is maxInclusive.
				Facet baseFacet = sBase.getFacet(GetType());
				if (baseFacet != null)
				{
					if (baseFacet.isFixed())
					{
                        // Identity comparison is not used, because "3.0" differs from "3.000" in identity. We want
                        // to allow "3.0" in a derived type where the base type says "3.000".
                        int c = requiredValue.getSchemaComparable().compareTo(((ValueRangeFacet)baseFacet).requiredValue.getSchemaComparable());
                        if (c != 0)
                        {
						    throw new SchemaException("The " + getName() + " facet is fixed in the base type and cannot be varied");
					    }
                    }
				}
				// The typed limit must satisfy every facet of the base type, including those
				// inherited from further up the chain.
				ValidationFailure failure = sBase.checkAgainstFacets(requiredValue, default(global::java.lang.CharSequence), sBase.getExtendedFacetList(), null);
				if (failure != null)
				{
					if (getName().EndsWith("Exclusive"))
					{
                        // When both exclusive and inclusive facets are present with the same value
                        // in the derived type, the error is reported against the inclusive value. So we may have
                        // this error suppressed.
                        if (baseFacet != null)
                        {
							((ValueRangeFacet) baseFacet).convertToTargetType(@base, config);
                            int c = requiredValue.getSchemaComparable().compareTo(((ValueRangeFacet)baseFacet).requiredValue.getSchemaComparable());
                            // An exclusive limit equal to the base's exclusive limit fails the
                            // facet check, since the limit itself is outside its own range, but it
                            // narrows nothing. For example, with base maxExclusive 10, a derived
                            // maxExclusive of 10 fails the check for 10 but is accepted here.
                            if (c == 0)
                            {
                                // inclusive is not violated by exclusive
                                failure = null;
                            }
						}
					}
                    if (failure != null)
                    {
						throw new SchemaException("In a type derived by restriction, the " + getName() + " facet is not a valid value of the base type");
                    }
				}
			}
			else
			{
				BuiltInAtomicType astt = (BuiltInAtomicType) @base;
				bool ok = true;
				// Only integer limits are range-checked against a built-in base; other value kinds
				// pass. For example, maxInclusive 300 on an xs:byte base fails.
				if (requiredValue is Int64Value)
				{
					long i = ((Int64Value) requiredValue).longValue();
					ok = IntegerValue.checkRange(i, astt);
				}
				else if (requiredValue is BigIntegerValue)
				{
					java.math.BigInteger bi = ((BigIntegerValue) requiredValue).asBigInteger();
					ok = IntegerValue.checkBigRange(bi, astt);
				}
				if (!ok)
					throw new SchemaException("The value of the " + getName() + " facet is out of range for the base type");
			}
		}

		public ValueRangeFacet()
		{
			// A new facet starts unconverted, so testAtomicValue refuses to use it until
			// convertToTargetType or setRequiredValue has run.
			isConverted = false;
		}

		/// <summary>Get the value of a fact as written</summary>
		/// <returns>the value of the facet</returns>
        public override System.String getValue()
		{
			return requiredValue.getStringValue();
		}

		/// <summary>
		/// Provide the required value for the facet (used during schema construction)
		/// </summary>
		/// <param name="value">the required value for the facet</param>
		public virtual void setRequiredValue(AtomicValue value)
		{
			requiredValue = value;
			// The supplied value is taken as already typed, so convertToTargetType will never
			// reparse it.
			isConverted = true;
		}
        /// <summary>
        /// Get the required value for the facet, in the form of an atomic value of the appropriate type
        /// </summary>
        /// <returns>the required value for the facet</returns>
		public virtual AtomicValue getRequiredValue()
		{
			return requiredValue;
		}

		protected internal virtual void  convertToTargetType(net.sf.saxon.type.SimpleType @base, net.sf.saxon.Configuration config)
		{
			// Once converted, later calls return at once, even when given a different type.
			if (!isConverted)
			{
				StringConverter converter = ((AtomicType) @base).getStringConverter(config.getConversionRules());
				ConversionResult val = converter.convertString(requiredValue.getStringValueCS());
				if (val is ValidationFailure)
				{
					throw new net.sf.saxon.type.SchemaException("The value " + net.sf.saxon.trans.Err.wrap(requiredValue.getStringValue(), net.sf.saxon.trans.Err.VALUE)
							+ " of the " + getName() + " facet is not valid for the type " + @base.getDescription() + ". " + ((ValidationFailure)val).getMessage());
				}
				// From here on requiredValue holds the typed value, and getValue returns its
				// canonical string rather than the literal as written.
				requiredValue = (AtomicValue) val;
				isConverted = true;
			}
		}

		/// <summary>Test whether an atomic value satisfies the constraint defined by this facet</summary>
		/// <param name="value">the value to be tested</param>
		/// <returns>true if the value is acceptable, false if it is not</returns>
		public override bool testAtomicValue(AtomicValue value)
		{
			if (!isConverted)
			{
				throw new java.lang.AssertionError("Value used in facet has not been converted to required type");
			}
			System.IComparable count1 = value.getSchemaComparable();
			System.IComparable count2 = requiredValue.getSchemaComparable();
			// A value without a schema comparable never satisfies the facet.
			if (count1 == null || count2 == null)
			{
				// used to throw an exception, but this is confusing (e.g. it throws an exception with
				// dayTimeDuration), and seems unnecessary because comparing the wrong type of value will
				// throw a ClassCastException
				return false;	
			}
			int comparisonResult = System.Convert.ToInt32(count1.CompareTo(count2));
			// A result of int.MinValue is taken to mean the two values cannot be compared, so the
			// test fails instead of reaching testComparisonOK.
			if (comparisonResult == int.MinValue)
			{
				return false;
			}
			return testComparisonOK(comparisonResult);
		}

        /// <summary>
        /// Get the facet in the form of an XPath function item
        /// </summary>
        /// <returns>the function item - specifically, a CallableFunction</returns>
		public override Function getFacetAsFunctionItem()
		{
			Callable callable = new FacetPropertyCallable(this);
			// The function takes exactly one argument, the property name.
			return new CallableFunction(1, callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

        /// <summary>Get a named property of the facet</summary>
        /// <param name="context">the dynamic evaluation context</param>
        /// <param name="arguments">the arguments; the first holds the name of the property</param>
        /// <returns>the value of the property, or an empty sequence if the name is not recognized</returns>
		private Sequence getFacetProperty(XPathContext context, Sequence[] arguments)
		{
			// Only the first item of the first argument is read. The recognised names are "class",
			// "implementation", "value" and "fixed".
			System.String property = arguments[0].head().getStringValue();
			System.String fc_1 = property;
			if (fc_1 != null && (fc_1.Equals("class")))
			{
				return new net.sf.saxon.value.StringValue(getName());
			}

		    if (fc_1 != null && (fc_1.Equals("implementation")))
		    {
				return new ObjectValue(this);
			}

			if (fc_1 != null && (fc_1.Equals("value")))
			{
				// This is the typed limit if conversion has run, otherwise the string as written.
				return requiredValue;
			}

			if (fc_1 != null && (fc_1.Equals("fixed")))
			{
				return BooleanValue.get(isFixed());
			}

			// If no match found, return ()
			return net.sf.saxon.value.EmptySequence.getInstance();
		}


		/// <summary>
		/// Adapter that lets the function item call the private getFacetProperty on its facet.
		/// </summary>
		private sealed class FacetPropertyCallable : net.sf.saxon.expr.Callable
		{
			private readonly ValueRangeFacet facet;

			internal FacetPropertyCallable(ValueRangeFacet facet)
			{
				this.facet = facet;
			}

			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return facet.getFacetProperty(context, arguments);
			}
		}
	}
}
