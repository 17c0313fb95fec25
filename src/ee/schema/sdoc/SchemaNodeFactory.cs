using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.linked;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// A NodeFactory creates <code>Element</code> and <code>Text</code>
	/// objects for a given document. The caller supplies all the information
	/// that is required (much of this comes from parse events reported by the
	/// Parser); the factory is responsible for deciding what implementation class
	/// to use and instantiating the right class.
	/// </summary>
	/// <remarks>
	/// <para>This <code>NodeFactory</code> is used while loading a source document,
	/// and also while loading a schema document. It arranges for the creation of
	/// schema element nodes in place of the standard element nodes.</para>
	/// </remarks>
	/// <seealso cref="LinkedTreeBuilder"/>
	public class SchemaNodeFactory : NodeFactory
	{
		private PipelineConfiguration pipe;

		private SchemaCompiler compiler;

		private EnterpriseConfiguration config;

		/// <summary>
		/// Keyed by id string. Uniqueness only spans the nodes built through this factory, which is
		/// one factory per schema document build.
		/// </summary>
		private java.util.HashMap idTable = new java.util.HashMap(32);

		private SchemaElement referrer;

		public virtual SchemaCompiler getSchemaCompiler()
		{
			return compiler;
		}

		public virtual PipelineConfiguration getPipelineConfiguration()
		{
			return pipe;
		}

		/// <summary>Register an id in the datatype as being defined</summary>
		/// <param name="id">the ID value</param>
		/// <param name="element">the element on which the id is defined</param>
		/// <returns>a SchemaException if the id has already been defined</returns>
		public virtual SchemaException registerId(string id, SchemaElement element)
		{
			// An invalid id is rejected before the duplicate check, so it is never entered in the
			// table.
			if (!NameChecker.isValidNCName(id))
			{
				return new SchemaException("Invalid id value " + Err.wrap(id));
			}
			SchemaElement oldElement = (SchemaElement)idTable.get(id);
			// The first element to register an id keeps it. A duplicate leaves the table unchanged
			// and gets an exception returned, not thrown, so the caller decides how to report it.
			if (oldElement != null)
			{
				return new SchemaException("Non-unique id value " + Err.wrap(id));
			}
			idTable.put(id, element);
			return null;
		}

		/// <summary>Constructor</summary>
		public SchemaNodeFactory(SchemaCompiler compiler, PipelineConfiguration pipe, SchemaElement
			 referrer)
		{
			this.compiler = compiler;
			this.pipe = pipe;
			config = (EnterpriseConfiguration)pipe.getConfiguration();
			this.referrer = referrer;
		}

		/// <summary>
		/// Maps an element fingerprint to its node class. Several names share one class: all,
		/// choice and sequence give XSDCompositor; key, unique and keyref give
		/// XSDIdentityConstraint; assert and assertion give XSDAssert. Unrecognised names give
		/// UnknownElement, so the tree is still built and the error can be reported later.
		/// </summary>
		private SchemaElement makeXSDElement(int fingerprint, int parentFingerprint)
		{
			switch (fingerprint)
			{
				case StandardNames.SAXON_PARAM:
				{
					return new SaxonParam();
				}

				case StandardNames.SAXON_PREPROCESS:
				{
					return new SaxonPreprocess();
				}

				case StandardNames.XS_ALTERNATIVE:
				{
					return new XSDAlternative();
				}

				case StandardNames.XS_ANNOTATION:
				{
					return new XSDAnnotation();
				}

				case StandardNames.XS_ASSERT:
				{
					return new XSDAssert();
				}

				case StandardNames.XS_ASSERTION:
				{
					return new XSDAssert();
				}

				case StandardNames.XS_ATTRIBUTE:
				{
					return new XSDAttribute();
				}

				case StandardNames.XS_ANY:
				{
					return new XSDAny();
				}

				case StandardNames.XS_ANY_ATTRIBUTE:
				{
					return new XSDAnyAttribute();
				}

				case StandardNames.XS_ATTRIBUTE_GROUP:
				{
					return new XSDAttributeGroup();
				}

				case StandardNames.XS_ALL:
				{
					return new XSDCompositor();
				}

				case StandardNames.XS_CHOICE:
				{
					return new XSDCompositor();
				}

				case StandardNames.XS_COMPLEX_CONTENT:
				{
					return new XSDComplexContent();
				}

				case StandardNames.XS_COMPLEX_TYPE:
				{
					return new XSDComplexType();
				}

				case StandardNames.XS_DEFAULT_OPEN_CONTENT:
				{
					return new XSDDefaultOpenContent();
				}

				case StandardNames.XS_ELEMENT:
				{
					return new XSDElement();
				}

				case StandardNames.XS_EXTENSION:
				{
					return new XSDExtension();
				}

				case StandardNames.XS_GROUP:
				{
					return new XSDGroup();
				}

				case StandardNames.XS_IMPORT:
				{
					return new XSDImport();
				}

				case StandardNames.XS_INCLUDE:
				{
					return new XSDInclude();
				}

				case StandardNames.XS_KEY:
				{
					return new XSDIdentityConstraint();
				}

				case StandardNames.XS_UNIQUE:
				{
					return new XSDIdentityConstraint();
				}

				case StandardNames.XS_LIST:
				{
					return new XSDList();
				}

				case StandardNames.XS_NOTATION:
				{
					return new XSDNotation();
				}

				case StandardNames.XS_OPEN_CONTENT:
				{
					return new XSDOpenContent();
				}

				case StandardNames.XS_OVERRIDE:
				{
					return new XSDOverride();
				}

				case StandardNames.XS_REDEFINE:
				{
					return new XSDRedefine();
				}

				case 531:
				case StandardNames.XS_ENUMERATION:
				case StandardNames.XS_EXPLICIT_TIMEZONE:
				case StandardNames.XS_FRACTION_DIGITS:
				case StandardNames.XS_LENGTH:
				case StandardNames.XS_MAX_EXCLUSIVE:
				case StandardNames.XS_MAX_INCLUSIVE:
				case StandardNames.XS_MAX_LENGTH:
				case StandardNames.XS_MAX_SCALE:
				case StandardNames.XS_MIN_EXCLUSIVE:
				case StandardNames.XS_MIN_INCLUSIVE:
				case StandardNames.XS_MIN_LENGTH:
				case StandardNames.XS_MIN_SCALE:
				case StandardNames.XS_PATTERN:
				case StandardNames.XS_TOTAL_DIGITS:
				case StandardNames.XS_WHITE_SPACE:
				{
					return new XSDFacet();
				}

				case StandardNames.XS_RESTRICTION:
				{
					// The class for xs:restriction depends on the parent. Under xs:simpleType it
					// is a simple type restriction and under xs:simpleContent a simple content
					// restriction. Any other parent, including xs:complexContent, gets the complex
					// content class.
					if (parentFingerprint == StandardNames.XS_SIMPLE_TYPE)
					{
						return new XSDSimpleTypeRestriction();
					}
					else
					{
						if (parentFingerprint == StandardNames.XS_SIMPLE_CONTENT)
						{
							return new XSDSimpleContentRestriction();
						}
						else
						{
							return new XSDComplexContentRestriction();
						}
					}
				}

				case StandardNames.XS_SCHEMA:
				{
					XSDSchema schemaEl = new XSDSchema();
					SingleNamespaceSchema schema = new SingleNamespaceSchema(config, "");
					// empty name means we don't yet know the target namespace
					// do not register the schema with the Configuration at this stage
					schemaEl.setSchema(schema);
					// The compiler and referrer are attached only to the schema element, so the
					// node heading this document can reach the schema element that included or
					// imported it.
					schemaEl.setSchemaCompiler(compiler);
					schemaEl.setReferrer(referrer);
					return schemaEl;
				}

				case StandardNames.XS_SEQUENCE:
				{
					return new XSDCompositor();
				}

				case StandardNames.XS_SIMPLE_CONTENT:
				{
					return new XSDSimpleContent();
				}

				case StandardNames.XS_SIMPLE_TYPE:
				{
					return new XSDSimpleType();
				}

				case StandardNames.XS_KEYREF:
				{
					return new XSDIdentityConstraint();
				}

				case StandardNames.XS_UNION:
				{
					return new XSDUnion();
				}

				case StandardNames.XS_APPINFO:
				case StandardNames.XS_DOCUMENTATION:
				{
					return new XSDDocumentation();
				}

				case StandardNames.XS_FIELD:
				case StandardNames.XS_SELECTOR:
				{
					return new XSDFieldOrSelector();
				}

				default:
				{
					return new UnknownElement();
				}
			}
		}

		/// <summary>Create an element node.</summary>
		/// <returns>the newly created element node</returns>
		/// <param name="parent">the parent node</param>
		/// <param name="elemName">integer code identifying the element name (expanded QName)</param>
		/// <param name="elemType">integer code identifying the element type</param>
		/// <param name="isNilled">true if the element is nilled</param>
		/// <param name="attlist">the attributes of this element</param>
		/// <param name="namespaces">IN/OUT a buffer containing namespace declarations</param>
		/// <param name="namespacesUsed">the number of relevant declarations in the namespaces array.</param>
		/// <param name="pipe">Pipeline configuration</param>
		/// <param name="locationId">Location of the element node</param>
		/// <param name="sequence">sequence number of the node</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public virtual ElementImpl makeElementNode(NodeInfo parent, NodeName elemName, SchemaType
			 elemType, bool isNilled, AttributeCollectionImpl attlist, NamespaceBinding[] namespaces
			, int namespacesUsed, PipelineConfiguration pipe, Location locationId, int sequence
			)
		{
			string systemId = locationId.getSystemId();
			int lineNumber = locationId.getLineNumber();
			int columnNumber = locationId.getColumnNumber();
			int fingerprint = elemName.obtainFingerprint(pipe.getConfiguration().getNamePool
				());
			// The parent is cast to NodeImpl. For the outermost element the parent is the document
			// node, whose fingerprint matches no XSD name, so a top-level restriction falls to the
			// complex content case.
			int parentFingerprint = ((NodeImpl)parent).getFingerprint();
			SchemaElement node = makeXSDElement(fingerprint, parentFingerprint);
			if (node is XSDSchema)
			{
				// The licence check runs only for xs:schema and before the node is initialised, so
				// a failure stops the build before the node joins the tree.
				config.checkLicensedFeature(Configuration.LicenseFeature.SCHEMA_VALIDATION, "schema processing", -1);
			}
			// The factory and namespace declarations are set before initialise, so they are
			// already in place when initialise runs.
			node.setSchemaNodeFactory(this);
			node.setNamespaceDeclarations(namespaces, namespacesUsed);
			node.initialise(elemName, elemType, attlist, parent, sequence);
			// Line and column come from the parse location; the tree builder has line numbering
			// switched on for schema documents.
			node.setLocation(systemId, lineNumber, columnNumber);
			return node;
		}

		/// <summary>Create a text node.</summary>
		/// <remarks>Create a text node. This method is used for building Text nodes in a schema document</remarks>
		/// <param name="parent">The parent element</param>
		/// <param name="content">the textual content of the node</param>
		/// <returns>the newly created text node</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public virtual TextImpl makeTextNode(NodeInfo parent, java.lang.CharSequence content)
		{
			// The parent is not used; every text node is built the same way.
			return new TextImpl(content.ToString());
		}
	}
}
