namespace com.weldelia.ee.schema
{
	using ImplementsAttribute = IKVM.Attributes.ImplementsAttribute;
	using MethodImplAttribute = System.Runtime.CompilerServices.MethodImplAttribute;
	using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;
	using SignatureAttribute = IKVM.Attributes.SignatureAttribute;
	using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using Configuration = net.sf.saxon.Configuration;
	using Callable = net.sf.saxon.expr.Callable;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using Location = net.sf.saxon.expr.parser.Location;
	using CallableFunction = net.sf.saxon.functions.CallableFunction;
	using Function = net.sf.saxon.om.Function;
	using NameChecker = net.sf.saxon.om.NameChecker;
	using Sequence = net.sf.saxon.om.Sequence;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using ContentTypeTest = net.sf.saxon.pattern.ContentTypeTest;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using IndependentContext = net.sf.saxon.sxpath.IndependentContext;
	using AnyType = net.sf.saxon.type.AnyType;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using ComplexType = net.sf.saxon.type.ComplexType;
	using ItemType = net.sf.saxon.type.ItemType;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using Type = net.sf.saxon.type.Type;
	using AnyURIValue = net.sf.saxon.value.AnyURIValue;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using ObjectValue = net.sf.saxon.value.ObjectValue;
	using SequenceExtent = net.sf.saxon.value.SequenceExtent;
	using StringValue = net.sf.saxon.value.StringValue;
	using ArrayList = java.util.ArrayList;
	using Iterator = java.util.Iterator;
	using List = java.util.List;

	/// <summary>
	/// The identity-constraint definitions that may be present in
	/// an instance doc.  XML-Schema, Part 1: 3.11.1<p>
	/// </summary>
	/// <seealso cref= Key </seealso>
	/// <seealso cref= KeyRef </seealso>
	/// <seealso cref= Unique </seealso>
	[ImplementsAttribute(new string[] {"com.weldelia.ee.schema.UserSchemaComponent", "com.weldelia.ee.schema.SerializableSchemaComponent"})]
	public abstract class IdentityConstraint : SchemaStructure, UserSchemaComponent, SerializableSchemaComponent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Function getComponentAsFunction()
		{
			Callable f = new CallableAnonymousInnerClass(this);
			return new CallableFunction(1, f, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		private sealed class CallableAnonymousInnerClass : Callable
		{
			private readonly IdentityConstraint outerInstance;

			internal CallableAnonymousInnerClass(IdentityConstraint outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				return outerInstance.getProperty(context, arguments);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private Sequence getProperty(XPathContext context, Sequence[] arguments)
		{
			// The property name is the first item of the first argument, matched exactly and
			// case-sensitively. Unrecognised names yield the empty sequence, not an error.
			string key = arguments[0].head().getStringValue();
			if (key.Equals("class"))
			{
				return new StringValue("Identity-Constraint Definition");
			}
			else if (key.Equals("implementation"))
			{
				return new ObjectValue(this);
			}
			else if (key.Equals("name"))
			{
				return new StringValue(getName(), BuiltInAtomicType.STRING);
			}
			else if (key.Equals("target namespace"))
			{
				return new AnyURIValue(getTargetNamespace());
			}
			else if (key.Equals("identity-constraint category"))
			{
				return new StringValue(getConstraintCategory());
			}
			else if (key.Equals("selector"))
			{
				IdentitySelector x = getSelector();
				// Relies on a selector having been set; validate reports constraints that have
				// none.
				return SchemaStructure.makeXPathExpressionPropertyRecord(x.getXPath(), x.getNamespaceContext(), x.getSchemaDocumentURI());
			}
			else if (key.Equals("fields"))
			{
				// One property record per field, in the order the fields were added.
				List fields = new ArrayList();
				for (Iterator i = getFields().iterator(); i.hasNext(); )
				{
					IdentityField fld = (IdentityField) i.next();
					fields.add(SchemaStructure.makeXPathExpressionPropertyRecord(fld.getXPath(), fld.getNamespaceContext(), fld.getSchemaDocumentURI()));
				}
				return SequenceExtent.makeSequenceExtent(fields);
			}
			else if (key.Equals("referenced key"))
			{
				// Only a keyref has a referenced key. Its getTarget throws
				// MissingComponentException while the reference is unresolved.
				return this is KeyRef ? (((KeyRef) this).getTarget().getComponentAsFunction()) : EmptySequence.getInstance();
			}
			else
			{
				return EmptySequence.getInstance();
			}
		}

		// The category string is both the "identity-constraint category" property and the element
		// name written by serialize.
		public abstract string getConstraintCategory();

		/// <summary>
		/// The selector for the element or attribute that will be checked against this constraint.
		/// </summary>
		private IdentitySelector selector;

		/// <summary>
		/// A List of IdentityField values defining the combination of values that need to be unique.
		/// </summary>
		[Signature("Ljava/util/List<Lcom/weldelia/ee/schema/IdentityField;>;")]
		private List fields;

		/// <summary>
		/// The structured QName that holds the name of this constraint.
		/// </summary>
		private StructuredQName constraintName;

		/// <summary>
		/// Constructor.  Create a new, empty constraint.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal IdentityConstraint() : base()
		{
			// Allocate enough space already for normal cases.
			fields = new ArrayList(3);
		}

		/// <summary>
		/// Add a new field to the collection of fields to determine uniqueness.
		/// </summary>
		/// <param name="field"> a IdentityField identifying a column in the result of the selector.  All component
		///                 fields identified together define uniqueness within that selection, for example,
		///                 it could define the combination of a first name and last name. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addField(IdentityField field)
		{
			// Null fields are silently dropped, so the count checked in validate covers only real
			// fields.
			if (field != null)
			{
				fields.add(field);
			}
		}

		/// <summary>
		/// Set the selector for this constraint.  The selector expression will be evaluated
		/// in the context of a particular element and identifies the set of elements that
		/// are to be checked for uniqueness.
		/// </summary>
		/// <param name="selector"> a IdentitySelector that will identify the set of elements or attributes to
		///                 be examined. </param>
		public virtual void setSelector(IdentitySelector selector)
		{
			this.selector = selector;
		}

		/// <summary>
		/// Set the structured QName that this constraint is known by.
		/// </summary>
		/// <param name="nc"> the structured QName identifying the name reported in error messages. </param>
		public virtual void setConstraintName(StructuredQName nc)
		{
			this.constraintName = nc;
		}

		/// <summary>
		/// Get the name of this constraint.  Mainly for use when reporting error messages.
		/// </summary>
		/// <returns> the unqualified element name. </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getName()
		{
			// constraintName must be set before getName, getTargetNamespace or isSameDeclaration
			// is called, because each of them dereferences it.
			return constraintName.getLocalPart();
		}

		/// <summary>
		/// Get the structured QName of the constraint.   Mainly for use when reporting error messages.
		/// </summary>
		public virtual StructuredQName getConstraintName()
		{
			return constraintName;
		}

		/// <summary>
		/// Get the targetNamespace for this constraint.  Used when error messages are reported
		/// and as a convenient way to associate a name with a namespace.
		/// </summary>
		/// <returns> the target namespace. </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getTargetNamespace()
		{
			return constraintName.getURI();
		}

		/// <summary>
		/// Get the selector contained in this constraint.
		/// </summary>
		/// <returns>  the selector if set; otherwise the value is null </returns>
		public virtual IdentitySelector getSelector()
		{
			return selector;
		}

		/// <summary>
		/// Get the list of fields that define uniqueness.
		/// </summary>
		/// <returns> the collection of fields as a List. </returns>
		[Signature("()Ljava/util/List<Lcom/weldelia/ee/schema/IdentityField;>;")]
		public virtual List getFields()
		{
			return fields;
		}

		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.type.SchemaException"})]
		public override bool fixup(SchemaCompiler compiler)
		{
			// There are no references to resolve at this level, so fixup always succeeds and marks
			// the constraint valid.
			setFixupStatus(SchemaComponent.ValidationStatus.VALID);
			return true;
		}

		/// <summary>
		/// Verify that this contraint is valid.  Called after fixup to ensure that all references to the name or nameRef
		/// has been resolved.
		/// </summary>
		/// <param name="compiler"> the schema-compiler. </param>
		/// <returns> true if the constraint conforms to the rules for defining it, false otherwise. </returns>
		/// <exception cref="SchemaException"> if the constraint breaks any rules for validity. </exception>
		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.type.SchemaException"})]
		public virtual bool validate(SchemaCompiler compiler)
		{
			// The checks run in order and only the first failure is reported. It goes to
			// compiler.error, and the method returns false instead of throwing.
			string error = null;

			if (!NameChecker.isValidNCName(getName()))
			{
				error = "The name of an IdentityConstraint must be an NCName.";
			}
			else if (selector == null)
			{
				error = "Selector for IdentityConstraint cannot be null.";
			}
			else if (fields.size() < 1)
			{
				error = "There must be at least one field in an identity constraint.";
			}

			if (error != null)
			{
				compiler.error(error, this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Type-check all the xpath expressions in this constraint.
		/// </summary>
		/// <param name="contextType">  the context type for all the XPath expressions in this constraint. </param>
		/// <exception cref="XPathException"> in the event of a type-check error. </exception>
		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void typeCheck(SchemaCompiler compiler, SchemaType contextType)
		{
			EnterpriseConfiguration config = compiler.getConfiguration();

			// Warnings raised while type-checking the XPath expressions are sent to the compiler
			// and attributed to this constraint.
			IndependentContext env = new IndependentContextAnonymousInnerClass(this, config, compiler);

			ExpressionVisitor visitor = ExpressionVisitor.make(env);

			// The selector is type-checked with an element of contextType as its context item.
			ContentTypeTest sourceType = new ContentTypeTest(Type.ELEMENT, contextType, config, false);

			ContextItemStaticInfo info = config.makeContextItemStaticInfo(sourceType, true);

			selector.setSelectExpression(selector.getSelectExpression().typeCheck(visitor, info));

			ItemType selectedItemType = selector.getSelectExpression().getItemType();
			// Fields are type-checked only when the selector's static type is a node test with a
			// known content type. Otherwise the fields keep no built-in base type, and serialize
			// emits no type attribute for them.
			if (selectedItemType is NodeTest && (((NodeTest) selectedItemType).getContentType() != AnyType.getInstance()))
			{
				ContextItemStaticInfo itemType = config.makeContextItemStaticInfo(selectedItemType, false);
				for (Iterator iter = fields.iterator(); iter.hasNext(); )
				{
					IdentityField field = (IdentityField) iter.next();
					field.setSelectExpression(field.getSelectExpression().typeCheck(visitor, itemType));

					// getCardinality also replaces the field's stored expression with its
					// optimized form. Possibly selecting several nodes is a warning for every
					// category, but possibly selecting none is a warning only for a key. These are
					// warnings because they only make some instance documents invalid.
					int card = field.getCardinality(visitor, itemType);
					if (Cardinality.allowsMany(card))
					{
						compiler.warning("The field expression (" + field.getXPath() + ") may select multiple nodes, which would make the instance document invalid", field);
					}
					else if (this is Key && Cardinality.allowsZero(card))
					{
						compiler.warning("The field expression (" + field.getXPath() + ") may select no nodes, which would make the instance document invalid", field);
					}

					NodeTest nodeTest = (NodeTest) field.getSelectExpression().getItemType();

					AtomicType fieldType = nodeTest.getAtomizedItemType();
					if (fieldType == null)
					{
						compiler.warning("The node selected by the field expression cannot be atomized", field);
					}

					SchemaType contentType = nodeTest.getContentType();
					// Accepted content types are anyType, a simple type, or a complex type with
					// simple content; anything else draws a warning.
					if (contentType != AnyType.getInstance() && !contentType.isSimpleType())
					{
						if (!contentType.isComplexType() || !((ComplexType) contentType).isSimpleContent())
						{
							compiler.warning("The node selected by the field expression must have a simple type, or a complex type with simple content", field);
						}
					}
					// if it's a list type, we want to note the fact during processing
					bool listValued = contentType.isSimpleType() && ((SimpleType) contentType).isListType();

					// For atomic types we can avoid the overhead of validating each value against
					// its schema type during uniqueness checking.
					if (fieldType != null && fieldType.isAtomicType() && contentType != BuiltInAtomicType.ANY_ATOMIC_TYPE)
					{
						// The recorded type is the field type's built-in ancestor, so comparisons
						// can use that type directly.
						field.setBuiltInBaseType(((BuiltInAtomicType) fieldType.getBuiltInBaseType()), listValued);
					}
				}
			}
		}

		private class IndependentContextAnonymousInnerClass : IndependentContext
		{
			private readonly IdentityConstraint outerInstance;

			private com.weldelia.ee.schema.SchemaCompiler compiler;

			public IndependentContextAnonymousInnerClass(IdentityConstraint outerInstance, Configuration config, com.weldelia.ee.schema.SchemaCompiler compiler) : base(config)
			{
				this.outerInstance = outerInstance;
				this.compiler = compiler;
			}


			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void issueWarning(string s, Location locator)
			{
				// The location supplied with the warning is dropped; the constraint itself
				// identifies where the warning came from.
				compiler.warning(s, outerInstance);
			}
		}

		/// <summary>
		/// Test whether this IdentityConstraint "means" the same thing as another: in this case, refers
		/// to the same target element
		/// </summary>
		/// <param name="other"> the other IdentityConstraint </param>
		/// <returns> true if this refers to the same target element </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isSameDeclaration(IdentityConstraint other)
		{
			// Two distinct objects count as the same declaration only if both name and location
			// match. The same name at two locations counts as two declarations.
			return this == other || (getConstraintName().equals(other.getConstraintName()) && hasSameLocation(other));
		}

		public override void elaborate(SchemaCompiler compiler)
		{
		}

		/// <summary>
		/// Serialize the schema component to a SchemaModelSerializer, which encodes the
		/// component as XML
		/// </summary>
		/// <param name="serializer"> the SchemaModelSerializer </param>
		/// <exception cref="XPathException"> </exception>
		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.setIsSerialized(this);
			string category = getConstraintCategory();
			serializer.startElement(category);
			// The id comes from the serializer. A keyref's "key" attribute uses the same lookup,
			// so it matches the id emitted for its target.
			serializer.emitAttribute("id", serializer.getId(this, false));
			serializer.emitAttribute("name", getName());
			if (getTargetNamespace() != null)
			{
				serializer.emitAttribute("targetNamespace", getTargetNamespace());
			}
			if (this is KeyRef)
			{
				// This throws if the keyref is unresolved, so a keyref can be serialized only
				// after resolution.
				IdentityConstraint target = (IdentityConstraint) ((KeyRef) this).getTarget();
				serializer.emitAttribute("key", serializer.getId(target, false));
			}

			// <selector>
			serializer.startElement("selector");
			serializer.emitNamespaceContext(selector.getNamespaceContext());
			serializer.emitAttribute("xpath", selector.getXPath());
			serializer.emitAttribute("defaultNamespace", selector.getXPathDefaultNamespace());
			serializer.endElement();

			// <field> elements
			for (Iterator iter = fields.iterator(); iter.hasNext(); )
			{
				IdentityField field = (IdentityField) iter.next();
				serializer.startElement("field");
				serializer.emitNamespaceContext(field.getNamespaceContext());

				serializer.emitAttribute("xpath", field.getXPath());
				serializer.emitAttribute("defaultNamespace", field.getXPathDefaultNamespace());
				BuiltInAtomicType builtInBaseType = field.getBuiltInBaseType();
				if (builtInBaseType != null)
				{
					// The type is written as "#" plus the type name, with "*" appended for a
					// list-valued field. It is omitted when typeCheck recorded no type.
					serializer.emitAttribute("type", "#" + builtInBaseType.getName() + (field.isListValued() ? "*" : ""));
				}
				serializer.endElement();
			}
			// Closes the category element opened at the start.
			serializer.endElement();
		}
	}

}
