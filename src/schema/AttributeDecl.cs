namespace com.weldelia.schema{
	using System;
	using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
	using StreamingContext = System.Runtime.Serialization.StreamingContext;
	using CharSequence = java.lang.CharSequence;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using Callable = net.sf.saxon.expr.Callable;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using ConversionRules = net.sf.saxon.lib.ConversionRules;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using Whitespace = net.sf.saxon.value.Whitespace;
	using AnySimpleType = net.sf.saxon.type.AnySimpleType;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using Converter = net.sf.saxon.type.Converter;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using UnresolvedReferenceException = net.sf.saxon.type.UnresolvedReferenceException;
	using DeepEqual = net.sf.saxon.functions.DeepEqual;
	using AtomicSequence = net.sf.saxon.om.AtomicSequence;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using ValidationFailure = net.sf.saxon.type.ValidationFailure;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using Err = net.sf.saxon.trans.Err;
	using XPathException = net.sf.saxon.trans.XPathException;
	using GenericAtomicComparer = net.sf.saxon.expr.sort.GenericAtomicComparer;
	using SchemaType = net.sf.saxon.type.SchemaType;

	/// 
	/// <summary> An attribute declaration in the schema component model. </summary>
	/// 
    [System.Serializable]
	public sealed class AttributeDecl:SchemaStructure, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, UserSchemaComponent, SerializableSchemaComponent, net.sf.saxon.type.SchemaDeclaration
	{
        private UserComplexType containingComplexType;
        private AttributeGroupDecl containingAttributeGroup;
        private string defaultValue;
        private AtomicSequence fixedValue;
        private bool global;
        private int nameCode;
        private TypeReference simpleTypeRef;
        private NamespaceResolver namespaceResolver;
        private bool inheritable;

        internal static bool AssertionsDisabled;

        static AttributeDecl()
        {
            // The assertion status is read once, when the class is loaded, and is not re-read
            // afterwards.
            AssertionsDisabled = !ikvm.@internal.ClassLiteral<AttributeDecl>.Value.desiredAssertionStatus();
        }

        /// <summary>
        /// Ensure that the static state of this class has been initialized
        /// </summary>
        public static void EnsureInitialized()
        {
        }

        /// <summary>
        /// Create an attribute declaration
        /// </summary>
        /// <param name="config">the configuration</param>
        /// <param name="global">true if this is a global (top-level) declaration</param>
        public AttributeDecl(EnterpriseConfiguration config, bool global)
        {
            containingComplexType = null;
            containingAttributeGroup = null;
            defaultValue = null;
            fixedValue = null;
            simpleTypeRef = null;
            this.global = global;
            setConfiguration(config);
        }

        protected AttributeDecl(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Ask whether the declaration has been marked as global (standalone) 
        /// </summary>
        /// <returns> true if the attribute is global</returns>
        public bool isGlobal()
        {
            return global;
        }

		/// <summary>
        /// Get the containing complex type
        /// </summary>
        /// <returns> the containing complex type
        /// </returns>
		public UserComplexType getContainingComplexType()
		{
			return containingComplexType;
		}

		/// <summary>
		/// Get the containing attribute group. </summary>
		/// <returns> the attribute group this declaration belongs to, or null
		/// if the declaration is not in an attribute group (for example, it might
		/// be an attribute of an element declaration or a global attribute). </returns>

		public AttributeGroupDecl getContainingAttributeGroup()
		{
			return containingAttributeGroup;
		}

		/// <summary>
		/// Get the fixed value if there is one </summary>
		/// <returns> the fixed value of the attribute </returns>

		public AtomicSequence getFixedValue()
		{
			return fixedValue;
		}

		/// <summary>
		/// Get the default value if there is one </summary>
		/// <returns> the default value of the attribute </returns>

		public string getDefaultValue()
		{
			return defaultValue;
		}

		/// <summary>
		/// Get the local name of the attribute </summary>
		/// <returns> the local name of the attribute </returns>

		public string getName()
		{
			return this.getConfiguration().getNamePool().getLocalName(nameCode);
		}

		/// <summary>
		/// Ask whether the attribute should be inherited by complex types derived from the one containing this
		/// definition
		/// </summary>
		/// <returns> true if the attribute is inheritable, false if not
		/// </returns>

		public bool isInheritable()
		{
			return inheritable;
		}

		/// <summary>
		/// Make a node test that matches attributes conforming to this declaration </summary>
		/// <returns> a schema attribute test for this declaration </returns>

		public NodeTest makeSchemaNodeTest()
		{
			// Each call creates a new test that refers back to this declaration.
			return new com.weldelia.validate.SchemaAttributeTest(this);
		}

		/// <summary>
		/// Set the simple type of the attribute </summary>
		/// <param name="simpleType"> the type of the attribute. Use null if the attribute name
		/// was invalid and has been successfully corrected </param>

		public void setSimpleType(SimpleType simpleType)
		{
			if(simpleTypeRef != null)
			{
				simpleTypeRef.setTarget(simpleType);
			}
			else
			{
				// With no existing reference, one is created from the type's own fingerprint with
				// no source location. An existing reference is retargeted instead, which keeps its
				// original name and location.
				simpleTypeRef = new TypeReference(((net.sf.saxon.type.SchemaType)simpleType).getFingerprint(), this.getConfiguration(), (javax.xml.transform.SourceLocator)null);
				simpleTypeRef.setTarget(simpleType);
			}
		}

		/// <summary>
		/// Get the simpleType of the attribute </summary>
		/// <returns> the type of the attribute (or null if the attribute name
		/// was invalid and has been successfully corrected) </returns>
		/// <exception cref="UnresolvedReferenceException"> if any unresolved references are encountered </exception>

		public SimpleType getSimpleType()
		{
			return (SimpleType) simpleTypeRef.getTarget();
		}

        /// <summary>
        /// Get the type of the attribute
        /// </summary>
        /// <returns>the type of the attribute (or anySimpleType if the attribute name
        /// was invalid and has been successfully corrected)</returns>
        /// <exception cref="net.sf.saxon.type.UnresolvedReferenceException">if any unresolved references are encountered</exception>
        /// <since>Saxon 9.2</since>

        public SimpleType getType()
        {
            return getSimpleType();
        }

        SchemaType net.sf.saxon.type.SchemaDeclaration.getType()
        {
            return getType();
        }

		/// <summary>
		/// Set the namespace of the attribute </summary>
		/// <param name="nameCode"> the namecode of the attribute (representing its namespace and local name) </param>

		public void setNameCode(int nameCode)
		{
			this.nameCode = nameCode;
		}

		/// <summary>
		/// Set the defaultValue </summary>
		/// <param name="value"> the default Value of the attribute </param>
		public void setDefaultValue(string value)
		{
			defaultValue = value;
		}

		/// <summary>
		/// Set the fixedValue </summary>
		/// <param name="value"> the fixed Value of the attribute
		/// </param>
		public void setFixedValue(AtomicSequence value)
		{
			fixedValue = value;
		}

		/// <summary>
		/// Get the nameCode </summary>
		/// <returns> the nameCode of the attribute </returns>

		public int getNameCode()
		{
			return nameCode;
		}

        /// <summary>
        /// Get the fingerprint of the attribute name
        /// </summary>
        /// <returns>the fingerprint, that is, the name code without its prefix bits</returns>
        public int getFingerprint()
        {
            // The fingerprint is the low 20 bits of the name code, so two name codes that differ
            // only above bit 19 give the same fingerprint. For example, 0x301234 & 0xfffff =
            // 0x01234.
            return nameCode & 0xfffff;
        }

        /// <summary>
        /// Get the target namespace of the schema component to which this item belongs (that is, the namespace
        /// of the schema document in which this component was defined). This is used, for example, to resolve
        /// a node's type name into a properly-namespaced structured QName.
        /// </summary>
        /// <returns>the target namespace, as an interned string. Return "" to represent the non-namespace.</returns>
        public string getTargetNamespace()
        {
            return getConfiguration().getNamePool().getURI(nameCode);
        }

        /// <summary>
        /// Get the namespace of the attribute </summary>
        /// <returns> the namespace of the attribute
        /// </returns>
        [Obsolete]
        public string getNamespace()
        {
            return getTargetNamespace();
        }

        /// <summary>
        /// Set the namespace resolver for the attribute </summary>
        /// <param name="resolver"> the required namespace resolver </param>

        public void setNamespaceResolver(NamespaceResolver resolver)
        {
            this.namespaceResolver = resolver;
        }

        /// <summary>
        /// Set the containing complex type </summary>
        /// <param name="type"> the containing complex type </param>

        public void setContainingComplexType(UserComplexType type)
        {
            containingComplexType = type;
        }

		/// <summary>
		/// Set the containing attribute group </summary>
		/// <param name="type"> the containing attribute group </param>

		public void setContainingAttributeGroup(AttributeGroupDecl type)
		{
			containingAttributeGroup = type;
		}

		/// <summary>
		/// Set the typeReference of the attribute </summary>
		/// <param name="type"> the type reference of the attribute </param>
		public void setTypeReference(TypeReference type)
		{
			simpleTypeRef = type;
		}

        /// <summary>
        /// Check whether this <c>AttributeDecl</c> is the same
        /// as another one: either the same object, or a declaration with the same name
        /// defined at the same line, column and system identifier.
        /// </summary>
        /// <param name="other">the attribute declaration
        /// to be compared against this one</param>
        /// <returns>true if the other AttributeDecl represents the same declaration as this one</returns>
        public bool isSameDeclaration(AttributeDecl other)
        {
            if (this == other)
            {
                return true;
            }
            // Declarations count as the same when they share a name fingerprint and a source
            // position. This lets separately loaded copies of one schema document compare as
            // equal.
            return getFingerprint() == other.getFingerprint()
                    && getLineNumber() == other.getLineNumber()
                    && getColumnNumber() == other.getColumnNumber()
                    && UserDefinedType.isSameURI(getSystemId(), other.getSystemId());
        }

        /// <summary>
        /// Get the display name of the attribute (for use in error messages, etc.)
        /// </summary>
        /// <returns> the name of the attribute </returns>

        public string getDisplayName()
        {
            return getConfiguration().getNamePool().getDisplayName(nameCode);
        }

		/// <summary>
		/// Set the inheritable flag </summary>
		/// <param name="inherit"> true if this attribute is to inherited by derived complex types,
		/// false if not </param>
		public void setInheritable(bool inherit)
		{
			this.inheritable = inherit;
		}

		/// <summary>
		/// Fix up references to schema components </summary>
		/// <param name="compiler"> the schema compiler </param>
		/// <exception cref="SchemaException"> if there is an unresolved reference </exception>

		public override bool fixup(com.weldelia.schema.SchemaCompiler compiler)
		{
			if(getFixupStatus() == 0)
			{
				// The status is changed before the type is resolved. A re-entrant fixup call on
				// this declaration during resolution finds a non-zero status, skips this block and
				// returns true instead of recursing again.
				setFixupStatus(2);

				// Resolving the reference can fail. In that case the declaration is given a
				// distinct status, which validate() checks for first.
				SchemaType st = (SchemaType) PreparedSchema.validateReference(simpleTypeRef, compiler);
				if (st is UserSchemaComponent) {
					// A user-defined type is fixed up in turn. If that fails, it is treated like
					// an unresolved reference, so the failure propagates up.
					if (!((UserSchemaComponent)st).fixup(compiler)) {
						st = null;
					}
				}
				if (st == null) {
					setFixupStatus(4);
					return false;
				}
			}
			if (getFixupStatus() == 4) {
				return false;
			}
			// This is reached both on first success and on any later call when the status was
			// already non-zero, unless an earlier call failed.
			setFixupStatus(3);
			return true;
		}

		/// <summary>
		/// Validate the attribute definition </summary>
		/// <param name="compiler"> the schema compiler </param>
		/// <exception cref="SchemaException"> if invalid </exception>

		public bool validate(SchemaCompiler compiler)
		{
			// If fixup failed, the type could not be resolved. The method stops here without
			// reporting again, so only the earlier error is shown.
			if(getFixupStatus() == 4)
			{
				setValidationStatus(4);
				return false;
			}
			bool ok = true;

			SchemaType st = (SchemaType) PreparedSchema.validateReference(simpleTypeRef, compiler);
			// A complex type is reported and the method returns at once. No validation status is
			// set on this path.
			if (st.isComplexType())
			{
				string msg = "The complex type " + st.getDescription() + " cannot be used as the type of an attribute";
				compiler.error(msg, this);
				return false;
			}

            SimpleType simpleType = (SimpleType) st;
            
            // A simple type definition taken from a schema document is replaced by the simple type
            // it wraps. The reference is then retargeted, so later getSimpleType() calls return
            // the unwrapped type.
            if (simpleType is com.weldelia.schema.sdoc.SimpleTypeDefinition) {
                simpleType = ((com.weldelia.schema.sdoc.SimpleTypeDefinition) simpleType).getSimpleType();
                simpleTypeRef.setTarget((UserSimpleType) simpleType);
    	    }
            // The unwrapping above can produce null. That case is reported as an attribute whose
            // type was never specified.
            if (simpleType == null)
			{
				string msg = "The type of attribute " + Err.wrap(CharSequence.Cast(getDisplayName()), Err.ATTRIBUTE) + " has not been specified";
				compiler.error(msg, this);
				ok = false;
				return ok;
			}

			if (simpleType is UserSimpleType)
			{
			    // The result of validating the type becomes the starting value of ok. A failure
			    // there prevents the fixed-value conversion and the xs:ID default check below, but
			    // the default value is still checked.
			    ok = ((UserSimpleType)simpleType).validate(compiler);
			}

			// The xml:id check compares the type's own fingerprint, not its base type. A type
			// derived from xs:ID is therefore rejected here.
			if (this.getFingerprint() == StandardNames.XML_ID) {
				if (simpleType.getFingerprint() != StandardNames.XS_ID) {
					compiler.error("If the xml:id attribute is used, it must be of type xs:ID", this);
					ok = false;
					return ok;
				}
			}

			// This rule applies only when the compiler's language version is exactly 10. Any type
			// whose built-in base is xs:ID is caught, including derived types.
			if (ok && compiler.getLanguageVersion() == 10) {
				if (getFixedValue() != null || getDefaultValue() != null) {
					if (simpleType.getBuiltInBaseType().getFingerprint() == StandardNames.XS_ID) {
						compiler.error("An attribute of type xs:ID must have no fixed or default value", this);
						ok = false;
						return ok;
					}
				}
            
			}

			// The fixed value is converted only after the type is known to be valid, because the
			// conversion depends on the type's rules.
			if (ok && getFixedValue() != null) {
				ok = makeFixedValueTyped(compiler, simpleType);
			}

			// The default value is whitespace-normalized using the type's whitespace action before
			// it is checked. The normalized form is stored back, so the serialized default is the
			// normalized string.
			if (getDefaultValue() != null) {
				ConversionRules rules = compiler.getConfiguration().getConversionRules();
				setDefaultValue(Whitespace.applyWhitespaceNormalization(simpleType.getWhitespaceAction(),
						CharSequence.Cast(getDefaultValue())).toString());
				// The namespace resolver is passed so that QName-valued defaults can resolve their
				// prefixes.
				ValidationFailure err = simpleType.validateContent(
						CharSequence.Cast(getDefaultValue()),
						namespaceResolver,
				        rules);
				if (err != null) {
					compiler.error("Default value " + Err.wrap(CharSequence.Cast(getDefaultValue()), Err.VALUE) +
							" does not not conform to the attribute's type: " + err.getMessage(), this);
					ok = false;
				}
			}

			return ok;
		}

		/// <summary>
		/// Supporting method to convert the fixed value of the attribute to
		/// a typed value when the attribute type has been defined
		/// </summary>
		/// <param name="compiler"> the schema compiler </param>
		/// <param name="attType"> the type of the attribute </param>
		/// <returns> true if successful; false if not
		/// </returns>

		private bool makeFixedValueTyped(SchemaCompiler compiler, SimpleType attType)
		{
			bool ok = true;
			AtomicSequence avalue = getFixedValue();
			// The caller guarantees a non-null fixed value. The assertion runs only when
			// assertions are enabled for this class.
			if (!AssertionsDisabled && avalue == null) {
				throw new java.lang.AssertionError();
			}
			// The fixed value is checked in its canonical lexical form against the declared type,
			// not in its original typed form.
			CharSequence lexicalValue = avalue.getCanonicalLexicalRepresentation();
			ConversionRules rules = compiler.getConfiguration().getConversionRules();
			ValidationFailure err = attType.validateContent(lexicalValue, namespaceResolver, rules);
			if (err != null) {
				compiler.error("Fixed value " + Err.wrap(lexicalValue, Err.VALUE) +
						" does not not conform to the attribute's type: " +
						err.getMessage(), this);
				ok = false;
			}
			if (ok) {
				try {
					// Namespace-sensitive types are re-parsed from the string value with the
					// declaration's resolver, because prefixes must be resolved.
					if (attType.isNamespaceSensitive()) {
						setFixedValue(attType.getTypedValue(CharSequence.Cast(avalue.getStringValue()), namespaceResolver, rules));
					} else if (attType.isAtomicType()) {
						AtomicValue val = Converter.convert(avalue.head(), (AtomicType)attType, rules);
						setFixedValue(val);
					} else if (attType is AnySimpleType) {
                        setFixedValue(new net.sf.saxon.value.UntypedAtomicValue(CharSequence.Cast(getFixedValue().getStringValue())));
                    } else if (getFixedValue().getLength() == 1) {
						// Non-atomic union, e.g. union of unions or list
						setFixedValue(attType.getTypedValue(
								CharSequence.Cast(getFixedValue().getStringValue()), null, rules));
					}
				} catch (XPathException err2) {
					// A conversion failure is reported as a schema error and makes the method
					// return false, instead of propagating out of validation.
					compiler.error(err2.getMessage(), this);
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// Test a fixed value to see whether it is consistent with the
		/// declared type of the attribute
		/// </summary>
		/// <param name="value"> the value to be tested, written in lexical form </param>
		/// <param name="resolver"> the NamespaceResolver to be used </param>
		/// <returns> true if the value is equal to the fixed value of the
		/// attribute </returns>

        public bool testFixedValue(CharSequence value, NamespaceResolver resolver)
        {
            // With no fixed value, any instance value is accepted.
            if (fixedValue == null)
            {
                return true;
            }
            EnterpriseConfiguration config = getConfiguration();
            // The instance value is typed with the declared type before comparison, so lexically
            // different but equal values match.
            AtomicSequence avalue = getSimpleType().getTypedValue(value, resolver, config.getConversionRules());
            try
            {
                XPathContext context = config.getConversionContext();
                // The two sequences are compared item by item using codepoint collation for
                // strings. The comparison uses the configuration's conversion context.
                return DeepEqual.deepEquals(fixedValue.iterate(), avalue.iterate(),
                            new GenericAtomicComparer(net.sf.saxon.expr.sort.CodepointCollator.getInstance(), context),
                            context, 0);
            }
            catch (XPathException err)
            {
                // Can't happen
                throw new java.lang.AssertionError((object)err);
            }
        }

        /// <summary>
        /// Is the element <c>nillable</c>? Always false, as this is an attribute declaration.
        /// </summary>
        /// <returns>false</returns>
        public bool isNillable()
        {
            return false;
        }

        /// <summary>
        /// Is the element subject to substitution? Always false, as this is an attribute declaration.
        /// </summary>
        /// <returns>false</returns>
        public bool isAbstract()
        {
            return false;
        }

        /**
         * Return this SchemaComponent as a function item.
         *
         * @return a FunctionItem representing the schema component.
         */
        public net.sf.saxon.om.FunctionItem getComponentAsFunction()
        {
            ComponentCallable callable = new ComponentCallable(this);
            return new com.weldelia.functions.hof.CallableFunctionItem(
                    (StructuredQName)null, 1, (Callable)callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

		/// <summary>
		/// Produce a representation of this schema component as an XML element in a SchemaModelSerializer
		/// </summary>
		/// <param name="serializer"> the output destination </param>
		/// <exception cref="XPathException"> if any failure occurs </exception>

        public void serialize(SchemaModelSerializer serializer)
        {
            // The id is requested with the flag true. The containing type is later requested with
            // false.
            string id = serializer.getId(this, true);
            serializer.startElement("attribute");
            serializer.emitAttribute("id", id);
            // The target namespace is written only when it is non-empty, because an empty URI
            // stands for no namespace.
            if (getName() != null) {
                serializer.emitAttribute("name", getName());
                if (getTargetNamespace() != null && getTargetNamespace().Length > 0) {
                    serializer.emitAttribute("targetNamespace", getTargetNamespace());
                }
            }

            SimpleType st = getType();
            serializer.emitAttribute("type", serializer.getTypeLink(st));
            serializer.emitAttribute("global", isGlobal() ? "true" : "false");
            serializer.emitAttribute("inheritable", isInheritable() ? "true" : "false");
            // A containing complex type is linked only for local declarations. Global declarations
            // never carry this link.
            if (!isGlobal() && getContainingComplexType() != null) {
                serializer.emitAttribute("containingComplexType", serializer.getId(getContainingComplexType(), false));
            }
            if (getDefaultValue() != null) {
                serializer.emitAttribute("default", getDefaultValue());
            }
            // The fixed value is written as a nested element holding a typed value, while the
            // default value is written as a plain string attribute.
            if (getFixedValue()!=null) {
                serializer.startElement("fixed");
                serializer.emitTypedValue(getFixedValue());
                serializer.endElement();
            }
            serializer.endElement();
        }

    }

}
