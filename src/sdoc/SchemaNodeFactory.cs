/*
 * Builds the element nodes of a schema document's tree, turning each element name into a matching
 * schema element object and tracking id values across the document. makeElementNode reads the
 * source location from the pipeline's locator and picks the node class through makeXSDElement. It
 * then links the node back to this factory, sets its namespaces, initialises it and stamps its
 * location. registerId shares one id table across every element built by a single factory
 * instance, so ids are checked for uniqueness across the document.
 */
using System;
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree;
using net.sf.saxon.type;

namespace com.weldelia.sdoc
{

    /// <summary>
    /// <para>The NodeFactory used while building the tree for a schema document. For each element
    /// it constructs the SchemaElement node that matches the element's name, and records the
    /// location of the element in the source document.</para>
    /// <para>It also holds the table of id values used in the schema document, so that invalid
    /// or duplicate ids can be reported.</para>
    /// </summary>
    public class SchemaNodeFactory : java.lang.Object, NodeFactory
    {
        /// <summary>
        /// Maps each accepted id string to the element that first registered it; it starts with
        /// capacity 32 and grows as needed.
        /// </summary>
        private java.util.HashMap idTable;
        private com.weldelia.schema.SchemaCompiler compiler;
        private PipelineConfiguration pipe;
        /// <summary>
        /// Set by casting the pipeline's configuration, so the constructor throws
        /// InvalidCastException unless that configuration is an EnterpriseConfiguration.
        /// </summary>
        private EnterpriseConfiguration config;
        /// <summary>
        /// Only the schema root element receives this value, in makeXSDElement.
        /// </summary>
        private SchemaElement referrer;

        /// <summary>
        /// Returns the pipeline given to the constructor; makeElementNode reads locations from its
        /// own pipe parameter instead.
        /// </summary>
        public virtual PipelineConfiguration getPipelineConfiguration()
        {
            return pipe;
        }

        /// <summary>
        /// Reports problems by returning a SchemaException rather than throwing, and returns null
        /// when the id is accepted. The NCName test runs first, so an invalid id is never stored.
        /// If "x" is registered by two elements, the second call returns "Non-unique id value" and
        /// the table keeps the first element.
        /// </summary>
        public virtual SchemaException registerId(string id, SchemaElement element)
        {
            java.lang.StringBuilder sb;
            if (!element.getConfiguration().getNameChecker().isValidNCName(id))
            {
                sb = new java.lang.StringBuilder();
                sb.append("Invalid id value " + Err.wrap(id));
                return new SchemaException(sb.toString());
            }
            else
            {
                // A null here means the id is unused, because element has already been
                // dereferenced above and so a stored value is never null.
                object existing = idTable.get(id);
                if (existing != null)
                {
                    sb = new java.lang.StringBuilder();
                    sb.append("Non-unique id value " + Err.wrap(id));
                    return new SchemaException(sb.toString());
                }
                else
                {
                    idTable.put(id, element);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns a new node for each call, and some names share a class: all, choice and sequence
        /// give XSDCompositor, and key, keyref and unique give XSDIdentityConstraint. Any
        /// fingerprint matched by no case falls through to UnknownElement.
        /// </summary>
        private SchemaElement makeXSDElement(int fingerprint, int parentFingerprint)
        {
            switch (fingerprint)
            {

                case 277:
                    return new SaxonPreprocess();
                case StandardNames.ALTERNATIVE:
                    return new XSDAlternative();
                case StandardNames.ANNOTATION:
                    return new XSDAnnotation();
                case StandardNames.ASSERT:
                    return new XSDAssert();
                case StandardNames.ASSERTION:
                    return new XSDAssert();
                case StandardNames.ATTRIBUTE:
                    return new XSDAttribute();
                case StandardNames.ALL:
                    return new XSDCompositor();
                case StandardNames.ANY:
                    return new XSDAny();
                case StandardNames.ANY_ATTRIBUTE:
                    return new XSDAnyAttribute();
                case StandardNames.ATTRIBUTE_GROUP:
                    return new XSDAttributeGroup();
                case StandardNames.CHOICE:
                    return new XSDCompositor();
                case StandardNames.COMPLEX_CONTENT:
                    return new XSDComplexContent();
                case StandardNames.COMPLEX_TYPE:
                    return new XSDComplexType();
                case StandardNames.DEFAULT_OPEN_CONTENT:
                    return new XSDDefaultOpenContent();
                case StandardNames.ELEMENT:
                    return new XSDElement();
                case StandardNames.EXTENSION:
                    return new XSDExtension();
                case StandardNames.GROUP:
                    return new XSDGroup();
                case StandardNames.IMPORT:
                    return new XSDImport();
                case StandardNames.INCLUDE:
                    return new XSDInclude();
                case StandardNames.KEY:
                    return new XSDIdentityConstraint();
                case StandardNames.KEYREF:
                    return new XSDIdentityConstraint();
                case StandardNames.LIST:
                    return new XSDList();
                case StandardNames.NOTATION:
                    return new XSDNotation();
                case StandardNames.OPEN_CONTENT:
                    return new XSDOpenContent();
                case StandardNames.OVERRIDE:
                    return new XSDOverride();
                case StandardNames.REDEFINE:
                    return new XSDRedefine();
                case StandardNames.RESTRICTION:
                    // The same restriction name yields three classes depending on the parent:
                    // under simpleType a simple type restriction, under simpleContent a simple
                    // content restriction, and under any other parent a complex content
                    // restriction.
                    switch (parentFingerprint)
                    {
                        case StandardNames.SIMPLE_TYPE:
                            return new XSDSimpleTypeRestriction();
                        case StandardNames.SIMPLE_CONTENT:
                            return new XSDSimpleContentRestriction();
                        default:
                            return new XSDComplexContentRestriction();
                    }
                case StandardNames.SCHEMA:
                    // Unlike the other cases, the root element is wired up here: it gets a newly
                    // created schema object, the shared compiler and the referrer, so each schema
                    // element starts its own schema.
                    XSDSchema element = new XSDSchema();
                    SingleNamespaceSchema schema = new SingleNamespaceSchema(config, "");
                    element.setSchema(schema);
                    element.setSchemaCompiler(compiler);
                    element.setReferrer(referrer);
                    return element;
                case StandardNames.SEQUENCE:
                    return new XSDCompositor();
                case StandardNames.SIMPLE_CONTENT:
                    return new XSDSimpleContent();
                case StandardNames.SIMPLE_TYPE:
                    return new XSDSimpleType();
                case StandardNames.UNIQUE:
                    return new XSDIdentityConstraint();
                case StandardNames.UNION:
                    return new XSDUnion();
                case StandardNames.DOCUMENTATION:
                case StandardNames.APP_INFO:
                    return new XSDDocumentation();
                case StandardNames.FIELD:
                case StandardNames.SELECTOR:
                    return new XSDFieldOrSelector();
                case 531:
                case StandardNames.ENUMERATION:
                case StandardNames.FRACTION_DIGITS:
                case StandardNames.LENGTH:
                case StandardNames.MAX_EXCLUSIVE:
                case StandardNames.MAX_INCLUSIVE:
                case StandardNames.MAX_LENGTH:
                case StandardNames.MIN_EXCLUSIVE:
                case StandardNames.MIN_INCLUSIVE:
                case StandardNames.MIN_LENGTH:
                case StandardNames.PATTERN:
                case StandardNames.TOTAL_DIGITS:
                case 621:
                case StandardNames.WHITESPACE:
                    // Every facet name, together with the two numeric fingerprints listed among
                    // them, builds the same XSDFacet class.
                    return new XSDFacet();
            }

            return new UnknownElement();
        }
    
        /// <summary>
        /// Each instance starts with an empty id table, so uniqueness only covers elements built
        /// through the same factory.
        /// </summary>
        public SchemaNodeFactory(com.weldelia.schema.SchemaCompiler compiler, PipelineConfiguration pipe, SchemaElement referrer)
        {
            idTable = new java.util.HashMap(32);
            this.compiler = compiler;
            this.pipe = pipe;
            this.config = (EnterpriseConfiguration)pipe.getConfiguration();
            this.referrer = referrer;
        }

        public virtual com.weldelia.schema.SchemaCompiler getSchemaCompiler()
        {
            return compiler;
        }

        /// <summary>
        /// Steps run in order: read the location, choose the node class from the element and parent
        /// names, attach the factory and namespaces, call initialise, then set the location.
        /// </summary>
        public virtual ElementImpl makeElementNode(NodeInfo parent, int nameCode, int typeCode, AttributeCollectionImpl attlist, int[] namespaces, int namespacesUsed, PipelineConfiguration pipe, int locationId, int sequence)
        {
            string systemId = null;
            // Line and column stay -1, and systemId stays null, when the pipeline has no location
            // provider.
            int lineNumber = -1;
            int columnNumber = -1;

            net.sf.saxon.@event.LocationProvider locator = pipe.getLocationProvider();
            if (locator != null)
            {
                systemId = locator.getSystemId(locationId);
                lineNumber = locator.getLineNumber(locationId);
                columnNumber = locator.getColumnNumber(locationId);
            }

            // Keeps only the low 20 bits of nameCode, which are compared against the StandardNames
            // constants. For example, 0x300115 masks to 0x00115.
            int fingerprint = nameCode & 0xfffff;
            // The parent's fingerprint is passed so that a restriction element can be resolved by
            // where it appears.
            SchemaElement node = makeXSDElement(fingerprint, parent.getFingerprint());
            // The factory is attached before initialise, so the node can already reach registerId
            // and the compiler while it is being initialised.
            node.setSchemaNodeFactory(this);
            node.setNamespaceDeclarations(namespaces, namespacesUsed);
            node.initialise(nameCode, typeCode, attlist, parent, sequence);
            // The location is applied after initialise, and it is the last step before the node is
            // returned to the tree builder.
            node.setLocation(systemId, lineNumber, columnNumber);
            return node;
        }
    }
}
