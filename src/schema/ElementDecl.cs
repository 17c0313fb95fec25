using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using com.weldelia.config;
using com.weldelia.functions.hof;
using com.weldelia.schema.sdoc;
using com.weldelia.validate;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using javax.xml.transform;
using IComparable = System.IComparable;

namespace com.weldelia.schema
{
	///
	/// <summary>* An element declaration in the schema</summary>
	[Serializable]
	[Implements(new string[]{"com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.SerializableSchemaComponent", "net.sf.saxon.type.SchemaDeclaration", "com.weldelia.schema.Term"})]
	public class ElementDecl : SchemaStructure, UserSchemaComponent, SerializableSchemaComponent, SchemaDeclaration, Term
	{
		// These status codes serve both validation and fixup. StatusInProgress marks a component
		// whose check is still under way.
		private const int StatusNone = 0;

		private const int StatusInProgress = 2;

		private const int StatusDoneOk = 3;

		private const int StatusDoneFail = 4;

		// This is the kind code given to the references created for substitution group heads.
		private const int ElementComponentKind = 801;

		// This bit in block prevents substitution; serialize writes it as "substitution".
		private const int DerivationSubstitution = 16;

		/// <summary>*
		/// * Bit settings for 'block' and 'final'
		/// </summary>
		private int block;

		private UserComplexType containingComplexType;

        /// <summary>* All identity constraints on this element declaration</summary>
		private java.util.List constraintRefs;

		private string defaultValue;

		/// <summary>* Flags for 'final' attributes. This value is the union of the DERIVATION_EXTENSION, DERIVATION_RESTRICTION</summary>
        /// <remarks>
        /// * Flags for 'final' attributes. This value is the union of the DERIVATION_EXTENSION, DERIVATION_RESTRICTION
        /// * and the SchemaType.DERIVATION_LIST used to prohibit subclassing of that type.
        /// </remarks>
		private int finalProhibitions;

		private AtomicSequence @fixed;

		private string fixedLexicalRepresentation;

		private IComparable fixedValueComparable;

		private bool global;

		private bool @abstract;

		private int nameCode;

		private NamespaceResolver namespaceResolver;

		private bool nillable;

        /// <summary>* List of SimpleComponentReferences for head elements (elements whose substitution group can contain this one)</summary>
		private java.util.List substitutionGroupOwners;

        /// <summary>* Set of ElementDeclarations that can participate in this one's substitution group</summary>
		private java.util.Set substitutionGroupMembers;

		private string targetNamespace;

		private TypeReference typeReference;

		/// <summary>* Set (all those ComplexTypes that explicitly name this element)</summary>
		private java.util.HashSet complexTypesUsingThisElement;

		private java.util.List typeAlternatives;

		/// <summary>*
		/// * An id that is unique for every declaration in the schema. Reductions and redefinitions are
		/// * assigned the id of their original (this is done in the method XSUtils.copySchemaComponent())
		/// </summary>
		private string generatedId;

		// When this is false, the assertion in validateSimpleValue throws AssertionError on a null
		// value type.
		internal static bool AssertionsDisabled;

		/// <summary>* Constructor (should be used only by the ComponentFactory)</summary>
		///
		/// <param name="config">the configuration</param>
		///
		/// <param name="global">true if this is a global elemenet declaration, false if local
		/// </param>
		///
		/// <param name="locator">location of the declaration in the source (for diagnostics)</param>
		public ElementDecl(EnterpriseConfiguration config, bool global, SourceLocator locator) 
		{
			block = 0;
			containingComplexType = null;
			constraintRefs = null;
			defaultValue = null;
			finalProhibitions = 0;
			@fixed = null;
			fixedLexicalRepresentation = null;
			fixedValueComparable = null;
			@abstract = false;
			nameCode = -1;
			nillable = false;
			substitutionGroupOwners = null;
			substitutionGroupMembers = new java.util.HashSet(10);
			typeReference = null;
			complexTypesUsingThisElement = new java.util.HashSet(20);
			typeAlternatives = null;
			generatedId = null;
			setLocator(locator);
            this.global = global;
            setConfiguration(config);
            // The list is never null after construction, so the loops over it need no null check.
            constraintRefs = new java.util.ArrayList(3);
        }

		/// <summary>* Get this element declaration as a function item</summary>
		///
		/// <returns>a function item giving access to the properties of this component</returns>
		public virtual FunctionItem getComponentAsFunction() 
		{
			ElementFunctionCallable callable = new ElementFunctionCallable(this);
			return new CallableFunctionItem(null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		/// <summary>* Get the fingerprint</summary>
		///
		/// <returns>the fingerprint (which is the fingerprint part of the nameCode, that is, a value in the range 0-1048575)</returns>
		public virtual int getFingerprint() 
		{
			return nameCode & NamePool.FP_MASK;
		}

		/// <summary>* Get the targetNamespace of this schema</summary>
		///
		/// <returns>either the target namespace, or null if there is no target namespace</returns>
		public virtual string getTargetNamespace() 
		{
			return targetNamespace;
		}

		/// <summary>*
		/// * Determine whether two element declarations are effectively the same. They have the same
		/// * name, same generated id, same block setting, same substitution group exclusions
		/// * and the same type reference.
		/// </summary>
		///
		/// <param name="other">another element declaration</param>
		///
		/// <returns>true if the two declarations are equivalent, false otherwise.</returns>
        public virtual bool isSameDeclaration(ElementDecl other) 
		{
			// identity rule
			if (this == other) return true;
            if (getFingerprint() != other.getFingerprint()) {
                return false;
            }
            // Reductions and redefinitions carry the id of their original, so copies of one
            // declaration still match here.
            if (!generatedId.Equals(other.generatedId)) {
                return false;
            }
            if (getBlock() != other.getBlock()) {
                return false;
            }
            if (getSubstitutionGroupExclusions() != other.getSubstitutionGroupExclusions()) {
                return false;
            }
            // If either side has no type reference, the types are not compared.
            if (typeReference != null && other.typeReference != null) {
                // special case for the anonymous complex type.
                if (typeReference.isAnonymousType()) {
                    if (!(other.typeReference.isAnonymousType())) {
                        return false;
                    }
                } else if (typeReference.getFingerprint() != other.typeReference.getFingerprint()) {
                    return false;
                }
            }
            return true;
		}

		/// <summary>* Get the display name of the element, in Clark notation</summary>
		///
		/// <returns>the expanded name of the element</returns>
		public virtual string getDisplayName() 
		{
			return getConfiguration().getNamePool().getClarkName(nameCode);
		}

		/// <summary>* Check that the heads of the substitution groups of this element are declared,
		/// * and check the substitution group for cycles</summary>
		///
		/// <param name="compiler">the schema compiler</param>
		///
		/// <exception cref="SchemaException">if a head element is not declared, or a cycle is found</exception>
		protected internal virtual void fixupSubstitutionGroup(SchemaCompiler compiler) 
		{
			if (substitutionGroupOwners != null) {
				foreach (ComponentReference headRef in substitutionGroupOwners) {
					ElementDecl head = (ElementDecl)PreparedSchema.validateReference(headRef, compiler);
					if (head == null) {
						string headName = compiler.getNamePool().getDisplayName(headRef.getFingerprint());
						throw new SchemaException("Element " + Err.wrap(headName, Err.ELEMENT) + " is referenced as head of a substitution group for " + Err.wrap(getDisplayName()) + ", but is not declared in the schema");
					}
				}
				// Each check starts with an empty path rooted at this element. The heads are
				// validated above first, so the walk finds them declared.
				lookForCycles(new java.util.Stack(), compiler);
			}
		}

		/// <summary>* Set the unique id.</summary>
		///
		/// <param name="id">a unique identifier assigned to the declaration in the original
		/// schema document</param>
		///
		/// <remarks>* The unique identifier is copied by XSUtils.copySchemaComponent()
		/// *  The method is also called when the element declaration is compiled from a global
		/// * element declaration.</remarks>
		public virtual void setGeneratedId(string id) 
		{
			generatedId = id;
		}

		/// <summary>* Set the NamespaceResolver</summary>
		///
		/// <param name="resolver">to resolve any prefixes in QName-valued attributes</param>
		public virtual void setNamespaceResolver(NamespaceResolver resolver) 
		{
			namespaceResolver = resolver;
		}

		/// <summary>* Add an identity constraint for this element declaration</summary>
		///
		/// <param name="constraint">the identity constraint</param>
		public virtual void addIdentityConstraint(IdentityConstraintReference constraint) 
		{
			// A null constraint is ignored.
			if (constraint == null) return;
			constraintRefs.add(constraint);
		}

		/// <summary>* Set the containing complex type</summary>
		///
		/// <param name="type">the enclosing complex type</param>
		public virtual void setContainingComplexType(UserComplexType type) 
		{
			containingComplexType = type;
		}

		/// <summary>* Determine whether derivation (extension or restriction) is allowed</summary>
		///
		/// <param name="derivation">the kind of derivation, for example
		/// <see cref="SchemaType.DERIVATION_LIST">SchemaType.DERIVATION_LIST</see></param>
		///
		/// <returns>true if this kind of derivation is allowed</returns>
		public virtual bool allowsDerivation(int derivation) 
		{
			// For example, with only the extension bit set in finalProhibitions, extension is
			// refused and restriction is allowed.
			return ((finalProhibitions & derivation) == 0);
		}

		/// <summary>* Ask whether this element has a fixed value, and if so, return the fixed value</summary>
		///
		/// <returns>the canonical lexical representation of the fixed value if there is one; otherwise null</returns>
		public virtual string getFixedValueLexicalRepresentation() 
		{
			return fixedLexicalRepresentation;
		}

		/// <summary>* Ask whether this element has a fixed value, and if so, return a compiled form of the fixed value</summary>
		///
		/// <returns>the typed value of the fixed value if there is one; otherwise null</returns>
		public virtual IComparable getFixedValueComparable() 
		{
			return fixedValueComparable;
		}

		/// <summary>* Register a type (whether anonymous or named) of which this element declaration is the parent</summary>
		///
		/// <param name="type">the type</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void registerComplexTypeUsingThisElement(UserComplexType type) 
		{
			// This is synchronized with addSubstitutionGroupMember, which iterates this set under
			// the same lock.
			complexTypesUsingThisElement.add(type);
		}

		/// <summary>* Determine whether this element is abstract</summary>
		///
		/// <param name="isAbstract">true if the element is abstract</param>
		public virtual void setAbstract(bool isAbstract) 
		{
			this.@abstract = isAbstract;
		}

		/// <summary>* Set block flags</summary>
		///
		/// <param name="block">bits indicating the derivations that are blocked, for example
		/// <see cref="SchemaType.DERIVATION_EXTENSION">SchemaType.DERIVATION_EXTENSION</see></param>
		public virtual void setBlock(int block) 
		{
			this.block = block;
		}

		/// <summary>* Set the value of final prohibitions. This represents the value of the attribute "final" in the
		/// * element declaration after first include/redefine inheritance has been resolved. Different values are
		/// * used to control element DEFINITIONS (complex extension or restriction) and to control element
		/// * REFERENCES (substitution group membership)</summary>
		///
		/// <param name="finalValue">the value of the final attribute</param>
		public virtual void setFinalProhibitions(int finalValue) 
		{
			this.finalProhibitions = finalValue;
		}

		/// <summary>* Set whether this element is nillable</summary>
		///
		/// <param name="nillable">true if the element is nillable</param>
		public virtual void setNillable(bool nillable) 
		{
			this.nillable = nillable;
		}

		/// <summary>* Define the name of this element (and set the target namespace to the namespace part of the
		/// name, or null if it is in no namespace)</summary>
		///
		/// <param name="nameCode">the name of the element (excluding the prefix). In the
		/// case of global element declarations, the nameCode is set when the component is
		/// constructed; in the case of local element declarations (particles), the nameCode
		/// is set during schema preparation. If the declaration is anonymous, this is null.</param>
		public virtual void setNameCode(int nameCode) 
		{
			this.nameCode = nameCode;
			targetNamespace = getConfiguration().getNamePool().getURI(nameCode);
			// An element is always a member of its own substitution group, as getSubstitutionGroup
			// documents.
			substitutionGroupMembers.add(this);
		}

		/// <summary>* Add a head of the substitution group</summary>
		///
		/// <param name="nameCode">the name (of the head of the substitution group)</param>
		public virtual void addSubstitutionGroupHead(int nameCode) 
		{
			if (substitutionGroupOwners == null) {
				substitutionGroupOwners = new java.util.ArrayList(2);
			}
			// Heads are recorded by name only and resolved later. The locator points errors at
			// this declaration.
			SimpleComponentReference @ref = new SimpleComponentReference(ElementComponentKind, nameCode, getConfiguration());
			@ref.setLocator(this);
			substitutionGroupOwners.add(@ref);
		}

		/// <summary>* Get the element substitution group: that is, the set of element declarations that can
		/// be substituted for this element.</summary>
		///
		/// <remarks>The group always includes the element being substituted for (that is, a
		/// typical call is: isSubstitutionGroupMembers.contains(givenDecl).</remarks>
		///
		/// <returns>the set of declarations that are member of the substitution group</returns>
		public virtual java.util.Set getSubstitutionGroup() 
		{
			return substitutionGroupMembers;
		}

		/// <summary>* Set the type reference of this element declaration</summary>
		///
		/// <param name="type">the type</param>
		public virtual void setTypeReference(TypeReference type) 
		{
			typeReference = type;
		}

		/// <summary>* Add an alternative type for this element (for XSD 1.1)</summary>
		///
		/// <param name="alternative">the alternative type</param>
		public virtual void addTypeAlternative(TypeAlternative alternative) 
		{
			if (typeAlternatives == null) {
				typeAlternatives = new java.util.ArrayList(5);
			}
			typeAlternatives.add(alternative);
		}

		/// <summary>* Construct a NodeTest that matches this schema element declaration. (Overrides the standard
		/// * implementation)</summary>
		///
		/// <returns>a NodeTest that matches this element declaration</returns>
		public virtual NodeTest makeSchemaNodeTest() 
		{
			return new SchemaElementTest(this);
		}

		/// <summary>*
		/// * Validate this element declaration. This method is called for all element declarations in a schema
		/// * when the schema is validated; the method may be called many times, so it must confirm that the work
		/// * has already been done when this is the case.
		/// </summary>
		///
		/// <param name="compiler">the schema compiler</param>
		///
		/// <returns>
		/// true if the element declaration is valid, false if there are errors. If indeterminate, because
		/// something it depends on has not yet been type checked
		/// </returns>
		///
		/// <exception cref="SchemaException">if any failure occurs</exception>
		public virtual bool validate(SchemaCompiler compiler) 
		{
			// A completed or in-progress check is not repeated. The in-progress case stops the
			// recursion when validating the type leads back to this element.
			switch (getValidationStatus()) {
				case StatusDoneOk:
					return true;

				case StatusDoneFail:
					return false;

				case StatusInProgress:
					return true;
			}
			// This must be set before any nested validate call so that the recursion guard above
			// takes effect.
			setValidationStatus(StatusInProgress);
			// indicates this component is in the process of being validated, to break recursion loops
			bool ok = true;
			bool reportSubstitutionGroupProblems = true;
			if (typeReference != null) {
				typeReference.tryToResolve(compiler);
			} else if (substitutionGroupOwners != null) {
                // XSD 1.1: if no type specified it defaults to the declared type of the head element
                ElementDecl firstHead = (ElementDecl)PreparedSchema.validateReference((ComponentReference)substitutionGroupOwners.get(0), compiler);
                SchemaType firstType = firstHead.getType();
                typeReference = new TypeReference(firstType.getFingerprint(), getConfiguration(), this);
                typeReference.setTarget(firstType);
                reportSubstitutionGroupProblems = false;
			}
			if (typeReference != null) {
				PreparedSchema.validateReference(typeReference, compiler);
				// If the type cannot be resolved, validation ends here as a failure, and nothing
				// further is checked.
				if (!typeReference.isResolved()) {
					setValidationStatus(StatusDoneFail);
					return false;
				}
			}
			SchemaType type = getType();
			if (type != null) {
				if (type.isComplexType()) {
					if (type is UserComplexType) {
						// Results are combined with &= so that one pass reports every error,
						// instead of stopping at the first.
						ok &= ((UserComplexType)type).validate(compiler);
					}
				} else if(type.isSimpleType()) {
					// Check that xs:ID has no fixed or default value (XSD 1.0 only)
					SimpleType ast = (SimpleType)type;
					if (ast is UserSimpleType) {
						ok &= ((UserSimpleType)ast).validate(compiler);
					}
					if (ok && compiler.getLanguageVersion() == Configuration.XSD10) {
                        if (getFixedValue() != null || getDefaultValue() != null) {
                            // The built-in base type is compared, so types derived from xs:ID are
                            // caught as well.
                            if (((SimpleType)ast).getBuiltInBaseType().getFingerprint() == StandardNames.XS_ID) {
                                compiler.error("An element of type xs:ID must have no fixed or default value", this);
                                ok = false;
                            }
                        }
                    }
				}
				// For fixed, the validation also replaces the stored fixed value with one typed
				// against the content type. For default, it replaces the stored string with its
				// whitespace-normalized form.
				if (getFixedValue() != null) {
					ok &= validateSimpleValue(type, "fixed", compiler);
				}
				if (getDefaultValue() != null) {
					ok &= validateSimpleValue(type, "default", compiler);
				}
                // Check that the type of the declaration is allowed in the
                // substition group, if there is one.
                bool first = true;
                if (substitutionGroupOwners != null) {
				    foreach (ComponentReference headRef in substitutionGroupOwners) {
                        if (reportSubstitutionGroupProblems || !first) {
                            ElementDecl head = (ElementDecl)PreparedSchema.validateReference(headRef, compiler);
                            SchemaType headType = head.getType();
                            try {
                                // Test that the type of this element is validly derived from
                                // the type of the substitution group head element.
                                compiler.getConfiguration().checkTypeDerivationIsOK(
                                    type, headType, head.finalProhibitions);
                            } catch (SchemaException ex) {
                                compiler.error("Element " + getDisplayName()
                                                + " cannot be in the substitution group of "
                                                + head.getDisplayName()
                                                + ". " + ex.getMessage(), this);
                                ok = false;
                            }
                        }
                        // Under XSD 1.0, every head after the first is reported as an error.
                        if (compiler.getLanguageVersion() == Configuration.XSD10 && !first) {
                            compiler.error("In XML Schema 1.0, an element can participate in one substitution group only", this);
                        }
                        first = false;
                    }
                }
				// Identity constraints are queued with the compiler for a type check against this
				// element's type, rather than checked here.
				foreach (IdentityConstraintReference constraintRef in constraintRefs) {
					compiler.addPendingTypeCheck(constraintRef, type);
				}
			}
			if (hasTypeAlternatives()) {
				foreach (TypeAlternative alternative in getTypeAlternatives()) {
					SchemaType altType = alternative.getSchemaType();
					if (altType is UserDefinedType) {
						ok &= ((UserSchemaComponent)altType).validate(compiler);
					}
					// Alternatives whose type is the error type skip the derivation check.
					if (altType != ErrorType.getInstance()) {
						try {
							// Test that the alternative type is validly derived from the element type
							compiler.getConfiguration().checkTypeDerivationIsOK(
								altType, type, getSubstitutionGroupExclusions());
						} catch (SchemaException ex) {
							compiler.error("Invalid alternative type. " + ex.getMessage(), alternative);
							ok = false;
						}
					}
				}
			}
			foreach (IdentityConstraintReference constraintRef in constraintRefs) {
				constraintRef.tryToResolve(compiler);
				// An unresolvable constraint reference ends validation at once.
				if (!constraintRef.isResolved()) {
					compiler.error("Cannot resolve integrity constraint reference " + compiler.getNamePool().getDisplayName(constraintRef.getFingerprint()), this);
					setValidationStatus(StatusDoneFail);
					return false;
				}
				IdentityConstraint ic = constraintRef.getTarget();
				int correctKind = constraintRef.getExpectedKindOfConstraint();
				// The reference states which kind of constraint it expects, and the target must be
				// of that class. Any other expected kind is not checked.
				switch (correctKind) {
					case StandardNames.XS_KEY:
						if (!(ic is Key)) {
							compiler.error("Target of xs:key reference must be an xs:key element", constraintRef);
							ok = false;
						}
						break;

					case StandardNames.XS_KEYREF:
						if (!(ic is KeyRef)) {
							compiler.error("Target of xs:keyref reference must be an xs:keyref element", constraintRef);
							ok = false;
						}
						break;

					case StandardNames.XS_UNIQUE:
						if (!(ic is Unique)) {
							compiler.error("Target of xs:unique reference must be an xs:unique element", constraintRef);
							ok = false;
						}
						break;
				}
			}
			setValidationStatus(ok ? StatusDoneOk : StatusDoneFail);
			return ok;
		}

		/// <summary>* Make a version of the fixed value that has been converted to the value space of the supplied type</summary>
		///
		/// <param name="value">the original fixed value as a string</param>
		///
		/// <param name="type">the simple content type</param>
		///
		/// <param name="compiler">the schema compiler</param>
		///
		/// <returns>true if the (normalized) fixed value is valid against the element's content type, false if not</returns>
		///
		/// <exception cref="SchemaException">if the value supplied is not valid against the given type</exception>
		private bool makeFixedValueTyped(string value, SimpleType type, SchemaCompiler compiler) 
		{
			ConversionRules rules = getConfiguration().getConversionRules();
			int whitespace = type.getWhitespaceAction();
			// The type's whitespace facet decides the normalization. For example, under collapse,
			// "  12  " becomes "12" before the typed value is built.
			string normalizedValue = Whitespace.applyWhitespaceNormalization(whitespace, value).toString();
			ValidationFailure failure = type.validateContent(value, namespaceResolver, rules);
			if (failure != null) {
				compiler.error("The fixed value " + Err.wrap(value, Err.VALUE) + " does not not conform to the element's content type: " + failure.getMessage(), this);
				return false;
			}
			setFixedValue(type.getTypedValue(normalizedValue, namespaceResolver, rules));
			return true;
		}

		/// <summary>* Set the default value</summary>
		///
		/// <param name="value">the default value</param>
		public virtual void setDefaultValue(string value) 
		{
			defaultValue = value;
		}

		/// <summary>* Set the fixed value</summary>
		///
		/// <param name="value">A pre-converted fixed value compatible
		/// with the element type, or null if there
		/// is no fixed value constraint.</param>
		public virtual void setFixedValue(AtomicSequence value) 
		{
			@fixed = value;
			if (value != null) {
				// The canonical lexical form and the comparable form are worked out once here, so
				// the getters return them without any conversion.
				fixedLexicalRepresentation = value.getCanonicalLexicalRepresentation().toString();
				fixedValueComparable = value.getSchemaComparable();
			}
		}

		/// <summary>* Get the type fingerprint</summary>
		///
		/// <returns>the fingerprint of the type name</returns>
		public virtual int getTypeFingerprint() 
		{
			// -1 marks "no type reference"; equals and hashCode both use this value.
			return typeReference == null ? -1 : typeReference.getFingerprint();
		}

		/// <summary>* Return the type of the element</summary>
		///
		/// <returns>the type of the element</returns>
		///
		/// <exception cref="UnresolvedReferenceException">if the references cannot be resolved</exception>
		public virtual SchemaType getType() 
		{
			// An element with no type reference has the type xs:anyType.
			if (typeReference == null) {
				return AnyType.getInstance();
			}
			// force the reference to be resolved. If it can't be resolved, throw
			// UnresolvedReferenceException
			object target = typeReference.getTarget();
			// The definition is replaced by its simple type and stored back, so later calls skip
			// this unwrapping.
			if (target is SimpleTypeDefinition) {
				target = ((SimpleTypeDefinition)target).getSimpleType();
				typeReference.setTarget((UserSimpleType)target);
			}
			return (SchemaType)target;
		}

		/// <summary>* Test whether two element declarations have the same type table: that is, the same
		/// * declared type and the same list of type alternatives</summary>
		///
		/// <param name="other">another element declaration</param>
		///
		/// <returns>true if the two type tables are equivalent</returns>
		public virtual bool hasSameTypeTable(ElementDecl other) 
		{
			// No need to do all this stuff if the declarations are the same
			if (isSameDeclaration(other)) {
				return true;
			}
			if (typeAlternatives == null && other.typeAlternatives == null) {
                return true;
			}
            if (typeAlternatives == null || other.typeAlternatives == null) {
                return false;
            }
            if (typeAlternatives.size() != other.typeAlternatives.size()) {
                return false;
            }
            // The declared types are compared only when both declarations have alternatives.
            if (!getType().isSameType(other.getType())) {
                return false;
            }
			// Alternatives are compared pairwise by position, so the same alternatives in a
			// different order count as different.
			for (int i = 0; i < typeAlternatives.size(); i++) {
				TypeAlternative alt = (TypeAlternative)typeAlternatives.get(i);
				TypeAlternative oalt = (TypeAlternative)other.typeAlternatives.get(i);
				XPathExpression test = alt.getCondition();
				XPathExpression otest = oalt.getCondition();
				// A condition present on only one side is a mismatch.
				if ((test == null ? 1 : 0) != (otest == null ? 1 : 0)) {
					return false;
				}
				if (test != null && !Equals(test.getInternalExpression(), otest.getInternalExpression())) {
					return false;
				}
				if (!alt.getDefaultElementNamespace().Equals(oalt.getDefaultElementNamespace())) {
					return false;
				}
				if (!alt.getBaseURI().Equals(oalt.getBaseURI())) {
					return false;
				}
				if (!alt.getSchemaType().isSameType(oalt.getSchemaType())) {
					return false;
				}
				// Compare all the namespace bindings
				java.util.HashSet prefixes = new java.util.HashSet();
				java.util.Iterator iter = alt.getNamespaceContext().iteratePrefixes();
				while (iter.hasNext()) {
					prefixes.add(iter.next());
				}

				iter = oalt.getNamespaceContext().iteratePrefixes();
				while (iter.hasNext()) {
					string prefix = (string)iter.next();
					if (!prefixes.contains(prefix)) {
						return false;
					}
				}

				// Check all the bindings
				iter = prefixes.iterator();
				while (iter.hasNext()) {
					string prefix = (string)iter.next();
					if (!alt.getNamespaceContext().getURIForPrefix(prefix, false).Equals(oalt.getNamespaceContext().getURIForPrefix(prefix, false))) {
						return false;
					}
				}
			}
            return true;
		}

		/// <summary>* Test whether this element declaration is a global element declaration (that is, a child of xs:schema)</summary>
		///
		/// <returns>true if this is a global element declaration</returns>
		public virtual bool isGlobal() 
		{
			return global;
		}

		/// <summary>* Get the members of the substitution group of this element</summary>
		///
		/// <returns>the set of element declarations that can substitute for this element</returns>
		public virtual java.util.Set getSubstitutionGroupMembers() 
		{
			return substitutionGroupMembers;
		}

		/// <summary>* Get the alternative types</summary>
		///
		/// <returns>the list of alternative types</returns>
        public virtual java.util.List getTypeAlternatives() 
		{
			return typeAlternatives;
		}

        // This returns the element's own list object, not a copy.
        internal static java.util.List GetTypeAlternativesOf(ElementDecl decl)
        {
            return decl.typeAlternatives;
        }

        /// <summary>* Get the containing complex type</summary>
        ///
        /// <returns>the type within which this element is declared, if it is local</returns>
		public virtual UserComplexType getContainingComplexType() 
		{
			return containingComplexType;
		}

		/// <summary>* Get the fixed value</summary>
		///
		/// <returns>the fixed value converted to the value space of the element type</returns>
		public virtual AtomicSequence getFixedValue() 
		{
			return @fixed;
		}

		/// <summary>* Get the default value</summary>
		///
		/// <returns>the default value as a normalized string</returns>
		public virtual string getDefaultValue() 
		{
			return defaultValue;
		}

		/// <summary>* Get the unqualified name of the element</summary>
		///
		/// <returns>the unqualified name, provided the name is not anonymous</returns>
		public virtual string getName() 
		{
			// -1 marks an unnamed declaration; serialize then writes no name.
			return nameCode == -1 ? null : getConfiguration().getNamePool().getLocalName(nameCode);
		}

		/// <summary>* Determine whether any type alternatives exist</summary>
		///
		/// <returns>true if alternative types exist</returns>
		public virtual bool hasTypeAlternatives() 
		{
			return typeAlternatives != null;
		}

		/// <summary>* Get the setting of the "nillable" attribute, if this is a local element declaration</summary>
		///
		/// <returns>true if nillable, false if not</returns>
		public virtual bool isNillable() 
		{
			return nillable;
		}

		/// <summary>* Get the array of Identity Constraints defined on this element declaration</summary>
		///
		/// <returns>the list of identity constraints</returns>
		public virtual java.util.List getIdentityConstraints() 
		{
			return constraintRefs;
		}

		/// <summary>* Gather all of the nameCodes of this elements substitution group owner as a simple bag</summary>
		///
		/// <remarks>Callers should be prepared for an empty set.</remarks>
		///
		/// <returns>the set of elements that can have this element as a member of their substitution group</returns>
		///
		/// <exception cref="UnresolvedReferenceException">if there are unresolved dependencies</exception>
        public virtual java.util.Set getSubstitutionGroupOwners() 
		{
			if (substitutionGroupOwners != null) {
				java.util.Set result = new java.util.HashSet(substitutionGroupOwners.size());
				foreach (ComponentReference headRef in substitutionGroupOwners) {
					// Each reference must already be resolved, because getTarget is called
					// directly. Duplicate heads collapse into one entry. The empty case returns
					// the shared empty set from java.util.Collections.
					result.add((ElementDecl)headRef.getTarget());
				}
				return result;
			} else {
				return java.util.Collections.emptySet();
			}
		}

		/// <summary>* Get the substitution group exclusions</summary>
		///
		/// <returns>bit settings for individual exclusions</returns>
		public virtual int getSubstitutionGroupExclusions() 
		{
			return finalProhibitions;
		}

		/// <summary>* Get the block setting</summary>
		///
		/// <returns>the bit settings</returns>
		public virtual int getBlock() 
		{
			return block;
		}

		/// <summary>* Test whether this element is abstract</summary>
		///
		/// <returns>true if the attribute abstract is set to true</returns>
		public virtual bool isAbstract() 
		{
			return @abstract;
		}

		/// <summary>* Gather the entire set of elements that are capable of doing substitution for this element</summary>
		///
		/// <param name="headSet">a None-null Set that implements {@code contains()}.</param>
		///
		/// <exception cref="UnresolvedReferenceException">if any of the give elements is not resolved yet.</exception>
        public virtual void gatherSubstitutionGroupOwnersTransitively(java.util.Set headSet) 
		{
			// The result set also serves as the visited set, so a loop among heads cannot recurse
			// forever. This element itself is included in the result.
			if (!headSet.contains(this)) {
				headSet.add(this);
				if (substitutionGroupOwners != null) {
					foreach (ComponentReference headRef in substitutionGroupOwners) {
						((ElementDecl)headRef.getTarget()).gatherSubstitutionGroupOwnersTransitively(headSet);
					}
				}
			}
		}

		/// <summary>* Fix up all references within this declaration</summary>
		///
		/// <param name="compiler">the SchemaCompiler</param>
		///
		/// <returns>true if all references have been resolved</returns>
		///
		/// <exception cref="SchemaException">if a fixup error occurs</exception>
        public override bool fixup(SchemaCompiler compiler) 
		{
			bool ok = true;
			// Work is done only on the first call. The in-progress status stops the recursion when
			// a head or type leads back to this element.
			if (getFixupStatus() == StatusNone) {
				setFixupStatus(StatusInProgress);
				
				if (substitutionGroupOwners != null) {
					foreach (ComponentReference headRef in substitutionGroupOwners) {
						ElementDecl head = (ElementDecl)PreparedSchema.validateReference(headRef, compiler);
						if (head == null) {
							setFixupStatus(StatusDoneFail);
							return false;
						}
						ok = (head.fixup(compiler));
					}
				}
				if (typeReference != null) {
                    SchemaType specifiedType = (SchemaType)PreparedSchema.validateReference(typeReference, compiler);
					if (specifiedType == null) {
						setFixupStatus(StatusDoneFail);
						return false;
					}
					// Built-in types need no fixup.
					if (specifiedType is UserSchemaComponent) { // no fixup required for built-in types
						ok &= ((UserSchemaComponent)specifiedType).fixup(compiler);
					}
				}
				if (hasTypeAlternatives()) {
					foreach (TypeAlternative alternative in getTypeAlternatives()) {
						ok &= (alternative.fixup(compiler));
					}
				}
                // Constraint references are only attempted here; unresolved ones are reported by
                // validate.
                foreach (IdentityConstraintReference constraintRef in constraintRefs) {
                    constraintRef.tryToResolve(compiler);
                }
				setFixupStatus(ok ? StatusDoneOk : StatusDoneFail);
			} else if (getFixupStatus() == StatusDoneFail) {
				return false;
			}
			return ok;
		}

		/// <summary>* Determine whether this element declaration can validly be used in a substitution group
		/// * for another element declaration</summary>
		///
		/// <param name="head">the head of the substitution group</param>
		///
		/// <returns>null if the substitution is valid, otherwise a message explaining why it is not valid</returns>
		private string isValidlySubstitutable(ElementDecl head) 
		{
			int headBlock = head.getBlock();
			// An element can always stand for itself, even when the head blocks substitution.
			if (this == head) {
				return null;
			}
			// Bit 16 (DerivationSubstitution) in the head's block shuts out every member other
			// than the head itself.
			if ((headBlock & DerivationSubstitution) != 0) {
				return "substitution has been blocked";
			}
			bool mmbr = false;
            // The set is used as a work list. An arbitrary element is taken out and its own heads
            // are added, until the head is found or the list runs dry. This finds indirect
            // membership through a chain of heads.
            java.util.HashSet visited = new java.util.HashSet(4);
			visited.add(this);
			while (!visited.isEmpty()) {
				if (visited.contains(head)) {
					mmbr = true;
					break;
				}
				ElementDecl next = (ElementDecl)visited.iterator().next();
				visited.remove(next);
				visited.addAll(next.getSubstitutionGroupOwners());
			}
			if (mmbr == false) {
				return "element declaration is not a member of the substitution group";
			}
			// Verify type derivation
			int typeBlock = 0;
			int derivationMethod = headBlock;
			SchemaType t = getType();
			while (t != null && t != AnyType.getInstance() && !t.isSameType(head.getType())) {
				typeBlock |= t.getDerivationMethod();
				t = t.getBaseType();
				derivationMethod |= t.getBlock();
			}
			if ((typeBlock & derivationMethod) != 0) {
				return "required type derivation method (extension or restriction) has been blocked";
			}
			return null;
		}

		/// <summary>* Get the name code of the element</summary>
		///
		/// <returns>the name code, or -1 if the name has not been set</returns>
		public virtual int getNameCode() 
		{
			return nameCode;
		}

		/// <summary>* Add a member to the substitution group</summary>
		///
		/// <param name="member">the member of the substitution group</param>
		///
		/// <param name="compiler">the schema compiler</param>
		///
		/// <exception cref="SchemaException">if the member cannot validly be added</exception>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public virtual void addSubstitutionGroupMember(ElementDecl member, SchemaCompiler compiler) 
		{
			// A member already present is ignored. Because setNameCode puts the element in its own
			// group, adding the element itself is then a no-op.
			if (substitutionGroupMembers.contains(member)) {
				return;
			}
			EnterpriseConfiguration config = getConfiguration();
			string msg;
			if (member != this) {
				// The member is fixed up first so that its head references are resolved before
				// isValidlySubstitutable follows them through getTarget.
				if (!member.fixup(compiler)) {
					return;
				}
				msg = member.isValidlySubstitutable(this);
				if (msg != null) {
					bool isError = false;
					// Under XSD 1.1, only a blocked derivation method is a hard error. Every other
					// reason, and every reason under other versions, gives a warning, and the
					// member is then not added.
					if (compiler.getConfiguration().getXsdVersion() == Configuration.XSD11 && msg.StartsWith("required type derivation method")) {
						isError = true;
					}
                    string memberName = compiler.getNamePool().getDisplayName(member.getNameCode());
					msg = "Element " + Err.wrap(memberName, Err.ELEMENT) + " cannot participate in the substitution group of element " + Err.wrap(getName(), Err.ELEMENT) + ": " + msg;
					// This adds a hint when the member could instead substitute for one of this
					// element's own heads. If any head is still unresolved, the hint is simply
					// left out.
					try {
						java.util.Set headSet = getSubstitutionGroupOwners();
						foreach (ElementDecl head in headSet) {
							if (member.isValidlySubstitutable(head) == null) {
								string headName = compiler.getNamePool().getDisplayName(head.getNameCode());
								msg = msg + ". However, element " + Err.wrap(memberName, Err.ELEMENT) + " can substitute for element " + Err.wrap(headName, Err.ELEMENT);
								break;
							}
						}
					} catch (UnresolvedReferenceException) {
					}
					if (isError) {
						compiler.error(msg, member);
						throw new SchemaException("Disallowed substitution group membership");
					} else {
						compiler.warning(msg, member);
						return;
					}
	
				}
			}
			if (member != this) {
				// Once the target namespace is sealed, the group can no longer grow. Adding the
				// element itself is still allowed.
				if (config.isSealedNamespace(getTargetNamespace())) {
					msg = "It is not possible to add to the substitution group of element " + getName() + " in namespace '" + getTargetNamespace() + "', because the schema for that namespace has already been used for validating instance documents," + " or for compiling queries or stylesheets";
					SchemaException err = new SchemaException(msg);
					err.setLocator(member);
					throw err;
				}
			}
			// The member is added before the recompile so that the recompiled types see it.
			substitutionGroupMembers.add(member);
			// Recompile complex types that use this element (they might contain
			// wildcards that use the extension members)
			if (member != this) {
				// This iterates the types registered through registerComplexTypeUsingThisElement.
				// Both methods lock on this object, so the set cannot change during the loop.
				foreach (UserComplexType complexType in complexTypesUsingThisElement) {
					complexType.recompile(compiler);
				}
			}
		}

		/// <summary>* Check for circularities in the substitution group. The substitution group forms a tree where</summary>
		///
		/// <param name="references">the nameCodes of the elements already passed</param>
		///
		/// <param name="compiler">the schema compiler</param>
		///
		/// <exception cref="SchemaException">if a cycle is found</exception>
        public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler) 
		{
			// The stack holds the path of elements walked so far, from the element that started
			// the walk up through its heads. Each one is added as a member of this head, so every
			// head gets all its transitive members. For example, if A names B as head and B names
			// C, the walk from A adds A to B, then A and B to C. Finding this element already on
			// the path means the chain of heads loops back on itself.
			foreach (UserSchemaComponent member in references) {
                ElementDecl memberDecl = (ElementDecl)member;
                if (memberDecl == this) {
					compiler.error("Element declaration " + getDisplayName() + " participates in a substitution group whose definition is circular", this);
					throw new SchemaException("Circular definition found");
				}
				addSubstitutionGroupMember(memberDecl, compiler);
			}
			if (substitutionGroupOwners != null) {
				// Pushed before visiting the heads and popped after, so each head sees the same
				// path and sibling heads do not see each other.
				references.push(this);
				foreach (ComponentReference headRef in substitutionGroupOwners) {
					// A head that cannot be resolved is passed over here; an undeclared head has
					// already been reported by fixupSubstitutionGroup.
					headRef.tryToResolve(compiler);
					if (headRef.isResolved()) {
						ElementDecl head = (ElementDecl)headRef.getTarget();
						head.lookForCycles(references, compiler);
					}
				}
				references.pop();
			}
		}

		/// <summary>* Test whether a value conforms to a given simple type</summary>
		///
		/// <param name="type">the simple type</param>
		///
		/// <param name="property">the property being tested: either "fixed" or "default"</param>
		///
		/// <param name="compiler">the SchemaCompiler, which supplies the atomic value converter</param>
		///
		/// <returns>true if the value conforms, false if it does not</returns>
		///
		/// <exception cref="SchemaException">if the supplied simple type is not one of the 25 built-in simple types;
		/// or if the value does not conform to the type</exception>
        private bool validateSimpleValue(SchemaType type, string property, SchemaCompiler compiler) 
		{
			SchemaType valueType;
			// The value is checked against the simple type, the simple content type, or, for
			// emptiable mixed content, xs:string.
			if (type.isSimpleType()) {
				valueType = (SimpleType)type;
			}
			else if (((ComplexType)type).isSimpleContent()) {
				valueType = ((ComplexType)type).getSimpleContentType();
			}
			else if (((ComplexType)type).isMixedContent()) {
				if (!((ComplexType)type).isEmptiable()) {
					compiler.error("An element with mixed content may have a " + property +
							   " value only if its type is emptiable", this);
					return false;
				}
				valueType = BuiltInAtomicType.STRING; // ignored
			}
			else {
				// Element-only and empty content cannot carry a fixed or default value.
				compiler.error("An element with a " + property +
						   " value must have simple or mixed content", this);
				return false;
			}

			if (!AssertionsDisabled && valueType == null) throw new java.lang.AssertionError();

            string value;
            // Any property other than "fixed" is treated as "default". The fixed value is read
            // back from its already typed form.
            if (property.Equals("fixed")) {
                value = getFixedValue().getStringValue();
			} else {
                value = getDefaultValue();
			}
			try {
				// A SimpleTypeDefinition is validated and then replaced by the simple type it
				// defines.
				if (valueType is SimpleTypeDefinition) {
					if (!((SimpleTypeDefinition)valueType).validate(compiler)) {
						return false;
					}
                    valueType = ((SimpleTypeDefinition)valueType).getSimpleType();
				}
				if (property.Equals("fixed")) {
					if (!makeFixedValueTyped(value, (SimpleType)valueType, compiler)) {
						return false;
					}
                } else {
				    Configuration config = compiler.getConfiguration();
				    ConversionRules rules = config.getConversionRules();
				    int whitespace = ((SimpleType)valueType).getWhitespaceAction();
                    string normalizedValue = Whitespace.applyWhitespaceNormalization(whitespace, value).toString();
                    ValidationFailure failure = ((SimpleType)valueType).validateContent(
							value, namespaceResolver, rules);
					if (failure != null) {
						compiler.error("The " + Err.wrap(property, Err.ATTRIBUTE) + " value " + Err.wrap(value, Err.VALUE) + " does not not conform to the element's content type: " + failure.getMessage(), this);
						return false;
					}
					// The default is stored normalized, so getDefaultValue returns, for example,
					// "a b" for "  a  b " under collapse.
					setDefaultValue(normalizedValue);
				}
			} catch (ValidationException) {
						// A conversion failure gives a message without the underlying detail.
						compiler.error("The " + Err.wrap(property, Err.ATTRIBUTE) + " value " + Err.wrap(value, Err.VALUE) + " does not not conform to the element's content type", this);
						return false;
			}
			return true;
		}

		/// <summary>* Display the element declaration in string form (for diagnostics)</summary>
		///
		/// <returns>a string describing the type</returns>
        public override string toString() 
		{
			return "ElementDeclaration " + getName();
		}

		/// <summary>* Serialize the component as XML (for SCM files)</summary>
		///
		/// <param name="serializer">the serializer currently being used to write the output file</param>
		///
		/// <exception cref="XPathException">if any failure occurs</exception>
        public virtual void serialize(SchemaModelSerializer serializer) 
		{
			string id = serializer.getId(this, true);
			serializer.startElement("element");
			serializer.emitAttribute("id", id);
			if (getName() != null) {
				serializer.emitAttribute("name", getName());
                if (getTargetNamespace().Length != 0) {
                    serializer.emitAttribute("targetNamespace", getTargetNamespace());
                }
            }
			// A type is always written; with no type reference, this is xs:anyType.
			serializer.emitAttribute("type", serializer.getTypeLink(getType()));
			serializer.emitAttribute("global", (global ? "true" : "false"));
			if (!global) {
                if (containingComplexType != null) {
                    serializer.emitAttribute("containingComplexType", serializer.getId(containingComplexType, false));
                }
            }
			if (defaultValue != null) {
				serializer.emitAttribute("default", defaultValue);
			}
			serializer.emitAttribute("nillable", (nillable ? "true" : "false"));
			// Only the extension and restriction bits are written for final; any other bits are
			// not emitted.
			if (finalProhibitions != 0) {
				string s = "";
				if ((finalProhibitions & SchemaType.DERIVATION_EXTENSION) != 0) {
					s = "extension";
				}
				if ((finalProhibitions & SchemaType.DERIVATION_RESTRICTION) != 0) {
					s = s + (s.Length != 0 ? " " : "") + "restriction";
				}
				serializer.emitAttribute("final", s);
			}
			// For example, a block of extension plus bit 16 is written as "extension
			// substitution".
			if (block != 0) {
				string s = "";
				if ((block & SchemaType.DERIVATION_EXTENSION) != 0) {
					s = "extension";
				}
				if ((block & SchemaType.DERIVATION_RESTRICTION) != 0) {
					s = s + (s.Length != 0 ? " " : "") + "restriction";
				}
				if ((block & DerivationSubstitution) != 0) {
					s = s + (s.Length != 0 ? " " : "") + "substitution";
				}
				serializer.emitAttribute("block", s);
			}
			serializer.emitAttribute("abstract", (@abstract ? "true" : "false"));
			if (substitutionGroupOwners != null) {
				// Heads are written by the id of their resolved targets, so the references must
				// already be resolved.
				foreach (ComponentReference head in substitutionGroupOwners) {
					serializer.startElement("substitutionGroupAffiliation");
					serializer.emitAttribute("ref", serializer.getId(head.getTarget(), false));
					serializer.endElement();
				}
			}
			if (hasTypeAlternatives()) {
				foreach (TypeAlternative alternative in getTypeAlternatives()) {
					alternative.serialize(serializer);
				}
			}
			foreach (IdentityConstraintReference constraint in getIdentityConstraints()) {
				serializer.startElement("identityConstraint");
				serializer.emitAttribute("ref", serializer.getId(constraint.getTarget(), false));
				serializer.endElement();
			}
			// The fixed value is written in typed form, while the default is written as a plain
			// string attribute.
			if (getFixedValue() != null) {
				serializer.startElement("fixed");
				serializer.emitTypedValue(getFixedValue());
				serializer.endElement();
			}
			serializer.endElement();
		}

		/// <summary>* Test if two element declarations are the same</summary>
		///
		/// <param name="other">the other element declaration</param>
		///
		/// <returns>true if the declarations are the same</returns>
        public override bool equals(object other) 
		{
            if (!(other is ElementDecl))
            {
                return false;
            }
            ElementDecl otherDecl = (ElementDecl)other;
			// Unlike isSameDeclaration, this ignores the generated id and anonymous types. Two
			// declarations with the same name and no type reference compare equal here.
			return getFingerprint() == otherDecl.getFingerprint() &&
				getTypeFingerprint() == otherDecl.getTypeFingerprint() &&
				getBlock() == otherDecl.getBlock() &&
				getSubstitutionGroupExclusions() == otherDecl.getSubstitutionGroupExclusions();
		}

        /// <summary>* Compute hashCode</summary>
        ///
        /// <returns>the value computed</returns>
        public override int hashCode() 
		{
			// Both inputs are also compared by equals, so equal declarations always get equal hash
			// codes. For example, fingerprint 5 with type fingerprint 3 gives 5 ^ 3072 = 3077.
			return getFingerprint() ^ (getTypeFingerprint() << 10);
		}

        static ElementDecl()
        {
            AssertionsDisabled = !ikvm.@internal.ClassLiteral<ElementDecl>.Value.desiredAssertionStatus();
        }

        // This is used by .NET serialization and assigns no fields of this class itself.
        [HideFromJava]
        protected ElementDecl(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

	}

}
