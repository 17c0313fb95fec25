using System;
using System.Collections.Generic;

using com.weldelia.config;
using com.weldelia.ee.schema.sdoc;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.expr;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.functions;
using net.sf.saxon.trans;
using net.sf.saxon.@event;

namespace com.weldelia.ee.schema
{
    /**
     * Serialize a Schema as Saxon SCM (schema component model) XML document.
     */

    public class SchemaModelSerializer
    {
        /*@NotNull*/
        private EnterpriseConfiguration config;
        /*@NotNull*/
        private Receiver receiver;
        private java.util.LinkedList pendingComponents = new java.util.LinkedList();
        private java.util.IdentityHashMap componentToIdMap = new java.util.IdentityHashMap(200);
        private java.util.IdentityHashMap serializedComponents = new java.util.IdentityHashMap(200);
        private int nextComponent = 0;
        private bool inStartTag = false;
        private static FingerprintedQName XML_BASE = new FingerprintedQName("xml", "http://www.w3.org/XML/1998/namespace", "base", 385);

        public SchemaModelSerializer(Configuration config, /*@NotNull*/ Receiver @out) {
            config.checkLicensedFeature(1, "schema processing", -1);
            // This cast throws unless the configuration is an EnterpriseConfiguration. The licence
            // check runs before it.
            this.config = (EnterpriseConfiguration)config;
            // Events pass through the checksum filter before namespace reduction, so the checksum
            // covers the unreduced event stream.
            NamespaceReducer reducer = new NamespaceReducer(@out);
            receiver = new CheckSumFilter(reducer);
        }

        /**
         * Serialize the schema
         * @throws XPathException if a failure occurs
         */

        public virtual void serialize() {
            receiver.open();
            receiver.startDocument(0);
            startElement("schema");
            // The timestamp makes the output, and so its checksum, differ between runs of the same
            // schema.
            emitAttribute("generatedAt", DateTimeValue.getCurrentDateTime(null).getStringValue());
            emitAttribute("xsdVersion", (string)config.getConfigurationProperty(Feature.XSD_VERSION));
            String dmk = ((ProfessionalConfiguration)config).getLicenseFeature("DMK");
            if (dmk != null) {
                emitAttribute("dmk", dmk);
            }

            PreparedSchema schema = config.getSuperSchema();
            java.util.Iterator typeIter = schema.iterateTypes();
            while (typeIter.hasNext()) {
                SchemaType type = (SchemaType)typeIter.next();
                // A SimpleTypeDefinition is replaced by the simple type it yields, because getId
                // throws on an unresolved SimpleTypeDefinition.
                if (type is SimpleTypeDefinition) {
                    type = ((SimpleTypeDefinition)type).getSimpleType();
                }
                // Types that are not SerializableSchemaComponent are not written here.
                if (type is SerializableSchemaComponent) {
                    serializeComponent((SerializableSchemaComponent)type);
                }
            }

            java.util.Iterator elemIter = schema.iterateElementDeclarations();
            while (elemIter.hasNext()) {
                ElementDecl ed = (ElementDecl)elemIter.next();
                serializeComponent(ed);
            }

            java.util.Iterator attIter = schema.iterateAttributeDeclarations();
            while (attIter.hasNext()) {
                AttributeDecl ad = (AttributeDecl)attIter.next();
                serializeComponent(ad);
            }

            java.util.Iterator modelIter = schema.iterateModelGroups();
            while (modelIter.hasNext()) {
                ModelGroupDefinition gd = (ModelGroupDefinition)modelIter.next();
                serializeComponent(gd);
            }

            java.util.Iterator attGroupIter = schema.iterateAttributeGroups();
            while (attGroupIter.hasNext()) {
                AttributeGroupDecl agd = (AttributeGroupDecl)attGroupIter.next();
                serializeComponent(agd);
            }

            java.util.Iterator notIter = schema.iterateNotations();
            while (notIter.hasNext()) {
                Notation no = (Notation)notIter.next();
                serializeComponent(no);
            }

            // Serializing a component can call getId on components it refers to, which appends
            // them to this queue, so the loop runs until no new references appear. The head is
            // removed only after it is serialized, because new entries are added at the tail.
            // Components already written are skipped by serializeComponent.
            while (!pendingComponents.isEmpty()) {
                SerializableSchemaComponent comp = (SerializableSchemaComponent)pendingComponents.getFirst();
                serializeComponent(comp);
                pendingComponents.removeFirst();
            }

            endElement();
            // The checksum is read after the root element closes and before the processing
            // instruction is sent. The instruction therefore lies outside the root and is not
            // covered by the checksum.
            if (receiver is CheckSumFilter) {
                int checksum = ((CheckSumFilter)receiver).getChecksum();
                receiver.processingInstruction("Σ", java.lang.Integer.toHexString(checksum), ExplicitLocation.UNKNOWN_LOCATION, 0);
            }
            receiver.endDocument();
            receiver.close();
        }

        /**
         * Start an element in the saxon schema component namespace
         * @param elementName the local name of the element in that namespace
         * @throws XPathException if a failure occurs
         */

        public virtual void startElement(String elementName) {
            // Opening a child while the parent's start tag is still open ends that start tag
            // first. Any later attributes belong to the new element.
            if (inStartTag) {
                receiver.startContent();
            }
            inStartTag = true;
            FingerprintedQName qName = new FingerprintedQName("scm", "http://ns.weldelia.com/schema-component-model", elementName);
            receiver.startElement(qName, Untyped.getInstance(), ExplicitLocation.UNKNOWN_LOCATION, 0);
        }

        /**
         * End an element
         * @throws XPathException if a failure occurs
         */

        public virtual void endElement() {
            // Even an element with no children needs startContent before endElement.
            if (inStartTag) {
                receiver.startContent();
                inStartTag = false;
            }
            receiver.endElement();
        }

        /**
         * Declare all the namespaces of a namespace context on the current element
         * @param resolver the namespace resolver
         * @throws XPathException if a failure occurs
         */

        public virtual void emitNamespaceContext(/*@NotNull*/ NamespaceResolver resolver) {
            // Like emitAttribute, this must be called while the start tag is still open.
            java.util.Iterator prefixes = resolver.iteratePrefixes();
            while (prefixes.hasNext()) {
                String prefix = (String)prefixes.next();
                String uri = resolver.getURIForPrefix(prefix, true);
                declareNamespace(prefix, uri);
            }
        }

        /**
         * Add an attribute to an element
         * @param attributeName the name of the attribute
         * @param value the value of the the attribute
         * @throws XPathException if a failure occurs
         */

        public virtual void emitAttribute(String attributeName, String value) {
            // Attributes are accepted only between startElement and the first child or endElement.
            if (!inStartTag) {
                throw new java.lang.IllegalStateException("Attribute emitted when not in start tag");
            }
            NodeName name;
            if (attributeName.Equals("xml:base")) {
                name = XML_BASE;
            } else {
                name = new NoNamespaceName(attributeName);
            }
            receiver.attribute(name, BuiltInAtomicType.STRING, value, ExplicitLocation.UNKNOWN_LOCATION, 0);
        }

        /**
         * Get a unique ID for the schema component
         * @param component the component in question
         * @return an ID for the component. If an ID has already been allocated for this component, then
         * the same ID is returned. Otherwise a new one is allocated.
         * @throws UnsupportedOperationException if the component type is not one that needs an ID
         * @throws IllegalStateException if the component is an unresolved simple type or an attribute use,
         * which never need IDs.
         */

        public virtual String getId(/*@NotNull*/ SchemaComponent component, bool forSelf) {
            // When forSelf is true, the caller is serializing this component itself, so it gets an
            // ID without being queued a second time.
            int self = forSelf ? 1 : 0;
            if (component is SimpleTypeDefinition) {
                throw new java.lang.IllegalStateException("Unresolved SimpleTypeDefinition found");
            } else if (component is AttributeUse) {
                throw new java.lang.IllegalStateException("AttributeUse has no ID");
            } else if (component is SerializableSchemaComponent) {
                // The map compares by reference, so two distinct but equal components receive
                // different IDs.
                String id = (String)componentToIdMap.get(component);
                if (id != null) {
                    return id;
                }
                // IDs are "C0", "C1", ... in the order they are first requested. A component is
                // queued only when its ID is first allocated.
                String newId = "C" + (nextComponent++);
                componentToIdMap.put(component, newId);
                if (self == 0) {
                    pendingComponents.add(component);
                }
                return newId;
            } else {
                throw new java.lang.UnsupportedOperationException(((java.lang.Object)(object)component).getClass().getName());
            }
        }

        public virtual String getTypeLink(SchemaType type) {
            // User-defined types are referenced by ID, and this queues them for output. Any other
            // type is referenced by name, so a type named "decimal" yields "#decimal".
            if (type is UserSimpleType || type is UserComplexType) {
                return getId(type, false);
            } else {
                return "#" + type.getName();
            }
        }

        public virtual void declareNamespace(String prefix, String uri) {
            receiver.@namespace(new NamespaceBinding(prefix, uri), 0);
        }

        /**
         * Record that a component has been serialized
         * @param component the component that has been serialized
         */

        public virtual void setIsSerialized(SerializableSchemaComponent component) {
            // Only the presence of the key matters; the empty string is a marker. Marked
            // components are skipped by serializeComponent.
            serializedComponents.put(component, "");
        }

        private void serializeComponent(SerializableSchemaComponent comp) {
            if (serializedComponents.get(comp) == null) {
                comp.serialize(this);
                serializedComponents.put(comp, "");
            }
        }

        private void emitItem(AtomicValue val) {
            startElement("item");
            BuiltInAtomicType type = val.getPrimitiveType();
            emitAttribute("type", "#" + type.getName());
            emitAttribute("value", val.getStringValue());
            // A QName or NOTATION value carries its namespace separately, because the prefix in
            // the string value alone does not identify it.
            if (val is QualifiedNameValue) {
                emitAttribute("namespace", ((QualifiedNameValue)val).getNamespaceURI());
            }
            endElement();
        }

        public virtual void emitTypedValue(AtomicSequence value) {
            // An empty sequence emits nothing. A failure while emitting any item propagates to the
            // caller.
            value.iterate().forEachOrFail(new ItemEmitter(this));
        }

        private sealed class ItemEmitter : ItemConsumer
        {
            private readonly SchemaModelSerializer serializer;

            internal ItemEmitter(SchemaModelSerializer serializer)
            {
                this.serializer = serializer;
            }

            public void accept(/*@NotNull*/ Item item)
            {
                // The cast assumes every item in an AtomicSequence is atomic.
                serializer.emitItem((AtomicValue)item);
            }
        }
    }

}
