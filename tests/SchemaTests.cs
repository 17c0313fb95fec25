using System.Reflection;
using com.weldelia.config;
using com.weldelia.ee.schema;
using com.weldelia.ee.schema.sdoc;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// The schema jobs. No licence is present: loading a schema from the start's API refuses at its
/// check. The other tests begin behind the checks (the xs:schema node in the schema node factory,
/// the target namespace in XSDSchema.prepareAttributes, the schema's addition to the configuration,
/// and the two in the export): they take the steps that follow each check through the same
/// members, private ones by reflection.
/// </summary>
public class SchemaTests
{
	private const string Library = """
		<xs:schema xmlns:xs="http://www.w3.org/2001/XMLSchema" targetNamespace="urn:lib" elementFormDefault="qualified">
		  <xs:element name="library">
		    <xs:complexType>
		      <xs:sequence>
		        <xs:element name="book" minOccurs="0" maxOccurs="3">
		          <xs:complexType>
		            <xs:sequence>
		              <xs:element name="title" type="xs:string"/>
		              <xs:element name="price" type="xs:decimal"/>
		            </xs:sequence>
		            <xs:attribute name="id" type="xs:string" use="required"/>
		          </xs:complexType>
		        </xs:element>
		      </xs:sequence>
		    </xs:complexType>
		  </xs:element>
		</xs:schema>
		""";

	private const string Valid = "<library xmlns='urn:lib'><book id='b1'><title>Alpha</title><price>12.50</price></book></library>";

	private const string NoIdAndNoPrice = "<library xmlns='urn:lib'><book><title>Alpha</title><price>twelve</price></book></library>";

	private const string FourBooks = "<library xmlns='urn:lib'>"
		+ "<book id='a'><title>A</title><price>1</price></book><book id='b'><title>B</title><price>2</price></book>"
		+ "<book id='c'><title>C</title><price>3</price></book><book id='d'><title>D</title><price>4</price></book></library>";

	private static readonly StructuredQName LibraryName = new StructuredQName("", "urn:lib", "library");

	/// <summary>Keeps what an error listener is told.</summary>
	private class Listener : javax.xml.transform.ErrorListener
	{
		public readonly List<string> Messages = new();
		public void warning(javax.xml.transform.TransformerException e) => Messages.Add(e.getMessage());
		public void error(javax.xml.transform.TransformerException e) => Messages.Add(e.getMessage());
		public void fatalError(javax.xml.transform.TransformerException e) => Messages.Add(e.getMessage());
	}

	private static javax.xml.transform.Source Source(string xml, string name) =>
		new javax.xml.transform.stream.StreamSource(new java.io.ByteArrayInputStream(System.Text.Encoding.UTF8.GetBytes(xml)), "file:///" + name);

	private static object Get(object target, Type type, string field) =>
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

	private static void Set(object target, Type type, string field, object value) =>
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

	private static object Call(object target, string method, params object[] args) =>
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);

	/// <summary>
	/// The schema node factory's makeElementNode, with the xs:schema node made by the steps that
	/// follow its licence check.
	/// </summary>
	private class FactoryBehindTheCheck : SchemaNodeFactory
	{
		public FactoryBehindTheCheck(SchemaCompiler compiler, PipelineConfiguration pipe) : base(compiler, pipe, null)
		{
		}

		public override net.sf.saxon.tree.linked.ElementImpl makeElementNode(NodeInfo parent, NodeName elemName, net.sf.saxon.type.SchemaType elemType, bool isNilled,
			net.sf.saxon.tree.util.AttributeCollectionImpl attlist, NamespaceBinding[] namespaces, int namespacesUsed, PipelineConfiguration pipe, net.sf.saxon.expr.parser.Location locationId, int sequence)
		{
			int fingerprint = elemName.obtainFingerprint(pipe.getConfiguration().getNamePool());
			if (fingerprint != StandardNames.XS_SCHEMA)
			{
				return base.makeElementNode(parent, elemName, elemType, isNilled, attlist, namespaces, namespacesUsed, pipe, locationId, sequence);
			}
			var node = (SchemaElement)typeof(SchemaNodeFactory).GetMethod("makeXSDElement", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(this, new object[] { fingerprint, ((net.sf.saxon.tree.linked.NodeImpl)parent).getFingerprint() });
			node.setSchemaNodeFactory(this);
			node.setNamespaceDeclarations(namespaces, namespacesUsed);
			node.initialise(elemName, elemType, attlist, parent, sequence);
			node.setLocation(locationId.getSystemId(), locationId.getLineNumber(), locationId.getColumnNumber());
			return node;
		}
	}

	/// <summary>
	/// Compiles the schema into the configuration as addSchemaSource does (SchemaReader.read, then
	/// the compiler's validate), taking each licence check's following steps.
	/// </summary>
	private static void Compile(EnterpriseConfiguration config, string xsd, Listener listener, Action<PreparedSchema, SchemaCompiler> afterFixup = null)
	{
		SchemaCompiler compiler = config.newSchemaCompiler();
		compiler.setErrorListener(listener);
		PipelineConfiguration pipe = config.makePipelineConfiguration();
		pipe.setErrorListener(listener);
		pipe.setHostLanguage(52);
		javax.xml.transform.Source source = Source(xsd, "lib.xsd");

		// SchemaReader.buildSchemaDocument (for a source schema: the valve that diverts a compiled one is left out)
		var treeBuilder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(pipe);
		treeBuilder.setSystemId(source.getSystemId());
		treeBuilder.setNodeFactory(new FactoryBehindTheCheck(compiler, pipe));
		treeBuilder.setLineNumbering(true);
		var stripper = new Stripper(AllElementsSpaceStrippingRule.getInstance(), treeBuilder);
		var vc = new VersionControlFilter(compiler, stripper);
		var startTagBuffer = new StartTagBuffer(vc);
		vc.setStartTagBuffer(startTagBuffer);
		startTagBuffer.setUnderlyingReceiver(vc);
		Receiver filter = new CommentStripper(startTagBuffer);
		var options = new net.sf.saxon.lib.ParseOptions(config.getParseOptions());
		options.setSchemaValidationMode(net.sf.saxon.lib.Validation.PRESERVE);
		options.setErrorListener(compiler.getErrorListener());
		filter.setPipelineConfiguration(pipe);
		Sender.send(source, filter, options);
		var document = new SchemaDocument(treeBuilder.getCurrentRoot().getTreeInfo());

		// SchemaReader.read: processAllAttributes, with the root's prepareAttributes taken past the
		// target namespace's check (addSurrogateSchema)
		compiler.setPipelineConfiguration(pipe);
		compiler.setBeingRead(source.getSystemId());
		XSDSchema root = document.getXSDSchema();
		Set(root, typeof(XSDSchema), "executable", new net.sf.saxon.expr.instruct.Executable(config));
		var attributes = root.getAttributeList();
		root.allowAttributes(attributes, "attributeFormDefault", "blockDefault", "defaultAttributes", "elementFormDefault", "finalDefault", "id", "targetNamespace", "version", "xpathDefaultNamespace");
		string targetNamespace = attributes.getValue("", "targetNamespace");
		((SingleNamespaceSchema)Get(root, typeof(XSDSchema), "schema")).setTargetNamespace(targetNamespace);
		config.setNamespaceStatus(targetNamespace, 2);
		Set(root, typeof(XSDSchema), "targetNamespace", targetNamespace);
		Call(root, "processId");
		root.setElementFormDefault(attributes.getValue("", "elementFormDefault"));
		var children = root.iterateAxis(AxisInfo.CHILD);
		for (NodeInfo child = children.next(); child != null; child = children.next())
		{
			(child as SchemaElement)?.processAllAttributes();
		}
		root.validateSubtree(compiler);
		compiler.markAsRead(source.getSystemId(), root);
		Assert.Equal(0, root.getErrorCount());

		// SchemaCompiler.validate, PreparedSchema.validate, then the steps after addSchema's check
		var schema = (PreparedSchema)Call(root, "getSchema");
		compiler.setPreparedSchema(schema);
		typeof(PreparedSchema).GetMethod("fixupComponentReferences", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(schema, new object[] { compiler });
		if (afterFixup != null)
		{
			afterFixup(schema, compiler);
			return;
		}
		for (var it = ((java.util.Map)Get(schema, typeof(PreparedSchema), "elementsByName")).values().iterator(); it.hasNext();)
		{
			Call(it.next(), "fixupSubstitutionGroup", compiler);
		}
		for (var it = ((java.util.List)Get(schema, typeof(PreparedSchema), "components")).iterator(); it.hasNext();)
		{
			Assert.True(((UserSchemaComponent)it.next()).validate(compiler), string.Join("\n", listener.Messages));
		}
		compiler.typeCheckIdentityConstraints();
		Set(schema, typeof(PreparedSchema), "components", null);
		config.setNamespaceStatus(targetNamespace, 3);
		schema.copyTo(config.getSuperSchema(), config.newSchemaCompiler());
		config.getSuperSchema().setLocalLicenseId(schema.getLocalLicenseId());
		compiler.setPreparedSchema(null);
	}

	/// <summary>A processor whose configuration holds the library schema.</summary>
	private static net.sf.saxon.s9api.Processor CompiledLibrary()
	{
		var processor = new net.sf.saxon.s9api.Processor(true);
		var listener = new Listener();
		Compile((EnterpriseConfiguration)processor.getUnderlyingConfiguration(), Library, listener);
		Assert.Empty(listener.Messages);
		return processor;
	}

	/// <summary>Validates through the s9api schema validator: what the listener was told, and what ended the validation.</summary>
	private static (List<string> Reported, string Thrown) ValidateWithSchemaValidator(net.sf.saxon.s9api.Processor processor, string xml, bool lax = false)
	{
		var validator = processor.getSchemaManager().newSchemaValidator();
		var listener = new Listener();
		validator.setErrorListener(listener);
		validator.setLax(lax);
		try
		{
			validator.validate(Source(xml, "instance.xml"));
			return (listener.Messages, null);
		}
		catch (net.sf.saxon.s9api.SaxonApiException e)
		{
			return (listener.Messages, e.getMessage());
		}
	}

	/// <summary>Validates through the configuration's document validator.</summary>
	private static (List<string> Reported, string Thrown) ValidateWithDocumentValidator(net.sf.saxon.Configuration config, string xml)
	{
		var listener = new Listener();
		var options = new net.sf.saxon.lib.ParseOptions(config.getParseOptions());
		options.setSchemaValidationMode(net.sf.saxon.lib.Validation.STRICT);
		options.setInvalidityHandler(new net.sf.saxon.lib.InvalidityHandlerWrappingErrorListener(listener));
		Receiver validator = config.getDocumentValidator(new Sink(config.makePipelineConfiguration()), "instance.xml", options, null);
		try
		{
			Sender.send(Source(xml, "instance.xml"), validator, options);
			return (listener.Messages, null);
		}
		catch (net.sf.saxon.trans.XPathException e)
		{
			return (listener.Messages, e.getMessage());
		}
	}

	[Fact]
	public void LoadingASchemaFromTheStartsApiRefusesWithoutALicence()
	{
		var manager = new net.sf.saxon.s9api.Processor(true).getSchemaManager();
		var e = Assert.Throws<LicenseException>(() => manager.load(Source(Library, "lib.xsd")));
		Assert.StartsWith("License file ", e.getMessage());
	}

	[Fact]
	public void SchemaCompilesAndValidatesBehindTheChecks()
	{
		net.sf.saxon.s9api.Processor processor = CompiledLibrary();
		var config = (EnterpriseConfiguration)processor.getUnderlyingConfiguration();
		var library = (ElementDecl)config.getElementDeclaration(LibraryName);
		// the sequence of one particle is compiled to that particle
		var book = (ElementParticle)((UserComplexType)library.getType()).getParticle();
		Assert.Equal(("book", 0, 3), (book.getName(), book.getMinOccurs(), book.getMaxOccurs()));

		foreach (var validate in new Func<string, (List<string> Reported, string Thrown)>[] { xml => ValidateWithSchemaValidator(processor, xml), xml => ValidateWithDocumentValidator(config, xml) })
		{
			var (reported, thrown) = validate(Valid);
			Assert.Empty(reported);
			Assert.Null(thrown);

			(reported, thrown) = validate(NoIdAndNoPrice);
			Assert.Equal(2, reported.Count);
			Assert.Contains(reported, m => m.Contains("\"twelve\"") && m.Contains("xs:decimal"));
			Assert.Contains(reported, m => m.Contains("Required attribute") && m.Contains("id"));
			Assert.StartsWith("Two validation errors", thrown);

			(reported, thrown) = validate(FourBooks);
			Assert.Contains("Too many occurrences of repeating element: found 4 occurrences but maxOccurs is 3", Assert.Single(reported));
			Assert.StartsWith("One validation error", thrown);
		}
	}

	[Fact]
	public void ValidatingWithNoSchemaLoadedAcceptsLaxlyAndRefusesStrictly()
	{
		var processor = new net.sf.saxon.s9api.Processor(true);
		var (reported, thrown) = ValidateWithSchemaValidator(processor, Valid, lax: true);
		Assert.Empty(reported);
		Assert.Null(thrown);

		(reported, thrown) = ValidateWithSchemaValidator(processor, Valid);
		Assert.Contains("no element declaration available", Assert.Single(reported));
		Assert.NotNull(thrown);
	}

	[Fact]
	public void ExportedComponentModelNamesTheElementAndItsType()
	{
		var config = (EnterpriseConfiguration)CompiledLibrary().getUnderlyingConfiguration();
		var writer = new java.io.StringWriter();
		Receiver output = config.getSerializerFactory().getReceiver(new javax.xml.transform.stream.StreamResult(writer),
			new net.sf.saxon.serialize.SerializationProperties(new java.util.Properties()), config.makePipelineConfiguration());

		// the SchemaModelSerializer constructor's steps after its check
		var serializer = (SchemaModelSerializer)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(SchemaModelSerializer));
		Set(serializer, typeof(SchemaModelSerializer), "pendingComponents", new java.util.LinkedList());
		Set(serializer, typeof(SchemaModelSerializer), "componentToIdMap", new java.util.IdentityHashMap(200));
		Set(serializer, typeof(SchemaModelSerializer), "serializedComponents", new java.util.IdentityHashMap(200));
		Set(serializer, typeof(SchemaModelSerializer), "config", config);
		Receiver receiver = new CheckSumFilter(new NamespaceReducer(output));
		Set(serializer, typeof(SchemaModelSerializer), "receiver", receiver);

		// serialize, its steps around the DMK feature's check, for a licence without that feature
		receiver.open();
		receiver.startDocument(0);
		serializer.startElement("schema");
		serializer.emitAttribute("generatedAt", net.sf.saxon.value.DateTimeValue.getCurrentDateTime(null).getStringValue());
		serializer.emitAttribute("xsdVersion", (string)config.getConfigurationProperty(net.sf.saxon.lib.Feature.XSD_VERSION));
		PreparedSchema schema = config.getSuperSchema();
		var serializeComponent = typeof(SchemaModelSerializer).GetMethod("serializeComponent", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (java.util.Iterator components in new[] { schema.iterateTypes(), schema.iterateElementDeclarations(), schema.iterateAttributeDeclarations(),
			schema.iterateModelGroups(), schema.iterateAttributeGroups(), schema.iterateNotations() })
		{
			while (components.hasNext())
			{
				object component = components.next();
				component = component is SimpleTypeDefinition definition ? definition.getSimpleType() : component;
				if (component is SerializableSchemaComponent)
				{
					serializeComponent.Invoke(serializer, new[] { component });
				}
			}
		}
		var pending = (java.util.LinkedList)Get(serializer, typeof(SchemaModelSerializer), "pendingComponents");
		while (!pending.isEmpty())
		{
			serializeComponent.Invoke(serializer, new[] { pending.getFirst() });
			pending.removeFirst();
		}
		serializer.endElement();
		receiver.processingInstruction("Σ", java.lang.Integer.toHexString(((CheckSumFilter)receiver).getChecksum()), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
		receiver.endDocument();
		receiver.close();

		var model = System.Xml.Linq.XDocument.Parse(writer.toString());
		System.Xml.Linq.XNamespace scm = "http://ns.weldelia.com/schema-component-model";
		var library = model.Root.Elements(scm + "element").Single(e => (string)e.Attribute("name") == "library");
		Assert.Equal("urn:lib", (string)library.Attribute("targetNamespace"));
		var type = model.Root.Elements(scm + "complexType").Single(t => (string)t.Attribute("id") == (string)library.Attribute("type"));
		Assert.Equal("3", (string)type.Element(scm + "elementParticle").Attribute("maxOccurs"));
	}

	[Fact]
	public void ElementDeclarationAsAFunctionItemGivesItsName()
	{
		net.sf.saxon.Configuration config = CompiledLibrary().getUnderlyingConfiguration();
		Function library = config.getSchemaComponentAsFunctionItem("element declaration", new net.sf.saxon.value.QNameValue(LibraryName, null));
		Sequence name = library.call(new net.sf.saxon.Controller(config).newXPathContext(), new Sequence[] { new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast("name")) });
		Assert.Equal("library", name.head().getStringValue());
	}

	[Fact]
	public void ValidatingByAnAbstractTypeWithSimpleContentIsRefused()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		// the type as the schema compiler leaves an abstract complex type with simple content
		var code = new UserComplexType(config, null);
		code.setAbstract(true);
		code.setVariety(1);
		code.setEmptyCombinedAttributeGroup();
		code.getCombinedAttributeGroup().buildCounterMap();
		PipelineConfiguration pipe = config.makePipelineConfiguration();
		var failures = new java.util.ArrayList();
		Assert.Null(com.weldelia.ee.validate.ContentValidator.makeValidatorForType(null, code, pipe, new Sink(pipe), failures));
		Assert.Equal("Cannot validate content against an abstract type", ((net.sf.saxon.type.ValidationFailure)Assert.Single(failures.toArray())).getMessage());
	}

	[Fact]
	public void NotationDeclarationAsAFunctionItemGivesItsName()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		var listener = new Listener();
		Compile(config, """
			<xs:schema xmlns:xs="http://www.w3.org/2001/XMLSchema" targetNamespace="urn:images">
			  <xs:notation name="png" public="image/png"/>
			</xs:schema>
			""", listener);
		Assert.Empty(listener.Messages);
		Function png = config.getSchemaComponentAsFunctionItem("notation declaration", new net.sf.saxon.value.QNameValue(new StructuredQName("", "urn:images", "png"), null));
		Sequence name = png.call(new net.sf.saxon.Controller(config).newXPathContext(), new Sequence[] { new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast("name")) });
		Assert.Equal("png", name.head().getStringValue());
	}

	[Fact]
	public void AKeyFieldOnAStringAttributeGivesItsValueToTheSelectorsRow()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		var key = new Key();
		var selector = new IdentitySelector("book");
		selector.setSelection(new net.sf.saxon.pattern.NodeTestPattern(net.sf.saxon.pattern.NodeKindTest.ELEMENT));
		key.setSelector(selector);
		key.addField(new IdentityField("@id"));
		var row = new AtomicSequence[1];
		var checker = new com.weldelia.ee.validate.FieldChecker(new com.weldelia.ee.validate.KeySelectorWatch(null, key),
			new net.sf.saxon.pattern.NodeTestPattern(net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE), row, 0);
		checker.setPipelineConfiguration(config.makePipelineConfiguration());
		var id = new com.weldelia.ee.stream.om.FleetingNode();
		id.setNodeKind(net.sf.saxon.type.Type.ATTRIBUTE);
		id.setNodeName(new NoNamespaceName("id"));
		id.setTypeAnnotation(net.sf.saxon.type.BuiltInAtomicType.STRING);
		id.setStringValue(java.lang.CharSequence.Cast("b1"));

		checker.notifySelectedAttribute(id, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
		Assert.Equal("b1", row[0]?.head().getStringValue());
	}

	[Fact]
	public void ValidatingSeveralDocumentsReportsTheInvalidOnesToTheListener()
	{
		var validator = CompiledLibrary().getSchemaManager().newSchemaValidator();
		var listener = new Listener();
		validator.setErrorListener(listener);
		validator.validateMultiple(java.util.Arrays.asList(Source(Valid, "valid.xml"), Source(FourBooks, "four.xml")));
		Assert.Contains("Too many occurrences of repeating element: found 4 occurrences but maxOccurs is 3", Assert.Single(listener.Messages));
	}

	[Fact]
	public void ALocalElementWithMinOccursAboveOneAndNoMaxOccursIsAnError()
	{
		string twoTitles = Library.Replace("<xs:element name=\"title\" type=\"xs:string\"/>", "<xs:element name=\"title\" type=\"xs:string\" minOccurs=\"2\"/>");
		var e = Assert.Throws<net.sf.saxon.type.SchemaException>(() => Compile((EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration(), twoTitles, new Listener()));
		Assert.Equal("maxOccurs must not be less than minOccurs", e.getMessage());
	}

	[Fact]
	public void ASubstitutionGroupMemberOfAnUndeclaredTypeIsOnlyWarnedOf()
	{
		var listener = new Listener();
		Compile((EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration(), """
			<xs:schema xmlns:xs="http://www.w3.org/2001/XMLSchema" xmlns:u="urn:u" targetNamespace="urn:u">
			  <xs:element name="head" type="xs:string"/>
			  <xs:element name="member" type="u:missing" substitutionGroup="u:head"/>
			</xs:schema>
			""", listener);
		Assert.Equal("The type \"missing\" is referenced, but has not been declared", Assert.Single(listener.Messages));
	}

	[Fact]
	public void AComplexTypeWithAnUndeclaredBaseStaysInvalidWhenValidatedAgain()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		SchemaCompiler compiler = config.newSchemaCompiler();
		compiler.setErrorListener(new Listener());
		compiler.setPreparedSchema(new PreparedSchema(config));
		var type = new UserComplexType(config, null);
		type.setBaseTypeReference(new TypeReference(config.getNamePool().allocateFingerprint("urn:u", "missing"), config, null));
		Assert.False(type.validate(compiler));
		Assert.False(type.validate(compiler));
	}

	[Fact]
	public void CastingToAUnionWithARestrictedUnionMemberGivesAnOptionalAtomicValue()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		TypeReference Ref(int fingerprint, net.sf.saxon.type.SchemaType target)
		{
			var reference = new TypeReference(fingerprint, config, null);
			reference.setTarget(target);
			return reference;
		}
		// small: a union of xs:string and xs:decimal; smaller: its restriction; either: a union of
		// smaller and xs:boolean, as the schema compiler leaves them
		var small = new UserUnionType(config);
		small.addMemberTypeReference(Ref(StandardNames.XS_STRING, net.sf.saxon.type.BuiltInAtomicType.STRING));
		small.addMemberTypeReference(Ref(StandardNames.XS_DECIMAL, net.sf.saxon.type.BuiltInAtomicType.DECIMAL));
		var smaller = new UserUnionType(config);
		smaller.setBaseTypeReference(Ref(config.getNamePool().allocateFingerprint("urn:u", "small"), small));
		smaller.setMemberTypeReferences(null);
		var either = new UserUnionType(config);
		either.addMemberTypeReference(Ref(config.getNamePool().allocateFingerprint("urn:u", "smaller"), smaller));
		either.addMemberTypeReference(Ref(StandardNames.XS_BOOLEAN, net.sf.saxon.type.BuiltInAtomicType.BOOLEAN));

		net.sf.saxon.value.SequenceType result = either.getResultTypeOfCast();
		Assert.Equal(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, result.getPrimaryType());
		Assert.Equal(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE, result.getCardinality());
	}

	[Fact]
	public void MergingTwoSchemasKeepsTheirParametersAndExtensionsOfBuiltInTypes()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		var first = new PreparedSchema(config);
		var limit = new net.sf.saxon.expr.instruct.GlobalParam();
		limit.setVariableQName(new StructuredQName("", "urn:u", "limit"));
		first.addGlobalParam(limit);
		var second = new PreparedSchema(config);
		var price = new UserComplexType(config, null);
		second.registerExtensionOfBuiltInType(StandardNames.XS_DECIMAL, price);

		PreparedSchema merged = PreparedSchema.merge(first, second);
		Assert.Same(limit, merged.getGlobalParam(new StructuredQName("", "urn:u", "limit")));
		Assert.Same(price, Assert.Single(merged.getExtensionsOfBuiltInType(StandardNames.XS_DECIMAL).toArray()));
	}

	[Fact]
	public void AListTypeOfAnInvalidItemTypeIsInvalid()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		var listener = new Listener();
		Compile(config, """
			<xs:schema xmlns:xs="http://www.w3.org/2001/XMLSchema" targetNamespace="urn:t" xmlns:t="urn:t">
			  <xs:simpleType name="code"><xs:restriction base="t:missing"/></xs:simpleType>
			  <xs:simpleType name="codes"><xs:list itemType="t:code"/></xs:simpleType>
			</xs:schema>
			""", listener, (schema, compiler) =>
		{
			Assert.False(((UserSchemaComponent)schema.getSchemaType(new StructuredQName("", "urn:t", "code"))).validate(compiler));
			Assert.False(((UserSchemaComponent)schema.getSchemaType(new StructuredQName("", "urn:t", "codes"))).validate(compiler));
		});
		Assert.Contains("The type \"missing\" is referenced, but has not been declared", Assert.Single(listener.Messages));
	}

	[Fact]
	public void TheXmlNamespaceSchemaNamesTheTypeOfXmlSpace()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		PreparedSchema schema = XMLNamespaceSchema.buildSchema(config);
		string xml = net.sf.saxon.lib.NamespaceConstant.XML;
		Assert.Same(schema.getAttributeDecl(new StructuredQName("xml", xml, "space")).getSimpleType(), schema.getSchemaType(new StructuredQName("xml", xml, "space-type")));
	}

	[Fact]
	public void ANilElementWithADefaultValueIsValid()
	{
		// <xs:element name="note" nillable="true" default="none"/>, of xs:anyType, and an empty <note xsi:nil="true"/>
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		var note = new ElementDecl(config, true, null);
		note.setNillable(true);
		note.setValueConstraint(new ValueConstraint(ValueConstraint.Variety.DEFAULT, "none"));
		PipelineConfiguration pipe = config.makePipelineConfiguration();
		var listener = new Listener();
		var context = new com.weldelia.ee.validate.ValidationContext(config.getConversionRules());
		context.setInvalidityHandler(new net.sf.saxon.lib.InvalidityHandlerWrappingErrorListener(listener));
		var failures = new java.util.ArrayList();
		var validator = com.weldelia.ee.validate.ContentValidator.makeValidator(note, new StructuredQName("", "", "note"), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION,
			context, null, net.sf.saxon.lib.Validation.STRICT, pipe, new Sink(pipe), failures);
		// what the validator's attribute() records for xsi:nil="true"
		Set(validator, typeof(com.weldelia.ee.validate.ContentValidator), "nil", true);
		validator.startContent();
		validator.endElement();
		Assert.Empty(listener.Messages);
	}

	[Fact]
	public void SkipValidationLeavesAnElementWithAnXsiTypeUnchecked()
	{
		// <n xsi:type="xs:integer">abc</n> under skip validation
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		PipelineConfiguration pipe = config.makePipelineConfiguration();
		var listener = new Listener();
		var context = new com.weldelia.ee.validate.ValidationContext(config.getConversionRules());
		context.setInvalidityHandler(new net.sf.saxon.lib.InvalidityHandlerWrappingErrorListener(listener));
		var validator = com.weldelia.ee.validate.ContentValidator.makeValidator(null, new StructuredQName("", "", "n"), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION,
			context, net.sf.saxon.type.BuiltInAtomicType.INTEGER, net.sf.saxon.lib.Validation.SKIP, pipe, new Sink(pipe), new java.util.ArrayList());
		validator.characters(java.lang.CharSequence.Cast("abc"), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
		validator.endElement();
		Assert.Empty(listener.Messages);
	}

	/// <summary>Keeps the unparsed entities declared to it.</summary>
	private class Entities(PipelineConfiguration pipe) : Sink(pipe)
	{
		public readonly List<string> Declared = new();
		public override void setUnparsedEntity(string name, string uri, string publicId) => Declared.Add(name + "=" + uri);
	}

	[Fact]
	public void ValidatingWithEntityChecksPassesUnparsedEntitiesOn()
	{
		var config = (EnterpriseConfiguration)new net.sf.saxon.s9api.Processor(true).getUnderlyingConfiguration();
		var options = new net.sf.saxon.lib.ParseOptions(config.getParseOptions());
		options.setSchemaValidationMode(net.sf.saxon.lib.Validation.LAX);
		options.setCheckEntityReferences(true);
		var entities = new Entities(config.makePipelineConfiguration());
		Receiver validator = config.getDocumentValidator(entities, "instance.xml", options, null);
		validator.open();
		validator.startDocument(0);
		validator.setUnparsedEntity("logo", "file:///logo.png", null);
		Assert.Equal(new[] { "logo=file:///logo.png" }, entities.Declared);
	}
}
