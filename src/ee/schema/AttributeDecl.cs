/*
 * Holds one attribute declaration of a compiled schema: its qualified name and fingerprint, a
 * reference to its simple type, global or local scope, its owning complex type or attribute group,
 * an optional value constraint and an inheritable flag. Setters fill these while the schema is
 * built. Then fixup resolves the type reference and records a status, and validate checks that the
 * resolved type is simple, applies the ID rules and turns any value constraint into a typed value.
 * Schema component properties are exposed to XPath as one-argument functions:
 * getComponentAsFunction wraps getComponentProperty, and its "scope" entry wraps getScopeProperty,
 * each through a small nested callable. serialize writes the declaration as an "attribute"
 * element.
 */
using com.weldelia.config;
using com.weldelia.ee.schema.sdoc;
using com.weldelia.ee.validate;
using net.sf.saxon.functions;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// An attribute declaration in a schema
	/// </summary>
	public sealed class AttributeDecl : SchemaStructure, ComponentWithValueConstraint, UserSchemaComponent, net.sf.saxon.type.SchemaComponent, SerializableSchemaComponent, net.sf.saxon.type.SchemaDeclaration
	{
		/// <summary>
		/// Owner for a local declaration. getScopeProperty reports it as the parent in preference
		/// to containingAttributeGroup, and serialize emits its id only when the declaration is not
		/// global.
		/// </summary>
		private UserComplexType containingComplexType;

		/// <summary>
		/// Second choice of parent in getScopeProperty, used only when containingComplexType is
		/// null.
		/// </summary>
		private AttributeGroupDecl containingAttributeGroup;

		private ValueConstraint valueConstraint;

		private bool _global;

		private net.sf.saxon.om.StructuredQName attributeName;

		/// <summary>
		/// Name-pool code for attributeName, set together with it by either setAttributeName
		/// overload. validate and isSameDeclaration compare on this number rather than on the name.
		/// </summary>
		private int fingerprint;

		/// <summary>
		/// Stays null until setTypeReference or setSimpleType is called. getSimpleType, getType and
		/// serialize dereference it without a check, so one of those setters must run first.
		/// </summary>
		private TypeReference simpleTypeRef;

		/// <summary>
		/// Passed to the value constraint in validate when it builds a typed value, so that names
		/// in a QName-valued default or fixed value can be resolved.
		/// </summary>
		private net.sf.saxon.om.NamespaceResolver namespaceResolver;

		private bool inheritable;

		public net.sf.saxon.om.Function getComponentAsFunction()
		{
			net.sf.saxon.expr.Callable callable = new ComponentPropertyCallable(this);
			// The function takes one argument, the property name; see getComponentProperty.
			return new CallableFunction(1, callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		net.sf.saxon.type.SchemaType net.sf.saxon.type.SchemaDeclaration.getType()
		{
			return getType();
		}

		public ValueConstraint getFixedValueConstraint()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getFixedValueConstraint(this);
		}

		public ValueConstraint getDefaultValueConstraint()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValueConstraint(this);
		}

		public string getDefaultValueLexicalForm()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValueLexicalForm(this);
		}

		public string getFixedValueLexicalForm()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getFixedValueLexicalForm(this);
		}

		public net.sf.saxon.om.AtomicSequence getFixedValue()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getFixedValue(this);
		}

		public net.sf.saxon.om.AtomicSequence getDefaultValue()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValue(this);
		}

		public string getDisplayName()
		{
			return attributeName.getDisplayName();
		}

		public int getFingerprint()
		{
			return fingerprint;
		}

		public net.sf.saxon.om.Sequence getValueConstraintAsFunction(ComponentWithValueConstraint dcl)
		{
			return ComponentWithValueConstraint.__DefaultMethods.getValueConstraintAsFunction(this, dcl);
		}

		public ValueConstraint getValueConstraint()
		{
			return valueConstraint;
		}

		private net.sf.saxon.om.Sequence getComponentProperty(net.sf.saxon.expr.XPathContext _, net.sf.saxon.om.Sequence[] arguments)
		{
			// Only the first item of the first argument is read. A key that matches no case falls
			// through to an empty sequence, so an unknown property name gives no error.
			string key = arguments[0].head().getStringValue();
			switch (key)
			{
			case "class":
				return new net.sf.saxon.value.StringValue("Attribute Declaration");
			case "implementation":
				return new net.sf.saxon.value.ObjectValue(this);
			case "name":
				// Only the local part is returned here; the namespace is a separate property.
				return new net.sf.saxon.value.StringValue(getName(), net.sf.saxon.type.BuiltInAtomicType.STRING);
			case "target namespace":
				return new net.sf.saxon.value.AnyURIValue(getTargetNamespace());
			case "type definition":
				// Returns the type's own property function, so callers can follow this one
				// property at a time, for example asking the returned function for "class".
				return getType().getComponentAsFunction();
			case "scope":
			{
				// The scope is itself a component. Calling this function with "variety" gives
				// "global" or "local" from the flag set in the constructor.
				net.sf.saxon.expr.Callable callable = new ScopePropertyCallable(this);
				return new CallableFunction(1, callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
			}
			case "value constraint":
				return getValueConstraintAsFunction(this);
			case "inheritable":
				return net.sf.saxon.value.BooleanValue.get(isInheritable());
			}
			return net.sf.saxon.value.EmptySequence.getInstance();
		}

		public net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			return namespaceResolver;
		}

		public string getTargetNamespace()
		{
			return attributeName.getURI();
		}

		public string getName()
		{
			return attributeName.getLocalPart();
		}

		private net.sf.saxon.om.Sequence getScopeProperty(net.sf.saxon.expr.XPathContext _, net.sf.saxon.om.Sequence[] arguments)
		{
			string key = arguments[0].head().getStringValue();
			switch (key)
			{
			case "class":
				return new net.sf.saxon.value.StringValue("Scope");
			case "variety":
			{
				// The variety comes only from the constructor flag, not from whether an owner has
				// been set.
				string scopeVariety = (!isGlobal()) ? "local" : "global";
				return new net.sf.saxon.value.StringValue(scopeVariety);
			}
			case "parent":
				// A global declaration reports no parent even if an owner field happens to be set.
				if (isGlobal())
				{
					return net.sf.saxon.value.EmptySequence.getInstance();
				}
				if (getContainingComplexType() != null)
				{
					return getContainingComplexType().getComponentAsFunction();
				}
				if (getContainingAttributeGroup() != null)
				{
					return getContainingAttributeGroup().getComponentAsFunction();
				}
				// A local declaration with neither owner set also gets an empty sequence.
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
			return net.sf.saxon.value.EmptySequence.getInstance();
		}

		/// <summary>
		/// The scope is fixed here and has no setter. The configuration must be stored before the
		/// single-argument setAttributeName is used, because that overload reads its name pool.
		/// </summary>
		public AttributeDecl(EnterpriseConfiguration config, bool global)
		{
			containingComplexType = null;
			containingAttributeGroup = null;
			simpleTypeRef = null;
			_global = global;
			setConfiguration(config);
		}

		public void setContainingComplexType(UserComplexType type)
		{
			containingComplexType = type;
		}

		public UserComplexType getContainingComplexType()
		{
			return containingComplexType;
		}

		public void setContainingAttributeGroup(AttributeGroupDecl type)
		{
			containingAttributeGroup = type;
		}

		public AttributeGroupDecl getContainingAttributeGroup()
		{
			return containingAttributeGroup;
		}

		/// <summary>
		/// The caller supplies a fingerprint that matches the name. Nothing here checks that they
		/// agree.
		/// </summary>
		public void setAttributeName(net.sf.saxon.om.StructuredQName attributeName, int fingerprint)
		{
			this.attributeName = attributeName;
			this.fingerprint = fingerprint;
		}

		public void setAttributeName(net.sf.saxon.om.StructuredQName attributeName)
		{
			this.attributeName = attributeName;
			// Asks the configuration's name pool for a fingerprint keyed on the URI and local
			// part, so this overload needs the configuration from the constructor.
			fingerprint = getConfiguration().getNamePool().allocateFingerprint(attributeName.getURI(), attributeName.getLocalPart());
		}

		public net.sf.saxon.om.StructuredQName getComponentName()
		{
			return attributeName;
		}

		public void setTypeReference(TypeReference type)
		{
			simpleTypeRef = type;
		}

		public void setSimpleType(net.sf.saxon.type.SimpleType simpleType)
		{
			// An existing reference is reused and only its target is replaced, so objects already
			// holding the reference see the new type.
			if (simpleTypeRef != null)
			{
				simpleTypeRef.setTarget(simpleType);
				return;
			}
			// With no reference yet, a new one is built from the type's own fingerprint and
			// pointed straight at the type.
			simpleTypeRef = new TypeReference(simpleType.getFingerprint(), getConfiguration(), null);
			simpleTypeRef.setTarget(simpleType);
		}

		public void setValueConstraint(ValueConstraint vc)
		{
			valueConstraint = vc;
		}

		public void setNamespaceResolver(net.sf.saxon.om.NamespaceResolver resolver)
		{
			namespaceResolver = resolver;
		}

		public net.sf.saxon.pattern.NodeTest makeSchemaNodeTest()
		{
			return new SchemaAttributeTest(this);
		}

		public void setInheritable(bool inherit)
		{
			inheritable = inherit;
		}

		public bool hasTypeAlternatives()
		{
			return false;
		}

		public net.sf.saxon.type.SimpleType getSimpleType()
		{
			return (net.sf.saxon.type.SimpleType)simpleTypeRef.getTarget();
		}

		public override bool fixup(SchemaCompiler compiler)
		{
			// fixup runs once. UNVALIDATED moves to VALIDATING before the type is resolved, so a
			// call that comes back to this declaration during resolution skips this block and
			// falls through to VALIDATED. An earlier INVALID result is returned as false again
			// without doing the work twice.
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)
			{
				setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
				net.sf.saxon.type.SchemaType schemaType = (net.sf.saxon.type.SchemaType)PreparedSchema.validateReference(simpleTypeRef, compiler, false);
				// A user-defined type must also fix up. If it fails, the result is treated as
				// unresolved and the declaration is marked INVALID.
				if (schemaType is UserSchemaComponent && !((UserSchemaComponent)schemaType).fixup(compiler))
				{
					schemaType = null;
				}
				if (schemaType == null)
				{
					setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			else if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				return false;
			}
			setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}

		public bool validate(SchemaCompiler compiler)
		{
			// A failed fixup is copied into the validation status so that later checks see the
			// declaration as invalid without repeating the work.
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			int valid = 1;
			net.sf.saxon.type.SchemaType schemaType = (net.sf.saxon.type.SchemaType)PreparedSchema.validateReference(simpleTypeRef, compiler, false);
			if (schemaType == null)
			{
				return true;
			}
			if (schemaType.isComplexType())
			{
				string text = new java.lang.StringBuilder().append("The complex type ").append(schemaType.getDescription()).append(" cannot be used as the type of an attribute").toString();
				compiler.error(text, this);
				return false;
			}
			net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)schemaType;
			// A type given by a definition wrapper is unwrapped. The reference is repointed at the
			// inner type, so later getSimpleType calls return the unwrapped type.
			if (simpleType is SimpleTypeDefinition)
			{
				simpleType = ((SimpleTypeDefinition)simpleType).getSimpleType();
				simpleTypeRef.setTarget((UserSimpleType)simpleType);
			}
			if (simpleType == null)
			{
				string text = new java.lang.StringBuilder().append("The type of attribute ").append(net.sf.saxon.trans.Err.wrap(getDisplayName(), 2)).append(" has not been specified").toString();
				compiler.error(text, this);
				return false;
			}
			if (simpleType is UserSimpleType)
			{
				// valid holds the type's own validation result. The value-constraint check on ID
				// types below only runs when this is nonzero.
				valid = (((UserSimpleType)simpleType).validate(compiler) ? 1 : 0);
			}
			// The declaration whose fingerprint is 388 must have exactly xs:ID as its type, as the
			// message states. Types derived from it fail here because only the type's own
			// fingerprint is compared.
			if (getFingerprint() == 388)
			{
				if (simpleType.getFingerprint() != net.sf.saxon.om.StandardNames.XS_ID)
				{
					compiler.error("If the xml:id attribute is used, it must be of type xs:ID", this);
					return false;
				}
			}
			// This rule is applied only when the compiler reports language version 10 and the
			// type's own validation succeeded. Here the built-in base type is compared, so a user
			// type derived from xs:ID is caught as well.
			if (valid != 0 && compiler.getLanguageVersion() == 10 && getValueConstraint() != null)
			{
				if (simpleType.getBuiltInBaseType().getFingerprint() == net.sf.saxon.om.StandardNames.XS_ID)
				{
					compiler.error("An attribute of type xs:ID must have no fixed or default value", this);
					return false;
				}
			}
			if (valueConstraint != null)
			{
				// Building the typed value checks the default or fixed lexical form against the
				// resolved simple type, using this declaration's namespace resolver, and its
				// result becomes the return value.
				valid = (valueConstraint.makeTypedValue(compiler, simpleType, getNamespaceResolver(), this) ? 1 : 0);
			}
			return valid != 0;
		}

		public bool isSameDeclaration(AttributeDecl other)
		{
			// Two declarations count as the same when they are one object, or when they share a
			// fingerprint and a source location. Any declaration whose target namespace is the XML
			// namespace URI also matches every other declaration.
			return this == other || (getFingerprint() == other.getFingerprint() && hasSameLocation(other)) || getTargetNamespace().Equals("http://www.w3.org/XML/1998/namespace");
		}

		public bool isNillable()
		{
			return false;
		}

		public net.sf.saxon.type.SimpleType getType()
		{
			return getSimpleType();
		}

		public bool isAbstract()
		{
			return false;
		}

		public bool isGlobal()
		{
			return _global;
		}

		public bool isInheritable()
		{
			return inheritable;
		}

		public void serialize(SchemaModelSerializer serializer)
		{
			// Asks the serializer for this component's id, which other elements use to refer to
			// this one.
			string id = serializer.getId(this, true);
			serializer.startElement("attribute");
			serializer.emitAttribute("id", id);
			if (getName() != null)
			{
				serializer.emitAttribute("name", getName());
				string targetNamespace = getTargetNamespace();
				// The target namespace is written only when it is non-null and non-empty, so
				// no-namespace attributes carry no such attribute.
				if (targetNamespace != null && !java.lang.String.instancehelper_isEmpty(targetNamespace))
				{
					serializer.emitAttribute("targetNamespace", getTargetNamespace());
				}
			}
			net.sf.saxon.type.SimpleType type = getType();
			serializer.emitAttribute("type", serializer.getTypeLink(type));
			serializer.emitAttribute("global", isGlobal() ? "true" : "false");
			serializer.emitAttribute("inheritable", isInheritable() ? "true" : "false");
			if (!isGlobal() && getContainingComplexType() != null)
			{
				serializer.emitAttribute("containingComplexType", serializer.getId(getContainingComplexType(), false));
			}
			if (getDefaultValueLexicalForm() != null)
			{
				serializer.emitAttribute("default", getDefaultValueLexicalForm());
			}
			// The value constraint writes its own content inside this element, before endElement
			// closes it.
			if (getValueConstraint() != null)
			{
				getValueConstraint().serialize(serializer);
			}
			serializer.endElement();
		}

		/// <summary>
		/// Adapts getComponentProperty to the Callable interface so that a CallableFunction can
		/// call it. It holds only the declaration it reads.
		/// </summary>
		private sealed class ComponentPropertyCallable : net.sf.saxon.expr.Callable
		{
			private readonly AttributeDecl declaration;

			internal ComponentPropertyCallable(AttributeDecl declaration)
			{
				this.declaration = declaration;
			}

			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return declaration.getComponentProperty(context, arguments);
			}
		}

		/// <summary>
		/// Does the same for getScopeProperty, so that the "scope" property can return a function
		/// of its own.
		/// </summary>
		private sealed class ScopePropertyCallable : net.sf.saxon.expr.Callable
		{
			private readonly AttributeDecl declaration;

			internal ScopePropertyCallable(AttributeDecl declaration)
			{
				this.declaration = declaration;
			}

			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return declaration.getScopeProperty(context, arguments);
			}
		}
	}
}
