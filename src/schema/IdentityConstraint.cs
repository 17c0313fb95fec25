/*
 * Holds an XML Schema identity constraint: a name code, one selector and an ordered list of
 * fields. Schema compilation calls validate to check the structural rules. It calls typeCheck to
 * analyze the selector, then each field against the node type the selector yields, reporting
 * cardinality and content-type problems as warnings. serialize writes the constraint, its selector
 * and its fields as nested elements through a SchemaModelSerializer, and getComponentAsFunction
 * exposes the constraint as a function item. The element name written depends on whether the
 * instance is a Key, Unique or KeyRef.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using com.weldelia.functions.hof;
using com.weldelia;
using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.schema {
	[Serializable]
	[Implements(new string[] { "com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.SerializableSchemaComponent" })]
    public abstract class IdentityConstraint : SchemaStructure, SchemaComponent, UserSchemaComponent, SerializableSchemaComponent
	{
		private IdentitySelector selector;

		// Fields in the order they were added; typeCheck analyzes them and serialize writes them
		// in this order.
		[Signature("Ljava/util/List<Lcom/weldelia/schema/IdentityField;>;")]
		private global::java.util.List fields;

		// Packed name code resolved through the configuration's name pool; getName,
		// getTargetNamespace and getFingerprint all derive from it, so it must be set before any
		// of them is called.
		private int nameCode;

		[LineNumberTable(new byte[] { 160, 157, 231, 107 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual FunctionItem getComponentAsFunction()
		{
			// The callable is bound to this constraint and wrapped in a function item carrying the
			// shared component function type.
			IdentityConstraintFunctionCallable callable = new IdentityConstraintFunctionCallable(this);
			return new CallableFunctionItem(null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public virtual int getFingerprint()
		{
			// Keeps only the low 20 bits of the name code, e.g. a code of 0x300005 gives
			// fingerprint 5.
			return nameCode & 1048575;
		}

		[LineNumberTable((ushort) 93)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getTargetNamespace()
		{
			return getConfiguration().getNamePool().getURI(nameCode);
		}

		[LineNumberTable((ushort) 83)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getName()
		{
			return getConfiguration().getNamePool().getLocalName(nameCode);
		}

		public virtual IdentitySelector getSelector()
		{
			return selector;
		}

		[Signature("()Ljava/util/List<Lcom/weldelia/schema/IdentityField;>;")]
		public virtual global::java.util.List getFields()
		{
			return fields;
		}

		[LineNumberTable(new byte[]
		{
			3, 232, 46, 231, 70, 231, 77, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal IdentityConstraint()
		{
			selector = null;
			// Starts with no selector and an empty field list; validate rejects the constraint
			// until a selector and at least one field are supplied.
			fields = new global::java.util.ArrayList(3);
		}

		[LineNumberTable(new byte[]
		{
			13, 99, 141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addField(IdentityField @field)
		{
			// Null fields are dropped without error, so they never count toward the
			// at-least-one-field rule.
			if (@field != null)
			{
				fields.add(@field);
			}
		}

		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void setSelector(IdentitySelector selector)
		{
			this.selector = selector;
		}

		public virtual void setNameCode(int nc)
		{
			nameCode = nc;
		}

		[LineNumberTable(new byte[]
		{
			92, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException"
		})]
		public override bool fixup(SchemaCompiler compiler)
		{
			// Fixup resolves nothing here: it records the status and reports success.
			setFixupStatus(3);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			102, 162, 127, 9, 168, 104, 168, 110, 166, 99,
			104, 162
		})]
		public virtual bool validate(SchemaCompiler compiler)
		{
			// The checks run in order (name, then selector, then fields) and only the first
			// failure is kept, so at most one error is reported per call; e.g. an invalid name
			// hides a missing selector.
			string text = null;
			NameChecker nameChecker = compiler.getConfiguration().getNameChecker();
			object obj = getName();
			if (!nameChecker.isValidNCName(global::java.lang.CharSequence.Cast(obj)))
			{
				text = "The name of an IdentityConstraint must be an NCName.";
			}
			else
			{
				if (selector == null)
				{
					text = "Selector for IdentityConstraint cannot be null.";
				}
				else if (fields.size() < 1)
				{
					text = "There must be at least one field in an identity constraint.";
				}
			}
			if (text != null)
			{
				// The error goes to the compiler with this constraint as its location, and false
				// tells the caller that validation failed.
				compiler.error(text, this);
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			160, 70, 103, 233, 69, 109, 106, 105, 116, 114,
			127, 3, 106, 127, 8, 112, 184, 108, 105, 114,
			113, 143, 115, 105, 159, 10, 205, 133
		})]
		public virtual void typeCheck(SchemaCompiler compiler, SchemaType contextType)
		{
			EnterpriseConfiguration enterpriseConfiguration = compiler.getConfiguration();
			// The selector is analyzed with a context item whose content type is the given
			// contextType.
			IdentityConstraintStaticContext staticContext = new IdentityConstraintStaticContext(this, (Configuration) enterpriseConfiguration, compiler);
			ExpressionVisitor expressionVisitor = ExpressionVisitor.make(staticContext, staticContext.getExecutable());
			ContentTypeTest itemType = new ContentTypeTest(1,
				contextType, (Configuration) enterpriseConfiguration, false);
			ExpressionVisitor.ContextItemType contextItemType = new ExpressionVisitor.ContextItemType(itemType, true);
			// Analysis must come before getItemType so that the selector's static item type
			// reflects contextType.
			selector.getSelection().analyze(expressionVisitor, contextItemType);
			ItemType itemType2 = selector.getSelection().getItemType();
			bool flag;
			if (itemType2 is NodeTest)
			{
				NodeTest nodeTest = (NodeTest) itemType2;
				flag = (nodeTest.getContentType() !=
				        AnyType.getInstance());
			}
			else
			{
				flag = false;
			}
			// Fields are checked only when the selector is known to yield nodes with a specific
			// content type; otherwise typeCheck returns without any warnings.
			if (!flag) return;
			// Each field is analyzed with the selector's item type as its context item.
			ExpressionVisitor.ContextItemType contextItemType2 = new ExpressionVisitor.ContextItemType(itemType2, false);
			global::java.util.Iterator iterator = fields.iterator();
			while (iterator.hasNext())
			{
				IdentityField identityField = (IdentityField) iterator.next();
				identityField.getSelection().analyze(expressionVisitor,
					contextItemType2);
				// Fields whose analysis produced the error type are skipped.
				if (identityField.getSelection().getItemType() != ErrorType.getInstance())
				{
					int cardinality = identityField.getCardinality(expressionVisitor,
						contextItemType2);
					// At most one warning is issued per field. Possibly selecting several nodes
					// takes precedence, then, for a Key only, possibly selecting none. Only when
					// neither applies is the content type of the selected node checked.
					if (Cardinality.allowsMany(cardinality))
					{
						compiler.warning(
							"The field expression may select multiple nodes, which would make the instance document invalid"
							, identityField);
					}
					else if (this is Key && Cardinality.allowsZero(cardinality))
					{
						compiler.warning(
							"The field expression may select no nodes, which would make the instance document invalid"
							, identityField);
					}
					else
					{
						// Accepted content types are any type, a simple type, or a complex type
						// with simple content; anything else draws a warning, not an error.
						NodeTest nodeTest2 = (NodeTest) identityField.getSelection().getItemType();
						SchemaType contentType = nodeTest2.getContentType();
						if (contentType !=
						    AnyType.getInstance() && !contentType.isSimpleType() &&
						    (!contentType.isComplexType() || !((net.sf.saxon.type.ComplexType) contentType).isSimpleContent()))
						{
							compiler.warning(
								"The node selected by the field expression must have a simple type, or a complex type with simple content"
								, identityField);
						}
					}
				}
			}
		}

		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException"
		})]
		public override void elaborate(SchemaCompiler compiler)
		{
		}

		[LineNumberTable(new byte[]
		{
			160, 122, 103, 98, 104, 104, 104, 104, 104, 134,
			103, 115, 113, 104, 145, 104, 113, 147, 107, 113,
			118, 118, 102, 127, 1, 107, 108, 113, 113, 102,
			98, 102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			// Marked as serialized before any output is written.
			serializer.setIsSerialized(this);
			string text = null;
			// The element name comes from the runtime type of this constraint.
			if (this is Key)
			{
				text = "key";
			}
			else if (this is Unique)
			{
				text = "unique";
			}
			else if (this is KeyRef)
			{
				text = "keyref";
			}
			serializer.startElement(text);
			serializer.emitAttribute("id", serializer.getId(this, false));
			serializer.emitAttribute("name", getName());
			// Only a null namespace is skipped; an empty one is still emitted.
			if (getTargetNamespace() != null)
			{
				serializer.emitAttribute("targetNamespace", getTargetNamespace());
			}
			if (this is KeyRef)
			{
				// A KeyRef also records the id of the constraint it refers to, obtained from its
				// target.
				IdentityConstraint identityConstraint = (IdentityConstraint) ((KeyRef) this).getTarget();
				serializer.emitAttribute("key", serializer.getId(identityConstraint, false));
			}
			// The selector is written as a child element carrying its namespace context, XPath
			// text and default XPath namespace; fields follow in list order with the same
			// attributes.
			serializer.startElement("selector");
			serializer.emitNamespaceContext(selector.getNamespaceContext());
			serializer.emitAttribute("xpath", selector.getXPath());
			serializer.emitAttribute("defaultNamespace", selector.getXPathDefaultNamespace());
			serializer.endElement();
			global::java.util.Iterator iterator = fields.iterator();
			while (iterator.hasNext())
			{
				IdentityField identityField = (IdentityField) iterator.next();
				serializer.startElement("field");
				serializer.emitNamespaceContext(identityField.getNamespaceContext());
				serializer.emitAttribute("xpath", identityField.getXPath());
				serializer.emitAttribute("defaultNamespace", identityField.getXPathDefaultNamespace());
				serializer.endElement();
			}
			// Closes the element opened for the constraint.
			serializer.endElement();
		}

		[HideFromJava]
		protected IdentityConstraint(SerializationInfo _param1, StreamingContext _param2) : base(_param1, _param2)
		{
		}
	}
}
