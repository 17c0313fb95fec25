using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.functions.hof;
using com.weldelia.schema;
using com.weldelia.schema.sdoc;
using IKVM.Attributes;
using IKVM.Internal;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.@value;
namespace com.weldelia.schema
{
	
	/// <summary>
	/// A reference to an attribute declaration that carries its own use flag, fixed or default
	/// value, and inheritable setting. Each of these is checked against, or takes precedence over,
	/// the declaration's own.
	/// </summary>
	[Serializable]
    [ImplementsAttribute(new string[]{"com.weldelia.schema.UserSchemaComponent"})]
    public sealed class AttributeUse:SimpleComponentReference, net.sf.saxon.type.SchemaComponent, UserSchemaComponent
    {
        
        private short useFlag;
        
        private AtomicSequence fixedValue;
        
        private System.String defaultValue;
        
        private NamespaceResolver namespaceResolver;
        
        private AttributeGroupDecl containingAttributeGroupDecl;
        
        // The constructor sets this to -1, meaning not specified here, so isInheritable defers to
        // the declaration. The values 0 and 1 force false and true.
        private int inheritable;
        public const short OPTIONAL = 3;
        public const short PROHIBITED = 4;
        public const short REQUIRED = 5;
        
        /// <summary> Return the component as an XDM function item</summary>
        /// <returns> the component in the form of a function item (with arity 1)
        /// </returns>
        /// <throws>  UnsupportedOperationException if this schema component cannot be represented using the XDM model </throws>
        [LineNumberTable(new byte[]{161, 174, 231, 107})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FunctionItem getComponentAsFunction()
        {
            return new CallableFunctionItem(null, 1, new ComponentFunctionCallable2(this), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }
        
        /// <summary>Validate this component</summary>
        /// <param name="compiler">The schema compiler, which may be used to access
        /// the schema being compiled.
        /// </param>
        /// <returns> true if the component has valid definitions
        /// </returns>
        /// <throws>  SchemaException if there is a conflict </throws>
        [LineNumberTable(new byte[]{161, 45, 103, 104, 130, 140, 104, 99, 162, 103, 135, 191, 13, 108, 98, 162, 104, 137, 107, 191, 37, 159, 21, 100, 159, 57, 226, 70, 102, 104, 103, 104, 159, 40, 105, 130, 104, 156, 159, 40, 105, 194})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool validate(SchemaCompiler compiler)
        {
            // Validation resolves the reference itself and returns false while the declaration
            // cannot yet be found.
            tryToResolve(compiler);
            if (!isResolved())
            {
                return false;
            }
            
            bool result = false;
            
            AttributeDecl decl = (AttributeDecl) getTarget();
            result = decl.validate(compiler) ? true : false;
            if (!result)
            {
                return false;
            }
            
            SimpleType type = decl.getType();
            EnterpriseConfiguration config = compiler.getConfiguration();
            // This check runs only when the compiler's language version is 10.
            if (compiler.getLanguageVersion() == 10)
            {
                // Forbid xs:ID with a fixed or default value
                if (getFixedValue() != null || getDefaultValue() != null)
                {
                    if (type.getBuiltInBaseType().getFingerprint() == 560)
                    {
                        compiler.error("An attribute of type xs:ID must have no fixed or default value", this);
                        result = false;
                        return result;
                    }
                }
            }
            if (getFixedValue() != null)
            {
                // Here result is already true. A fixed value that fails checking or conversion
                // sets it to false. The default-value check below still runs, so errors in both
                // values get reported.
                result = makeFixedValueTyped(compiler, type) ? true : false;
            }
            if (getDefaultValue() != null)
            {
                // The default is normalized according to the type's whitespace action and stored
                // back before it is validated. After this point, getDefaultValue and serialize see
                // the normalized string.
                int whitespaceAction = type.getWhitespaceAction();
                {
                    java.lang.CharSequence normalized = net.sf.saxon.value.Whitespace.applyWhitespaceNormalization(whitespaceAction, getDefaultValue());
                    setDefaultValue(normalized.ToString());
                }
                ValidationFailure err = type.validateContent(getDefaultValue(), namespaceResolver, config.getConversionRules());
                if (err != null)
                {
                    compiler.error("Default value " + net.sf.saxon.trans.Err.wrap(getDefaultValue(), net.sf.saxon.trans.Err.VALUE) + " does not not conform to the attribute's type: " + err.getMessage(), this);
                    result = false;
                }
            }
            // The checks against the declaration's fixed value run only when this use's own values
            // passed.
            if (result)
            {
                // if this is an attribute reference, then if the attribute declaration in the 
                // attributeGroup has a default or fixed value, then the use cannot have a default value
                AtomicSequence declFixedValue = decl.getFixedValue();
                // When the declaration has a fixed value, this use may not add a default. Its own
                // fixed value, if any, must equal the declaration's.
                if (declFixedValue != null)
                {
                    if (getDefaultValue() != null)
                    {
                        System.String msg = "An attribute reference " + net.sf.saxon.trans.Err.wrap(getDisplayName(), net.sf.saxon.trans.Err.ATTRIBUTE) + " cannot have a default value if the attribute declaration has a fixed value";
                        compiler.error(msg, this);
                        return false;
                    }
                    else
                    {
                        AtomicSequence member = getFixedValue();
                        // The two fixed values are compared through their schema comparables
                        // rather than their lexical forms.
                        if (member != null && !member.getSchemaComparable().Equals(declFixedValue.getSchemaComparable()))
                        {
                            System.String msg = "The attribute reference " + net.sf.saxon.trans.Err.wrap(getDisplayName(), net.sf.saxon.trans.Err.ATTRIBUTE) + " and the corresponding declaration have different fixed values";
                            compiler.error(msg, this);
                            return false;
                        }
                    }
                }
            }
            
            return result;
        }
        
        /// <summary>Get a display string identifying the name of the component </summary>
        /// <returns> the name of the component, for example "xsl:accumulator"</returns>
        [LineNumberTable(148)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.String getDisplayName()
        {
            return getConfiguration().getNamePool().getDisplayName(getFingerprint());
        }
        
        /// <summary>Test whether the attribute use is prohibited</summary>
        /// <returns> true if the use is PROHIBITED</returns>
        public bool isProhibited()
        {
            return useFlag == PROHIBITED;
        }
        
        /// <summary> Ask whether the attribute is required to be present</summary>
        /// <returns> true if the attribute is REQUIRED.
        /// </returns>
        public bool isRequired()
        {
            return (useFlag == REQUIRED);
        }
        
        /// <summary> Ask whether the attribute is to be inheritable</summary>
        /// <returns> true if the attribute is inheritable
        /// </returns>
        [LineNumberTable(new byte[]{161, 12, 155, 130, 162})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isInheritable()
        {
            switch (inheritable)
            {
                
                case 0:
                    return false;
                
                case 1:
                    return true;
                
                default: 
                    // Any value other than 0 or 1, including the initial -1, defers to the
                    // declaration. That requires the reference to be resolved, because getTarget
                    // throws otherwise.
                    return ((AttributeDecl) getTarget()).isInheritable();
                
            }
        }
        
        /// <summary> Get the fixed value of the attribute, if it has one
        /// 
        /// </summary>
        /// <returns> the fixed value as an string, or null if the
        /// attribute does not have a fixed value.
        /// </returns>
        public AtomicSequence getFixedValue()
        {
            return fixedValue;
        }
        
        /// <summary> Get the default value of the child element or attribute use, in
        /// the absence of any value explicitly set by this component. If there is no
        /// default value set locally, the default will be taken from the ultimately
        /// referenced element/attribute declaration.
        /// </summary>
        /// <returns> the default value as an XPath 2.0 string, or null if the
        /// element or attribute does not have a default value.
        /// </returns>
        [LineNumberTable(new byte[]{160, 99, 104, 108, 99, 137, 162})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.String getUnderlyingDefaultValue()
        {
            // A default set locally takes precedence over the declaration's default.
            if (defaultValue == null)
            {
                AttributeDecl decl = (AttributeDecl) getTarget();
                if (decl != null)
                {
                    return decl.getDefaultValue();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return defaultValue;
            }
        }
        
        /// <summary> Get the fixed value of the child element or attribute use, if it has one and
        /// if it does not have one explicitly,
        /// take it from the ultimately-referenced element or attribute declaration
        /// </summary>
        /// <returns> the fixed value as an string, or null if the
        /// element or attribute does not have a fixed value.
        /// </returns>
        [LineNumberTable(new byte[]{160, 136, 104, 108, 99, 137, 162})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AtomicSequence getUnderlyingFixedValue()
        {
            // A fixed value set locally takes precedence over the declaration's fixed value.
            if (fixedValue == null)
            {
                AttributeDecl decl = (AttributeDecl) getTarget();
                if (decl != null)
                {
                    return decl.getFixedValue();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return fixedValue;
            }
        }
        
        /// <summary>Serialize the component as XML element(s) outline</summary>
        /// <param name="serializer">helper class to serialize the model</param>
        /// <throws>XPathException if serialization to the supplied receiver faults </throws>
        [LineNumberTable(new byte[]{161, 156, 107, 107, 127, 0, 127, 0, 120, 104, 145, 104, 107, 108, 134, 134})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void  serialize(SchemaModelSerializer serializer)
        {
            // A prohibited use produces no output at all.
            if (isProhibited())
            {
                return ;
            }
            serializer.startElement("attributeUse");
            serializer.emitAttribute("required", isRequired() ? "true" : "false");
            serializer.emitAttribute("inheritable", isInheritable() ? "true" : "false");
            // The declaration is written by reference through the serializer's id, not inline.
            serializer.emitAttribute("ref", serializer.getId(getAttributeDeclaration(), false));
            if (getDefaultValue() != null)
            {
                serializer.emitAttribute("default", getDefaultValue());
            }
            if (getFixedValue() != null)
            {
                serializer.startElement("fixed");
                // The fixed value is written as a typed value in a child element, whereas the
                // default is a plain string attribute.
                serializer.emitTypedValue(getFixedValue());
                serializer.endElement();
            }
            serializer.endElement();
        }
        
        /// <summary> Determine the default value that was explicitly set on this attribute use</summary>
        /// <returns> the default value explicitly requested </returns>
        public System.String getDefaultValue()
        {
            return defaultValue;
        }
        
        /// <summary> Get the attribute declaration to which this attribute use refers</summary>
        /// <returns> the attribute declaration. May be null if this has not been set.</returns>
        /// <exception cref="UnresolvedReferenceException"></exception>
        [LineNumberTable(118)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AttributeDecl getAttributeDeclaration()
        {
            return (AttributeDecl) getTarget();
        }
        
        /// <summary> Get the attribute group containing this attribute use. Will be null
        /// if this attribute use is in an anonymous type.
        /// </summary>
        /// <returns> the AttributeGroupDecl containing this attribute use.
        /// </returns>
        public AttributeGroupDecl getContainingAttributeGroupDecl()
        {
            return containingAttributeGroupDecl;
        }
        
        /// <summary> Try to resolve a reference to an attribute use</summary>
        /// <param name="compiler">the schema compiler
        /// </param>
        /// <exception cref="UndefinedReferenceException">throw if the definition can't be found
        /// </exception>
        [LineNumberTable(new byte[]{51, 103, 104, 103, 104, 172})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void  tryToResolve(SchemaCompiler compiler)
        {
            // A non-global declaration is given this use's containing attribute group. That group
            // is null when this use is in an anonymous type.
            base.tryToResolve(compiler);
            if (isResolved())
            {
                AttributeDecl decl = getAttributeDeclaration();
                if (!decl.isGlobal())
                {
                    decl.setContainingAttributeGroup(getContainingAttributeGroupDecl());
                }
            }
        }
        
        /// <summary> Convert a fixed value to a typed value</summary>
        /// <param name="compiler">the Schema Compiler, if being used
        /// </param>
        /// <param name="type">the actual type
        /// </param>
        /// <exception cref="SchemaException">SchemaException if there is a validity conflict in defini
        /// </exception>
        /// <returns> false if a validity error is found
        /// </returns>
        [LineNumberTable(new byte[]{161, 116, 98, 103, 103, 159, 29, 103, 127, 19, 159, 25, 130, 134, 104, 127, 30, 104, 121, 104, 109, 127, 16, 110, 255, 40, 72, 226, 61, 98, 110, 162})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool makeFixedValueTyped(SchemaCompiler compiler, SimpleType type)
        {
            {
                bool result = true;
                EnterpriseConfiguration config = getConfiguration();
                ConversionRules rules = config.getConversionRules();
                // The fixed value is first validated through its canonical lexical form.
                // Conversion is attempted only if that succeeds.
                ValidationFailure err = type.validateContent(getFixedValue().getCanonicalLexicalRepresentation(), namespaceResolver, rules);
                if (err != null)
                {
                    compiler.error("Fixed value " + net.sf.saxon.trans.Err.wrap(getFixedValue().getCanonicalLexicalRepresentation(), net.sf.saxon.trans.Err.VALUE) + " does not not conform to the attribute's type: " + err.getMessage(), this);
                    result = false;
                }
                if (result)
                {
                    try
                    {
                        // Namespace-sensitive types are re-parsed with this use's namespace
                        // resolver. Atomic types are converted from the first item. For
                        // AnySimpleType the value becomes untyped atomic. Lists and unions are
                        // re-parsed without a resolver, and only when the current value has
                        // exactly one item. In any other case the value is left unchanged.
                        if (type.isNamespaceSensitive())
                        {
                            setFixedValue(type.getTypedValue(getFixedValue().getStringValue(), namespaceResolver, rules));
                        }
                        else if (type.isAtomicType())
                        {
                            // Only the first item is converted, and the result replaces the whole
                            // stored sequence.
                            AtomicValue val = net.sf.saxon.type.Converter.convert(getFixedValue().head(), (AtomicType) type, rules);
                            setFixedValue(val);
                        }
                        else if (type is AnySimpleType)
                        {
                            setFixedValue(new UntypedAtomicValue(getFixedValue().getStringValue()));
                        }
                        else if (getFixedValue().getLength() == 1)
                        {
                            // it's a list or union
                            setFixedValue(type.getTypedValue(getFixedValue().getStringValue(), null, rules));
                        }
                    }
                    catch (XPathException xe)
                    {
                        // A conversion failure is reported as a schema error and makes the method
                        // return false instead of propagating.
                        compiler.error(xe.getMessage(), this);
                        result = false;
                    }
                }
                return result;
            }
        }
        
        /// <summary> Set the explicit default value of the attribute use</summary>
        /// <param name="value">the default value to be used. May be null to unset the default.
        /// </param>
        public void  setDefaultValue(System.String value)
        {
            defaultValue = value;
        }
        
        /// <summary> Select a fixed value for this attribute, overriding any fixed value
        /// specified in the ultimately referenced attribute declaration
        /// </summary>
        /// <param name="value">the fixed value, or null to leave the fixed value unset
        /// (in which case, for an element or attribute reference, the fixed value
        /// will be taken from the underlying declaration).
        /// </param>
        public void setFixedValue(AtomicSequence value)
        {
            this.fixedValue = value;
        }

		/// <summary> Construct an attribute use
		/// 
		/// </summary>
		/// <param name="config">the Configuration
		/// </param>
		[LineNumberTable(new byte[]{44, 232, 10, 231, 73, 231, 69, 231, 83, 231, 86, 103, 107})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeUse(EnterpriseConfiguration config)
		{
			// The defaults are an optional use, no fixed or default value, and inheritability
			// taken from the declaration.
			useFlag = OPTIONAL;
			fixedValue = null;
			defaultValue = null;
			inheritable = -1;
			setConfiguration(config);
			// This symbol space code differs from the one TypeReference uses for types (803),
			// which lets error recovery tell the kinds of lookup apart.
			symbolSpace = 802;
		}
		
		/// <summary> Set the attribute group referenced by this attribute use</summary>
		/// <param name="containingAttributeGroupDecl">the containing attribute group
		/// </param>
		public void  setContainingAttributeGroupDecl(AttributeGroupDecl containingAttributeGroupDecl)
		{
			this.containingAttributeGroupDecl = containingAttributeGroupDecl;
		}
		
		/// <summary>Get the value of the "use" attribute as a string</summary>
		/// <returns> one of "prohibited", "required" or "optional"
		/// </returns>
		public System.String getUse()
		{
			switch (useFlag)
			{
				
				case PROHIBITED:
					return "prohibited";
				
				case REQUIRED:
					return "required";
				
				default: 
					return "optional";
				
			}
		}
		
		/// <summary>Get the cardinality of an attribute whose schema type is this attribute use.</summary>
		[LineNumberTable(new byte[]{160, 66, 151, 134, 134, 112, 134})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int getCardinality()
		{
			// A prohibited attribute allows zero occurrences and a required one exactly one. An
			// optional one counts as exactly one when a default or fixed value exists, either
			// locally or on the declaration. Otherwise it allows zero or one.
			switch (useFlag)
			{
				
				case PROHIBITED:
					return StaticProperty.ALLOWS_ZERO;
				
				case REQUIRED:
					return StaticProperty.EXACTLY_ONE;
				
				default: 
					if (getUnderlyingDefaultValue() != null || getUnderlyingFixedValue() != null)
					{
						return StaticProperty.EXACTLY_ONE;
					}
					return StaticProperty.ALLOWS_ZERO_OR_ONE;
				
			}
		}
		
		/// <summary> Set the namespace resolver to be used for converting default or fixed values to typed values</summary>
		/// <param name="resolver">the namespace resolver
		/// </param>
		public void  setNamespaceResolver(NamespaceResolver resolver)
		{
			this.namespaceResolver = resolver;
		}
		
		/// <summary>Test whether a given value comforms with the fixed value of the attribute use, taking
		/// into account whether the value is namespace-sensitive.</summary>
		/// <param name="value">the value to be compared
		/// </param>
		/// <param name="resolver">namespace context needed if value is namespace-sensitive
		/// </param>
		/// <returns>true if the value conforms, that is, if it is equal to the fixed value, or if there
		/// is no fixed value.
		/// </returns>
		/// <throws>  ValidationException if the supplied value does not conform to the declared type of
		/// the attribute </throws>
		[LineNumberTable(new byte[]{159, 72, 171, 108, 103, 104, 103, 99, 162, 104, 159, 17, 105, 191, 29, 130})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool testFixedValue(java.lang.CharSequence value, NamespaceResolver resolver)
		{
			java.lang.CharSequence plainValue = value;
			AttributeDecl decl = (AttributeDecl) getTarget();
			AtomicSequence fixedVal = fixedValue;
			// When neither this use nor the declaration has a fixed value, every value conforms.
			if (fixedValue == null)
			{
				fixedVal = decl.getFixedValue();
				if (fixedVal == null)
				{
					return true;
				}
			}
			EnterpriseConfiguration config = getConfiguration();
			// The supplied value is typed using the declaration's simple type and the caller's
			// resolver. This call is outside the try, so a typing failure propagates to the
			// caller.
			AtomicSequence supplied = decl.getSimpleType().getTypedValue(plainValue, resolver, config.getConversionRules());
			try
			{
				XPathContext context = config.getConversionContext();
				// Both sides are compared as typed sequences item by item, with codepoint
				// collation for strings. Sequences of different lengths are unequal.
				return net.sf.saxon.functions.DeepEqual.deepEquals(fixedVal.iterate(), supplied.iterate(), new net.sf.saxon.expr.sort.GenericAtomicComparer(net.sf.saxon.expr.sort.CodepointCollator.getInstance(), context), context, 0);
			}
			catch (XPathException e)
			{
				// A failure during the comparison is treated as impossible and rethrown as an
				// AssertionError.
				throw new java.lang.AssertionError(e);
			}
		}
		
		/// <summary>Ask whether the attribute has use="optional"</summary>
		/// <returns>true if the attribute use is optional, false if required or prohibited</returns>
		public bool isOptional()
		{
			return useFlag == OPTIONAL;
		}
		
		/// <summary>Set the value of the "use" attribute to required, optional, or prohibited</summary>
		/// <param name="value">one of the constants <see cref="F:com.weldelia.schema.AttributeUse.PROHIBITED" />,             <see cref="F:com.weldelia.schema.AttributeUse.OPTIONAL" />,             <see cref="F:com.weldelia.schema.AttributeUse.REQUIRED" />
		/// </param>
		public void  setUse(short value)
		{
			// The value is not range-checked. Any value other than PROHIBITED or REQUIRED acts as
			// optional in getUse and getCardinality, but isOptional is true only for OPTIONAL.
			useFlag = value;
		}

        public void setInheritable(int inherit)
        {
            this.inheritable = inherit;
        }
        
        /// <summary> Fixup this schema component, that is, perform tasks that can only be done once all
        /// the schema components have been read and validated. Specifically, for an attribute use,
        /// this resolves the reference().
        /// </summary>
        /// <param name="compiler">the SchemaCompiler in use
        /// </param>
        /// <throws>SchemaException if a forwards reference is not resolved </throws>
        [LineNumberTable(new byte[]{161, 32, 104, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool fixup(SchemaCompiler compiler)
        {
            // After the reference check, the use is marked validated, and fixup itself always
            // returns true.
            PreparedSchema.validateReference(this, compiler);
            setValidationStatus(VALIDATED);
            return true;
        }

        [HideFromJava]
        protected AttributeUse(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1):base(A_0, A_1)
		{
		}
	}
}
