/*
 * Models one alternative of an element declaration: a compiled condition with its source text, the
 * namespace, base URI, default-namespace and parameter context it was compiled in, and a
 * TypeReference naming the type to select. Construction sets only the configuration and condition,
 * so the setters must supply the context and type reference before use. fixup resolves that
 * reference against the compiler's schema, and getSchemaType, serialize and the "type definition"
 * property all read the resolved target, so they depend on fixup having succeeded. The same data
 * is exposed to the schema component model through a one-argument function that looks up
 * properties by name.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.schema {
	using Callable = net.sf.saxon.expr.Callable;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using CallableFunction = net.sf.saxon.functions.CallableFunction;
	using Function = net.sf.saxon.om.Function;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using Sequence = net.sf.saxon.om.Sequence;
	using XPathExpression = net.sf.saxon.sxpath.XPathExpression;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using ObjectValue = net.sf.saxon.value.ObjectValue;
	using StringValue = net.sf.saxon.value.StringValue;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using Map = java.util.Map;

	/// <summary>
	/// This class represents a type alternative as used in an xsd:alternative element in
	///  the content of an xsd:element declaration
	/// </summary>
	[ImplementsAttribute(new string[] { "net.sf.saxon.type.SchemaComponent" })]
	public class TypeAlternative : SchemaStructure, SchemaComponent {
		/// <summary>
		/// The condition to be satisfied by an element for this alternative to be selected
		/// </summary>
		private XPathExpression condition;

		// Source text of the condition; null means no test was given, and serialize then writes
		// "true()" instead.
		private string conditionText;

		/// <summary>
		/// Embedded namespace context for parsing QNames
		/// </summary>

		private NamespaceResolver namespaceContext;

		/// <summary>
		/// Document URI for resolving relative references
		/// </summary>

		private string baseURI;

		/// <summary>
		/// Per-alternative default namespace
		/// </summary>

		private string defaultNamespace;

		/// <summary>
		/// Per-alternative parameters
		/// </summary>
		[SignatureAttribute("Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/sxpath/XPathVariable;>;")]
		private Map declaredParams;

		/// <summary>
		/// The type as defined by the type attribute
		/// </summary>
		private TypeReference typeReference;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTableAttribute(new byte[] { 160, 79, 115, 99, 107, 130, 111, 43 })]
		public override bool fixup(SchemaCompiler compiler) {
			// A null result means the referenced type could not be found in the schema being
			// compiled.
			SchemaType type = (SchemaType)PreparedSchema.validateReference(typeReference, compiler, false);
			// Marks this alternative INVALID and reports failure so the caller does not treat it
			// as usable.
			if (type == null) {
				// target not found
				setFixupStatus(SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			// User-defined target types are fixed up in turn and their failure propagates here;
			// other types need no further work.
			if (type is UserSchemaComponent && !((UserSchemaComponent)type).fixup(
				compiler)) {
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[LineNumberTable(182)]
		public virtual SchemaType getSchemaType() {
			// getTarget throws MissingComponentException while the reference is unresolved, so
			// this is only meaningful after fixup has returned true.
			return (SchemaType)typeReference.getTarget();
		}

		public virtual XPathExpression getCondition() {
			return condition;
		}

		public virtual string getDefaultElementNamespace() {
			return defaultNamespace;
		}

		public virtual string getBaseURI() {
			return baseURI;
		}

		public virtual NamespaceResolver getNamespaceContext() {
			return namespaceContext;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 160, 97, 107, 108, 127, 1, 127, 2, 113, 113, 104 })]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("alternativeType");
			serializer.emitNamespaceContext(getNamespaceContext());
			// With no condition text the test is written as "true()", an XPath test that matches
			// any element.
			serializer.emitAttribute("test", (conditionText != null) ? conditionText : "true()");
			// Reads the resolved target, so this throws if the type reference was never resolved.
			serializer.emitAttribute("type", serializer.getTypeLink((SchemaType)typeReference.getTarget()));
			serializer.emitAttribute("defaultNamespace", getDefaultElementNamespace());
			serializer.emitAttribute("xml:base", getBaseURI());
			serializer.endElement();
		}

		/// <summary>
		/// Get a mapping of the properties of the component to values. This method primarily
		///  exists for the benefit of the Schema Component Model
		/// </summary>
		/// <returns> a mapping of property names to property values. </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 107, 236, 79 })]
		public virtual Function getComponentAsFunction() {
			// The callable wraps this instance, so property lookups always read the alternative's
			// current field values.
			Callable callable = new FunctionAnonymousInnerClass(this);
			// Arity 1: the single argument is the property name handled by getProperty.
			return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 189, 104, 103, 103, 103 })]
		public TypeAlternative(EnterpriseConfiguration config, XPathExpression condition, string text) {
			setConfiguration(config);
			this.condition = condition;
			conditionText = text;
		}

		public virtual void setBaseURI(string baseURI) {
			this.baseURI = baseURI;
		}

		public virtual void setDefaultElementNamespace(string @namespace) {
			defaultNamespace = @namespace;
		}

		public virtual void setNamespaceContext(NamespaceResolver resolver) {
			namespaceContext = resolver;
		}

		[SignatureAttribute("(Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/sxpath/XPathVariable;>;)V")]
		public virtual void setParameters(Map parameters) {
			declaredParams = parameters;
		}

		public virtual void setTypeReference(TypeReference type) {
			typeReference = type;
		}

		public virtual TypeReference getTypeReference() {
			return typeReference;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 160, 108, 110, 159, 116, 157, 137, 154, 147 })]
		private Sequence getProperty(XPathContext context, Sequence[] arguments) {
			// The property name is the string value of the first item of the first argument, for
			// example "test" or "class".
			string propertyName = arguments[0].head().getStringValue();
			switch (propertyName) {
				case "class":
					return new StringValue("Type Alternative");
				case "implementation":
					return new ObjectValue(this);
				case "test":
					// Returns a record built from the condition's text together with the namespace
					// context and base URI needed to reinterpret it.
					return makeXPathExpressionPropertyRecord(conditionText, namespaceContext, baseURI);
				case "type definition":
					// Delegates to the target type's own component function, so it fails in the
					// same way as getSchemaType if the type is unresolved.
					return getTypeReference().getTarget().getComponentAsFunction();
				default:
					// Unrecognised property names yield an empty sequence rather than an error.
					return EmptySequence.getInstance();
			}
		}

		public virtual string getConditionText() {
			return conditionText;
		}

		[SignatureAttribute("()Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/sxpath/XPathVariable;>;")]
		public virtual Map getParameters() {
			return declaredParams;
		}

		private sealed class FunctionAnonymousInnerClass : Callable {
			private readonly TypeAlternative outerInstance;

			internal FunctionAnonymousInnerClass(TypeAlternative outerInstance) {
				this.outerInstance = outerInstance;
			}

			public Sequence call(XPathContext context, Sequence[] arguments) {
				// Forwards to the outer instance so the callable can reach the private getProperty
				// method.
				return outerInstance.getProperty(context, arguments);
			}
		}
	}
}
