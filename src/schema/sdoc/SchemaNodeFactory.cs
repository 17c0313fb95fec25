/*
 * Builds the in-memory tree for a schema document: makeElementNode picks a SchemaElement subclass
 * for each element from its name code and its parent's fingerprint, then wires the new element
 * back to this factory and sets its namespaces, attributes and source location. Elements call back
 * into the factory through registerId, which keeps one id table per factory and reports bad or
 * repeated ids as returned SchemaException values rather than thrown ones. Schema root elements
 * are given a fresh SingleNamespaceSchema, the compiler and the referrer from the constructor.
 * Text nodes are plain TextImpl objects holding a copy of the content.
 */
using System;
namespace com.weldelia.schema.sdoc
{
	[global::IKVM.Attributes.Implements(new string[] {"net.sf.saxon.tree.linked.NodeFactory"})]
	[global::System.Serializable]
	public class SchemaNodeFactory : global::java.lang.Object, global::System.Runtime.Serialization.ISerializable, global::java.io.Serializable.__Interface, global::net.sf.saxon.tree.linked.NodeFactory
	{
		// Set once by the constructor and returned by getPipelineConfiguration; makeElementNode
		// reads the pipeline passed to it as an argument instead.
		private global::net.sf.saxon.@event.PipelineConfiguration pipe;
		private global::com.weldelia.schema.sdoc.SchemaCompiler compiler;
		// Taken from the pipeline's configuration in the constructor; used only when creating the
		// SingleNamespaceSchema for a schema element.
		private global::com.weldelia.config.EnterpriseConfiguration config;
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Ljava/lang/String;Lcom/weldelia/schema/sdoc/SchemaElement;>" +
			";")]
		private global::java.util.HashMap idTable;
		// Handed unchanged to every XSDSchema element this factory creates.
		private global::com.weldelia.schema.sdoc.SchemaElement referrer;
		public virtual global::net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipe;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 123, 127, 4, 159, 24, 114, 99, 159, 24, 110})]
		public virtual global::net.sf.saxon.type.SchemaException registerId(string id, global::com.weldelia.schema.sdoc.SchemaElement element)
		{
			// The id must be a valid NCName under the element's own name checker, and this is
			// tested before the table lookup, so an invalid id is never stored.
			if (!element.getConfiguration().getNameChecker().isValidNCName(global::java.lang.CharSequence.Cast(id)))
			{
				return new global::net.sf.saxon.type.SchemaException("Invalid id value " + global::net.sf.saxon.trans.Err.wrap(global::java.lang.CharSequence.Cast(id)));
			}
			global::com.weldelia.schema.sdoc.SchemaElement existing = (global::com.weldelia.schema.sdoc.SchemaElement)idTable.get(id);
			// A duplicate leaves the first registration in place; the later element only gets the
			// error back.
			if (existing != null)
			{
				return new global::net.sf.saxon.type.SchemaException("Non-unique id value " + global::net.sf.saxon.trans.Err.wrap(global::java.lang.CharSequence.Cast(id)));
			}
			else
			{
				idTable.put(id, element);
				// Null signals success; callers must check the returned value, because nothing is
				// thrown on either failure.
				return null;
			}
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {159, 183, 232, 54, 237, 75, 103, 103, 113, 103})]
		public SchemaNodeFactory(global::com.weldelia.schema.sdoc.SchemaCompiler compiler, global::net.sf.saxon.@event.PipelineConfiguration pipe, global::com.weldelia.schema.sdoc.SchemaElement referrer)
		{
			// Starts with room for 32 ids and grows as needed.
			idTable = new global::java.util.HashMap(32);
			this.compiler = compiler;
			this.pipe = pipe;
			// The pipeline's configuration must be an EnterpriseConfiguration; any other type
			// makes this cast throw, so no factory is created.
			this.config = (global::com.weldelia.config.EnterpriseConfiguration)pipe.getConfiguration();
			this.referrer = referrer;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {54, 159, 162, 156, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 136, 104, 104, 104, 136, 168, 102, 113, 103, 108, 108, 130, 136, 136, 136, 136, 200, 200, 232, 82, 168, 136, 200})]
		private global::com.weldelia.schema.sdoc.SchemaElement makeXSDElement(int elementType, int name)
		{
			// Maps the masked name code to a node class; several codes share one class, for
			// example 576, 586 and 619 all give XSDCompositor, and any unlisted code falls to
			// UnknownElement.
			switch (elementType)
			{
				case 276:
					return new global::com.weldelia.schema.sdoc.SaxonParam();
				case 277:
					return new global::com.weldelia.schema.sdoc.SaxonPreprocess();
				case 576:
				case 586:
				case 619:
					return new global::com.weldelia.schema.sdoc.XSDCompositor();
				case 577:
					return new global::com.weldelia.schema.sdoc.XSDAlternative();
				case 578:
					return new global::com.weldelia.schema.sdoc.XSDAnnotation();
				case 579:
					return new global::com.weldelia.schema.sdoc.XSDAny();
				case 580:
					return new global::com.weldelia.schema.sdoc.XSDAnyAttribute();
				case 581:
				case 590:
					return new global::com.weldelia.schema.sdoc.XSDDocumentation();
				case 582:
				case 583:
					return new global::com.weldelia.schema.sdoc.XSDAssert();
				case 584:
					return new global::com.weldelia.schema.sdoc.XSDAttribute();
				case 585:
					return new global::com.weldelia.schema.sdoc.XSDAttributeGroup();
				case 587:
					return new global::com.weldelia.schema.sdoc.XSDComplexContent();
				case 588:
					return new global::com.weldelia.schema.sdoc.XSDComplexType();
				case 589:
					return new global::com.weldelia.schema.sdoc.XSDDefaultOpenContent();
				case 591:
					return new global::com.weldelia.schema.sdoc.XSDElement();
				case 593:
					return new global::com.weldelia.schema.sdoc.XSDExtension();
				case 594:
				case 618:
					return new global::com.weldelia.schema.sdoc.XSDFieldOrSelector();
				case 596:
					return new global::com.weldelia.schema.sdoc.XSDGroup();
				case 597:
					return new global::com.weldelia.schema.sdoc.XSDImport();
				case 598:
					return new global::com.weldelia.schema.sdoc.XSDInclude();
				case 599:
				case 600:
				case 625:
					return new global::com.weldelia.schema.sdoc.XSDIdentityConstraint();
				case 602:
					return new global::com.weldelia.schema.sdoc.XSDList();
				case 611:
					return new global::com.weldelia.schema.sdoc.XSDNotation();
				case 612:
					return new global::com.weldelia.schema.sdoc.XSDOpenContent();
				case 613:
					return new global::com.weldelia.schema.sdoc.XSDOverride();
				case 615:
					return new global::com.weldelia.schema.sdoc.XSDRedefine();
				// The class depends on the parent's fingerprint: a parent matching code 621 (the
				// code that gives XSDSimpleType) yields a simple-type restriction, one matching
				// 620 (XSDSimpleContent) a simple-content restriction, and any other parent a
				// complex-content restriction.
				case 616:
					if (name == 621)
					{
						return new global::com.weldelia.schema.sdoc.XSDSimpleTypeRestriction();
					}
					if (name == 620)
					{
						return new global::com.weldelia.schema.sdoc.XSDSimpleContentRestriction();
					}
					return new global::com.weldelia.schema.sdoc.XSDComplexContentRestriction();
				case 617:
				{
					// Each schema element gets its own new schema object, so two such elements
					// from one factory do not share one.
					global::com.weldelia.schema.sdoc.XSDSchema schemaElement = new global::com.weldelia.schema.sdoc.XSDSchema();
					SingleNamespaceSchema schema = new SingleNamespaceSchema(this.config, "");
					schemaElement.setSchema(schema);
					schemaElement.setSchemaCompiler(compiler);
					schemaElement.setReferrer(referrer);
					return schemaElement;
				}
				case 620:
					return new global::com.weldelia.schema.sdoc.XSDSimpleContent();
				case 621:
					return new global::com.weldelia.schema.sdoc.XSDSimpleType();
				case 624:
					return new global::com.weldelia.schema.sdoc.XSDUnion();
				case 531:
				case 592:
				case 595:
				case 601:
				case 603:
				case 604:
				case 605:
				case 606:
				case 607:
				case 608:
				case 609:
				case 610:
				case 614:
				case 622:
				case 623:
				case 626:
					return new global::com.weldelia.schema.sdoc.XSDFacet();
				default:
					return new global::com.weldelia.schema.sdoc.UnknownElement();
			}
		}
		
		public virtual global::com.weldelia.schema.sdoc.SchemaCompiler getSchemaCompiler()
		{
			return compiler;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {25, 98, 98, 130, 104, 99, 106, 106, 170, 154, 112, 104, 107, 110, 106})]
		public virtual global::net.sf.saxon.tree.linked.ElementImpl makeElementNode(global::net.sf.saxon.om.NodeInfo parent, global::net.sf.saxon.om.NodeName elemName, global::net.sf.saxon.type.SchemaType elemType, bool isNilled, global::net.sf.saxon.tree.util.AttributeCollectionImpl attlist, global::net.sf.saxon.om.NamespaceBinding[] namespaces, int namespacesUsed, global::net.sf.saxon.@event.PipelineConfiguration pipe, int locationId, int sequence)
		{
			string baseURI = null;
			// With no location provider, the element keeps a null base URI and -1 for both line
			// and column.
			int lineNumber = -1;
			int columnNumber = -1;
			global::net.sf.saxon.@event.LocationProvider locator = pipe.getLocationProvider();
			if (locator != null)
			{
				baseURI = locator.getSystemId(locationId);
				lineNumber = locator.getLineNumber(locationId);
				columnNumber = locator.getColumnNumber(locationId);
			}
			// The mask keeps only the low 20 bits of the allocated code, so the value matches the
			// plain codes tested in makeXSDElement; for example 0x300240 becomes 0x240, which is
			// 576.
			int nameCode = elemName.allocateNameCode(pipe.getConfiguration().getNamePool()) & 1048575;
			// The parent's fingerprint is read unconditionally, so the parent must not be null.
			global::com.weldelia.schema.sdoc.SchemaElement elem = makeXSDElement(nameCode, parent.getFingerprint());
			// The element is given this factory, through which it can reach the shared id table
			// via registerId and the compiler via getSchemaCompiler; this and the namespace
			// bindings are set before initialise runs.
			elem.setSchemaNodeFactory(this);
			elem.setNamespaceDeclarations(namespaces, namespacesUsed);
			elem.initialise(elemName, elemType, attlist, parent, sequence);
			// Location is set last, from the values found through the pipeline's location provider
			// above.
			elem.setLocation(baseURI, lineNumber, columnNumber);
			return elem;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(225)]
		public virtual global::net.sf.saxon.tree.linked.TextImpl makeTextNode(global::net.sf.saxon.om.NodeInfo parent, global::java.lang.CharSequence content)
		{
			// The parent is not used; the content is copied into a string at creation time.
			return new global::net.sf.saxon.tree.linked.TextImpl(content.toString());
		}
		
		[global::IKVM.Attributes.HideFromJava]
		public static implicit operator global::java.io.Serializable(SchemaNodeFactory factory)
		{
			// Lets the factory be passed where the Java Serializable interface type is expected.
			return global::java.io.Serializable.Cast(factory);
		}
		
		[global::IKVM.Attributes.HideFromJava]
		[global::System.Security.SecurityCritical]
		protected virtual void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			// Field writing is delegated to the IKVM internal serialization helper, which is
			// matched by the readObject call in the protected deserialization constructor below.
			global::ikvm.@internal.Serialization.writeObject(this, info);
		}
		
		void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			// The explicit interface method only forwards, so subclasses can override the
			// protected virtual version.
			GetObjectData(info, context);
		}
		
		[global::IKVM.Attributes.HideFromJava]
		protected SchemaNodeFactory(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			// Restores fields through the same helper used for writing; the body sets no defaults
			// of its own, so the id table and the other fields hold whatever was written.
			global::ikvm.@internal.Serialization.readObject(this, info);
		}
	}
}
