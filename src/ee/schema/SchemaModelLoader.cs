/*
 * Rebuilds a compiled schema model from an XML event stream in which components refer to one
 * another by id. SchemaModelLoader takes parse events as a Saxon receiver and keeps a stack of
 * SCMNodeHandler objects that mirrors the element nesting. The root element gets a SchemaHandler,
 * and each handler chooses the handler for its child elements and builds one component from its
 * attributes. Handlers register components by id in a shared map and queue Fixup and PendingEdge
 * records for references that may point forward in the stream. Once the whole stream is read, load
 * applies the fixups, wires the state-machine edges, completes substitution groups and elaborates
 * the components.
 */
using System;
using com.weldelia.config;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using StringTokenizer = java.util.StringTokenizer;

namespace com.weldelia.ee.schema
{
    /// <summary>
    /// Acts as the last stage of the pipeline that load builds. Every element event is turned into
    /// handler calls, and the result is gathered in a PreparedSchema. An instance keeps its maps
    /// and lists after load returns, so each instance is meant for loading one schema document.
    /// </summary>
    public class SchemaModelLoader : ProxyReceiver
    {
        private readonly EnterpriseConfiguration config;
        private readonly PreparedSchema schema;
        private SchemaCompiler compiler;
        /// <summary>
        /// Maps the id attribute of each registered component to that component. Both Fixup.apply
        /// and the edge resolution in load look targets up here, so an id must be registered during
        /// parsing before load resolves the references to it.
        /// </summary>
        private readonly HashMap components;
        /// <summary>
        /// Holds anonymous model groups, which have no id and are therefore not in components. They
        /// are kept here only so that load can elaborate them after it has elaborated the id-keyed
        /// components.
        /// </summary>
        private readonly HashSet anonComponents;
        /// <summary>
        /// Fixups are queued while parsing and applied by load in the order they were queued.
        /// Applying them is deferred because a reference can name an id that only appears later in
        /// the stream.
        /// </summary>
        private readonly List fixups;
        /// <summary>
        /// Holds one SCMNodeHandler for each open element. startElement pushes a handler and
        /// endElement pops it, so the top of the stack is always the handler for the innermost open
        /// element.
        /// </summary>
        private readonly Stack handlerStack;
        /// <summary>
        /// Set by load to the NamespaceReducer that sits just upstream of this receiver. Handlers
        /// capture it in SavedNamespaceContext snapshots so that XPath expressions and QName values
        /// resolve prefixes against the namespace bindings in scope while parsing.
        /// </summary>
        private NamespaceResolver namespaceResolver;
        /// <summary>
        /// Stores the name of the current element from startElement until startContent, because the
        /// start of the handler is only processed once all attributes have arrived.
        /// </summary>
        private NodeName elementName;
        /// <summary>
        /// Collects the attributes of the current element between startElement and startContent. It
        /// is cleared on every startElement and passed to processElementStart.
        /// </summary>
        private readonly AttributeCollectionImpl attributes;
        /// <summary>
        /// Holds state-machine transitions whose target term is given by id or by the afterMax
        /// sentinel. They are resolved in load after all fixups have been applied.
        /// </summary>
        private readonly List pendingEdges;
        /// <summary>
        /// Set from the root element's dmk attribute. When it is non-null, load requires a correct
        /// checksum even if the stream contains no checksum.
        /// </summary>
        private String dmk;

        /// <summary>
        /// Codes used only as keys in Fixup.apply, where each code selects which property of the
        /// source component is set from the resolved target. Each value is distinct.
        /// </summary>
        private const int FIXUP_ELEMENT_TYPE = 1;
        private const int FIXUP_ELEMENT_SUBSTITUTION_GROUP = 2;
        private const int FIXUP_ATTRIBUTE_TYPE = 11;
        private const int FIXUP_ALTERNATIVE_TYPE = 12;
        private const int FIXUP_COMPLEX_TYPE_BASE_TYPE = 21;
        private const int FIXUP_COMPLEX_TYPE_SIMPLE_TYPE = 22;
        private const int FIXUP_COMPLEX_TYPE_OPEN_CONTENT_SUFFIX = 23;
        private const int FIXUP_COMPLEX_TYPE_OPEN_CONTENT_INTERLEAVE = 24;
        private const int FIXUP_SIMPLE_TYPE_ITEM_TYPE = 31;
        private const int FIXUP_SIMPLE_TYPE_MEMBER_TYPE = 32;
        private const int FIXUP_SIMPLE_TYPE_BASE_TYPE = 33;
        private const int FIXUP_ATTRIBUTE_USE_DECLARATION = 41;
        private const int FIXUP_ATTRIBUTE_WILDCARD_REF = 42;
        private const int FIXUP_ELEMENT_PARTICLE_REF = 51;
        private const int FIXUP_ELEMENT_WILDCARD_REF = 52;
        private const int FIXUP_MODEL_GROUP_PARTICLE_REF = 61;
        private const int FIXUP_KEYREF_KEY = 62;
        private const int FIXUP_IDENTITY_CONSTRAINT_REF = 63;

        /// <summary>
        /// The base receiver forwards to a Sink, so nothing passes downstream. All events are
        /// consumed by the overrides in this class.
        /// </summary>
        public SchemaModelLoader(Configuration config)
            : base(new Sink(config.makePipelineConfiguration()))
        {
            components = new HashMap(100);
            anonComponents = new HashSet(100);
            fixups = new ArrayList();
            handlerStack = new Stack();
            pendingEdges = new ArrayList();
            dmk = null;
            // Uses STRIP mode so that the schema document itself is read untyped, without
            // validation against a schema.
            getPipelineConfiguration().getParseOptions().setSchemaValidationMode(Validation.STRIP);
            this.config = (EnterpriseConfiguration)config;
            schema = new PreparedSchema((EnterpriseConfiguration)config);
            attributes = new AttributeCollectionImpl(config);
        }

        /// <summary>
        /// Load a schema model from a file
        /// </summary>
        /// <exception cref="XPathException"/>
        public virtual PreparedSchema load(Source source)
        {
            // This pipeline configuration is built but never used below. The events are sent
            // through the filter chain that is built next.
            PipelineConfiguration pconfig = config.makePipelineConfiguration();
            pconfig.getParseOptions().setSchemaValidationMode(Validation.STRIP);
            pconfig.setHostLanguage(Configuration.XML_SCHEMA);
            // The NamespaceReducer wraps this receiver, so it sees every event first. It is kept
            // as the resolver for prefixes used in test expressions, selectors and QName values.
            NamespaceReducer resolver = new NamespaceReducer(this);
            namespaceResolver = resolver;
            // A fresh compiler is created for each load. FacetHandler needs it while parsing, and
            // the resolution stages need it afterwards.
            compiler = config.newSchemaCompiler();

            // The event chain is source, checksum filter, namespace reducer, then this loader. The
            // filter sees the raw events so that it can compare the checksum of the stream against
            // the one embedded in it.
            CheckSumFilter filter = new CheckSumFilter(resolver);
            filter.setCheckExistingChecksum(true);
            // Parses the whole document synchronously. Every handler runs during this call, so
            // components, fixups and pendingEdges are fully populated when it returns.
            net.sf.saxon.@event.Sender.send(source, filter, null);

            // A mismatch is fatal only if a checksum was present or the root carried dmk. A stream
            // with no checksum and no dmk is accepted even though isChecksumCorrect reports false.
            if (!filter.isChecksumCorrect() && (filter.isChecksumFound() || dmk != null))
            {
                throw new XPathException("Invalid checksum in compiled schema file");
            }
            try
            {
                // Applies every queued reference now that all ids are registered. Each apply may
                // throw a SchemaException, which is rewrapped below as an XPathException.
                Iterator iter = fixups.iterator();
                while (iter.hasNext())
                {
                    Fixup f = (Fixup)iter.next();
                    f.apply();
                }

                // Runs after the fixups so that the element and wildcard terms the edges refer to
                // are already complete when the transitions are added to each state.
                iter = pendingEdges.iterator();
                while (iter.hasNext())
                {
                    PendingEdge pending = (PendingEdge)iter.next();
                    // Endpoints are looked up by state number in the machine that recorded the
                    // edge, so numbers only have to be unique within one machine.
                    com.weldelia.ee.schema.fsa.DeterminizedState from =
                            (com.weldelia.ee.schema.fsa.DeterminizedState)pending.machine.getState(pending.fromState);
                    com.weldelia.ee.schema.fsa.DeterminizedState to =
                            (com.weldelia.ee.schema.fsa.DeterminizedState)pending.machine.getState(pending.toState);
                    // The sentinel id comes from FiniteStateMachineStateHandler. It marks the
                    // transition taken once a counted state has reached its maximum, instead of a
                    // transition on a term.
                    if (pending.termId.Equals("##afterMax"))
                    {
                        com.weldelia.ee.schema.fsa.Edge.MaxOccursTerm term =
                            com.weldelia.ee.schema.fsa.Edge.MaxOccursTerm.getInstance();
                        com.weldelia.ee.schema.fsa.Edge edge = new com.weldelia.ee.schema.fsa.Edge();
                        edge.setTerm(term);
                        edge.setTargetState(to);
                        from.setMaxTransition(edge);
                    }
                    else
                    {
                        // Any other id must name a registered term, or loading fails with a
                        // SchemaException.
                        Term term = (Term)components.get(pending.termId);
                        if (term == null)
                        {
                            throw new SchemaException(
                                    "Unresolved reference to term " + pending.termId);
                        }
                        com.weldelia.ee.schema.fsa.Edge edge = new com.weldelia.ee.schema.fsa.Edge();
                        edge.setTargetState(to);
                        edge.setTerm(term);
                        // Element declarations become specific transitions and anything else
                        // becomes a wildcard transition. Both calls receive the compiler.
                        if (term is ElementDecl)
                        {
                            from.addSpecificTransition(edge, compiler);
                        }
                        else
                        {
                            from.addWildcardTransition(compiler, edge);
                        }
                    }
                }

                // If resolving all the references in the schema has created more
                // work (e.g. by creating substitution groups in element declarations
                // that didn't previously have one), the following statement has
                // the effect of causing that work to be completed.

                compiler.setPreparedSchema(schema);

                // Only global element declarations are given substitution-group processing. This
                // happens after setPreparedSchema, so heads added by the fixups are taken into
                // account.
                iter = components.values().iterator();
                while (iter.hasNext())
                {
                    SchemaComponent comp = (SchemaComponent)iter.next();
                    if (comp is ElementDecl && ((ElementDecl)comp).isGlobal())
                    {
                        ((ElementDecl)comp).fixupSubstitutionGroup(compiler);
                    }
                }

                // Elaborates each id-keyed component that is a UserSchemaComponent. The order of
                // elaboration follows the iteration order of the HashMap.
                iter = components.values().iterator();
                while (iter.hasNext())
                {
                    SchemaComponent comp = (SchemaComponent)iter.next();
                    if (comp is UserSchemaComponent)
                    {
                        ((UserSchemaComponent)comp).elaborate(compiler);
                    }
                }

                // Anonymous model groups are elaborated last, after all named components have been
                // elaborated.
                iter = anonComponents.iterator();
                while (iter.hasNext())
                {
                    SchemaComponent comp = (SchemaComponent)iter.next();
                    if (comp is UserSchemaComponent)
                    {
                        ((UserSchemaComponent)comp).elaborate(compiler);
                    }
                }
            }
            catch (SchemaException e)
            {
                // SchemaExceptions from the resolution stages reach callers as XPathExceptions,
                // the only exception type that load declares.
                throw new XPathException(e);
            }

            return schema;
        }

        /// <exception cref="SchemaException"/>
        private TypeReference makeTypeReference(String name)
        {
            // A leading # marks a built-in type. For example "#string" is looked up by local name
            // "string" among the built-in types, and any other value is treated as a component id.
            if (name.StartsWith("#"))
            {
                SchemaType type = BuiltInType.getSchemaTypeByLocalName(name.Substring(1));
                int fp = type.getFingerprint();
                TypeReference ref1 = new TypeReference(fp, config, null);
                ref1.setTarget(type);
                return ref1;
            }
            else
            {
                // Unlike the handlers, which create unresolved references from fingerprints, both
                // branches here return a reference whose target is already set to the type object.
                SchemaType type = (SchemaType)components.get(name);
                int fp = type.getFingerprint();
                TypeReference ref1 = new TypeReference(fp, config, null);
                ref1.setTarget(type);
                return ref1;
            }
        }

        /// <summary>
        /// Accepts only "1" or "true" after trimming, so "True", "yes" and "0" give false. A
        /// missing attribute (null) also gives false.
        /// </summary>
        private static bool toBoolean(String value)
        {
            if (value == null)
            {
                return false;
            }
            value = value.Trim();
            return value.Equals("1") || value.Equals("true");
        }

        /// <summary>
        /// Handle the start of an element within the schema construction language
        /// </summary>
        /// <exception cref="XPathException"/>
        public override void startElement(NodeName nameCode, SchemaType typeCode,
                                           Location location, int properties)
        {

            // Only the name is recorded here. The handler does not process the element until
            // startContent, because attributes still arrive as separate events.
            elementName = nameCode;

            // The attributes collection is reused for every element, so it must be cleared before
            // the attribute events of this element add to it.
            attributes.clear();  // may contain attributes from a previous element

            // An empty stack means this is the document element, which is always handled by a
            // SchemaHandler, whatever its name.
            if (handlerStack.isEmpty())
            {
                handlerStack.push(new SchemaHandler(this));
            }
            else
            {
                // The parent handler has already run processElementStart, because startContent for
                // the parent precedes this event. This lets it pass the component it built to the
                // child handler.
                SCMNodeHandler child = ((SCMNodeHandler)handlerStack.peek()).handleChildElement(
                        elementName.getLocalPart());
                // An element the parent does not recognise is a hard error rather than being
                // skipped, and the message names the parent handler's class.
                if (child == null)
                {
                    String msg = "No handler defined for element " + elementName.getLocalPart() +
                            " in " + handlerStack.peek().GetType().FullName;
                    throw new XPathException(msg);
                }
                handlerStack.push(child);
            }
        }

        /// <exception cref="XPathException"/>
        public override void startContent()
        {
            // All attributes of the current element have been received at this point, so the top
            // handler can build its component from them.
            try
            {
                ((SCMNodeHandler)handlerStack.peek()).processElementStart(
                        elementName.getLocalPart(), attributes);
            }
            catch (SchemaException e)
            {
                throw new XPathException(e);
            }
        }

        /// <exception cref="XPathException"/>
        public override void attribute(NodeName nameCode, SimpleType typeCode,
                                        java.lang.CharSequence value, Location locationId, int properties)
        {
            // Attributes are buffered until startContent; nothing is built here.
            attributes.addAttribute(nameCode, typeCode, value.toString(), locationId, properties);
        }

        /// <exception cref="XPathException"/>
        public override void characters(java.lang.CharSequence chars, Location locationId, int properties)
        {
            // Whitespace between elements is ignored, but any other text makes the document
            // invalid, because all information is carried in attributes.
            if (!Whitespace.isWhite(chars))
            {
                throw new XPathException("Character content not allowed in SCM document");
            }
        }

        /// <exception cref="XPathException"/>
        public override void endElement()
        {
            // Popping first means the handler of the parent element is back on top before the next
            // sibling's startElement.
            SCMNodeHandler top = (SCMNodeHandler)handlerStack.pop();
            top.processElementEnd();
        }

        /// <exception cref="SchemaException"/>
        public virtual int parseFinalOrBlock(String attrName, String finalValue, int allowed)
        {
            // Turns a final or block list into a bit mask in which restriction is 1, extension 2,
            // union 4, list 8 and substitution 16. A missing attribute gives 0.
            if (finalValue == null)
            {
                return 0;
            }
            // "#all" returns the whole allowed mask without checking individual bits. With allowed
            // 19, for example, the result is 19.
            if (Whitespace.trim(finalValue).Equals("#all"))
            {
                return allowed;
            }
            int fp = 0;
            // Tokens are split on spaces, tabs and line breaks, so repeated tokens are harmless
            // and just set the same bit again.
            StringTokenizer tok = new StringTokenizer(finalValue, " \t\n\r", false);
            while (tok.hasMoreTokens())
            {
                String s = tok.nextToken();
                int bit;
                switch (s)
                {
                    case "extension":
                        bit = 2;
                        break;
                    case "restriction":
                        bit = 1;
                        break;
                    case "list":
                        bit = 8;
                        break;
                    case "union":
                        bit = 4;
                        break;
                    case "substitution":
                        bit = 16;
                        break;
                    default:
                        throw new SchemaException
                            ("Invalid " + Err.wrap(attrName, Err.ATTRIBUTE) + " value " + Err.wrap(s, Err.VALUE));
                }
                // A token whose bit lies outside allowed is rejected. For example "list" with
                // allowed 3 gives 8 & ~3 = 8, which is non-zero, so a SchemaException is thrown.
                if ((bit & ~allowed) != 0)
                {
                    throw new SchemaException
                        ("The " + Err.wrap(attrName, Err.ATTRIBUTE) + " value " + Err.wrap(s, Err.VALUE) + " is not allowed here");
                }
                // For example "extension restriction" accumulates 2 | 1 = 3.
                fp |= bit;
            }
            return fp;
        }

        /// <summary>
        /// Inner class handling the xs:alternative element
        /// </summary>
        public class AlternativeTypeHandler : SCMNodeHandler
        {
            /// <summary>
            /// Takes the declaration the alternative is added to from ElementHandler, which created
            /// it in its own processElementStart.
            /// </summary>
            private readonly ElementDecl elementDecl;
            private readonly SchemaModelLoader loader;

            public AlternativeTypeHandler(SchemaModelLoader loader, ElementDecl decl)
            {
                this.loader = loader;
                elementDecl = decl;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // The test expression, its base URI and its default element namespace all come
                // from attributes of the alternative element itself.
                String test = attributes.getValue("", "test");
                String baseURI = attributes.getValue(NamespaceConstant.XML, "base");
                String ns = attributes.getValue("", "defaultNamespace");
                String type = attributes.getValue("", "type");

                // The expression is compiled now against the namespace bindings currently in
                // scope. A syntax error surfaces as a SchemaException for this element.
                XPathEvaluator xpe = new XPathEvaluator(loader.config);
                IndependentContext ic = xpe.getStaticContext();
                ic.setNamespaceResolver(loader.namespaceResolver);
                ic.setDefaultElementNamespace(ns);
                ic.setBaseURI(baseURI);

                XPathExpression exp;
                try
                {
                    exp = xpe.createExpression(test);
                }
                catch (XPathException e)
                {
                    throw new SchemaException(e);
                }
                TypeAlternative alt = new TypeAlternative(loader.config, exp, test);
                alt.setBaseURI(baseURI);
                alt.setDefaultElementNamespace(ns);
                // A snapshot of the bindings is stored, because the live resolver changes as
                // parsing moves on to other elements.
                alt.setNamespaceContext(new SavedNamespaceContext(loader.namespaceResolver));
                alt.setParameters(new HashMap());

                // A # prefix names a built-in schema type, which is referenced by fingerprint in
                // the XSD namespace at once. Any other value is an id that is resolved later
                // through a fixup.
                if (type.StartsWith("#"))
                {
                    int fp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, type.Substring(1));
                    alt.setTypeReference(new TypeReference(fp, loader.config, null));
                }
                else
                {
                    loader.fixups.add(new Fixup(loader, alt, type, FIXUP_ALTERNATIVE_TYPE));
                }

                elementDecl.addTypeAlternative(alt);
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling xs:assert elements and their forebears xs:assertion
        /// </summary>
        internal class AssertionHandler : SCMNodeHandler
        {
            /// <summary>
            /// The container may be a complex type, a simple type or a PreprocessFacet. Its runtime
            /// type decides the evaluator, whether $value is declared and where the assertion is
            /// attached.
            /// </summary>
            private readonly Object container;
            private readonly SchemaModelLoader loader;

            public AssertionHandler(SchemaModelLoader loader, Object container)
            {
                this.loader = loader;
                this.container = container;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String test = attributes.getValue("", "test");
                String baseURI = attributes.getValue(NamespaceConstant.XML, "base");
                String ns = attributes.getValue("", "defaultNamespace");

                XPathEvaluator xpe;
                // Complex types use the CustomizedXPath evaluator, while other containers use a
                // plain XPathEvaluator.
                if (container is UserComplexType)
                {
                    xpe = new com.weldelia.ee.schema.sdoc.XSDAssert.CustomizedXPath(loader.config);
                }
                else
                {
                    xpe = new XPathEvaluator(loader.config);
                }
                IndependentContext ic = (IndependentContext)xpe.getStaticContext();
                ic.setNamespaceResolver(new SavedNamespaceContext(loader.namespaceResolver));
                ic.setBaseURI(baseURI);
                ic.setDefaultElementNamespace(ns);
                // The static context is given the license id of the schema being loaded.
                // SchemaHandler sets that id from dmk before any assertion is parsed.
                ic.getPackageData().setLocalLicenseId(loader.schema.getLocalLicenseId());
                ic.setSchemaAware(true);

                // Facet-like assertions need $value. This covers simple types, complex types with
                // simple content and preprocess facets.
                bool inSimpleTypeFacet = container is UserSimpleType ||
                        (container is UserComplexType && ((UserComplexType)container).isSimpleContent());
                XPathVariable valueVariable = null;
                // The test text is checked as a plain substring, so any complex-type assertion
                // whose text contains "$value" also gets the variable declared.
                if (inSimpleTypeFacet || container is PreprocessFacet || test.Contains("$value"))
                {
                    valueVariable = ic.declareVariable(NamespaceConstant.NULL, "value");
                }

                XPathExpression exp;
                try
                {
                    exp = xpe.createExpression(test);
                }
                catch (XPathException e)
                {
                    throw new SchemaException(e);
                }

                Assertion assertion = new Assertion(loader.config, exp, valueVariable, new HashMap(), test);
                assertion.setStaticContext(ic);
                // A complex type receives the assertion directly, while a simple type wraps it in
                // an AssertionFacet.
                if (container is UserComplexType)
                {
                    ((UserComplexType)container).addAssertion(assertion);
                }
                else if (container is UserSimpleType)
                {
                    UserSimpleType us = (UserSimpleType)container;
                    AssertionFacet af = new AssertionFacet(assertion);
                    us.addFacet(af);
                }
                else if (container is PreprocessFacet)
                {
                    PreprocessFacet pf = (PreprocessFacet)container;
                    // A preprocess facet takes two assertions in document order. The first becomes
                    // the action and the second the reverse action.
                    if (pf.getAction() == null)
                    {
                        pf.setAction(assertion);
                    }
                    else
                    {
                        pf.setReverseAction(assertion);
                    }
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:attributeGroup element
        /// </summary>
        internal class AttributeGroupHandler : SCMNodeHandler
        {
            internal readonly AttributeGroupDecl group;
            private readonly SchemaModelLoader loader;

            public AttributeGroupHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
                // The group is created in the constructor rather than in processElementStart, so
                // its child handlers always receive a non-null container.
                group = new AttributeGroupDecl(loader.config);
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                // Attribute uses and the attribute wildcard are added directly to this group.
                // Their targets are resolved later through fixups.
                switch (localName)
                {
                    case "attributeUse":
                        return new AttributeUseHandler(loader, group);
                    case "attributeWildcard":
                        return new AttributeWildcardHandler(loader, group);
                    default:
                        return null;
                }
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                StructuredQName qName = null;
                // Without a name attribute the group name stays null, but the group is still
                // registered by id and added to the schema.
                if (name != null)
                {
                    qName = new StructuredQName("", uri, name);
                }
                loader.components.put(id, group);
                group.setAttributeGroupName(qName);
                loader.schema.addAttributeGroup(group);
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:attribute element
        /// </summary>
        internal class AttributeHandler : SCMNodeHandler
        {
            /// <summary>
            /// Assigned in processElementStart and then passed to ValueConstraintHandler children.
            /// Those children start after it has been set.
            /// </summary>
            private AttributeDecl attributeDecl;
            private readonly SchemaModelLoader loader;

            internal AttributeHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                // Child fixed or default elements carry the typed value. They replace the value
                // constraint set below from the default attribute when their element ends.
                if (localName.Equals("fixed") || localName.Equals("default"))
                {
                    return new ValueConstraintHandler(loader, attributeDecl, localName);
                }
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                StructuredQName qName = null;
                if (name != null)
                {
                    qName = new StructuredQName("", uri, name);
                }
                // Absent global or inheritable attributes mean false, because toBoolean returns
                // false for null.
                bool global = toBoolean(attributes.getValue("", "global"));
                bool inheritable = toBoolean(attributes.getValue("", "inheritable"));
                String typeName = attributes.getValue("", "type");
                String valueConstraint = attributes.getValue("", "default");
                attributeDecl = new AttributeDecl(loader.config, global);
                loader.components.put(id, attributeDecl);
                // The fingerprint is allocated from uri and name even when name is null, in which
                // case qName is also null.
                attributeDecl.setAttributeName(qName, loader.config.getNamePool().allocateFingerprint(uri, name));
                attributeDecl.setInheritable(inheritable);
                // The default attribute only sets a lexical DEFAULT constraint with no typed
                // value. A child fixed or default element can supply the typed value.
                if (valueConstraint != null)
                {
                    ValueConstraint vc = new ValueConstraint(ValueConstraint.Variety.DEFAULT, valueConstraint);
                    attributeDecl.setValueConstraint(vc);
                }
                if (typeName != null)
                {
                    // The same # convention as for elements applies: a built-in type becomes an
                    // immediate fingerprint reference, and any other type is resolved by id in
                    // load.
                    if (typeName.StartsWith("#"))
                    {
                        int fp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, typeName.Substring(1));
                        attributeDecl.setTypeReference(new TypeReference(fp, loader.config, null));
                    }
                    else
                    {
                        loader.fixups.add(new Fixup(loader, attributeDecl, typeName, FIXUP_ATTRIBUTE_TYPE));
                    }
                }
                // Only global declarations are added to the schema's attribute declarations. Local
                // ones are reachable only through the attribute uses that refer to them.
                if (global)
                {
                    loader.schema.addAttributeDecl(attributeDecl);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:attributeUse element
        /// </summary>
        internal class AttributeUseHandler : SCMNodeHandler
        {
            private readonly SchemaComponent container;
            private AttributeUse attributeUse;
            private readonly SchemaModelLoader loader;

            public AttributeUseHandler(SchemaModelLoader loader, SchemaComponent container)
            {
                this.loader = loader;
                this.container = container;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                if (localName.Equals("fixed") || localName.Equals("default"))
                {
                    return new ValueConstraintHandler(loader, attributeUse, localName);
                }
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // The flags are read from attributes, and a missing attribute counts as false.
                bool required = toBoolean(attributes.getValue("", "required"));
                bool inheritable = toBoolean(attributes.getValue("", "inheritable"));
                String refName = attributes.getValue("", "ref");
                String valueConstraint = attributes.getValue("", "default");
                attributeUse = new AttributeUse(loader.config);
                attributeUse.setInheritable((inheritable ? 1 : 0));
                // A complex type takes the use as non-inherited, while any other container is
                // assumed to be an AttributeGroupDecl.
                if (container is UserComplexType)
                {
                    ((UserComplexType)container).addNonInheritedAttributeUse(attributeUse);
                }
                else
                {
                    ((AttributeGroupDecl)container).addAttributeUse(attributeUse);
                }
                // The use code is 5 when the use is required and 3 otherwise.
                attributeUse.setUse((short)(required ? 5 : 3));
                if (valueConstraint != null)
                {
                    ValueConstraint vc = new ValueConstraint(ValueConstraint.Variety.DEFAULT, valueConstraint);
                    attributeUse.setValueConstraint(vc);
                }
                // The ref attribute is always queued for resolution, and in apply the target must
                // be an AttributeDecl, since its component name is read from it.
                loader.fixups.add(new Fixup(loader, attributeUse, refName, FIXUP_ATTRIBUTE_USE_DECLARATION));
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:attributeWildcard element
        /// </summary>
        internal class AttributeWildcardHandler : SCMNodeHandler
        {
            private readonly SchemaComponent container;
            private readonly SchemaModelLoader loader;

            public AttributeWildcardHandler(SchemaModelLoader loader, SchemaComponent container)
            {
                this.loader = loader;
                this.container = container;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // The AttributeWildcard here is only a holder. The Wildcard it points to is a
                // separate component that is resolved by id through the fixup below.
                AttributeWildcard wild = new AttributeWildcard((EnterpriseConfiguration)loader.getConfiguration());
                if (container is AttributeGroupDecl)
                {
                    ((AttributeGroupDecl)container).setAnyAttribute(wild);
                }
                else if (container is UserComplexType)
                {
                    ((UserComplexType)container).setNonInheritedAnyAttribute(wild);
                }
                else
                {
                    // Only attribute groups and complex types can hold an attribute wildcard. Any
                    // other container is rejected with its class name.
                    throw new ArgumentException(container.GetType().FullName);
                }
                String refName = attributes.getValue("", "ref");
                loader.fixups.add(new Fixup(loader, wild, refName, FIXUP_ATTRIBUTE_WILDCARD_REF));
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:complexType format
        /// </summary>
        internal class ComplexTypeHandler : SCMNodeHandler
        {
            /// <summary>
            /// Set in processElementStart and handed to every child handler. Children therefore
            /// depend on the start having run before they are created.
            /// </summary>
            internal UserComplexType complexType;
            private readonly SchemaModelLoader loader;

            internal ComplexTypeHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                // All four particle-like element names get a ParticleHandler, which installs the
                // resulting particle as the type's content particle.
                switch (localName)
                {
                    case "openContent":
                        return new OpenContentHandler(loader, complexType);
                    case "attributeUse":
                        return new AttributeUseHandler(loader, complexType);
                    case "attributeWildcard":
                        return new AttributeWildcardHandler(loader, complexType);
                    case "modelGroup":
                    case "elementParticle":
                    case "elementWildcard":
                    case "modelGroupParticle":
                        return new ParticleHandler(loader, complexType);
                    case "finiteStateMachine":
                        return new FiniteStateMachineHandler(loader, complexType);
                    case "assertion":
                        return new AssertionHandler(loader, complexType);
                    default:
                        return null;
                }
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                int fp;
                // An anonymous type is named by its id in the ANONYMOUS namespace. For example id
                // "d1e5" gets the name "d1e5", so anonymous names stay unique whenever ids are
                // unique.
                if (name == null)
                {
                    fp = loader.config.getNamePool().allocateFingerprint(NamespaceConstant.ANONYMOUS, id);
                    name = id;
                    uri = NamespaceConstant.ANONYMOUS;
                }
                else
                {
                    fp = loader.config.getNamePool().allocateFingerprint(uri, name);
                }
                String baseTypeName = attributes.getValue("", "base");
                String wrapperType = attributes.getValue("", "variety");
                bool abstr = toBoolean(attributes.getValue("", "abstract"));
                String derivationName = attributes.getValue("", "derivationMethod");
                String stc = attributes.getValue("", "simpleType");
                complexType = new UserComplexType(loader.config, null);
                // The combined attribute group starts out empty. Attribute uses and the wildcard
                // are added by child handlers as their elements are parsed.
                complexType.setEmptyCombinedAttributeGroup();
                loader.components.put(id, complexType);
                complexType.setTypeName(new StructuredQName("", uri, name), fp);
                if (baseTypeName != null)
                {
                    // A # prefix gives an immediate built-in base type. Otherwise the base is
                    // resolved by id in load, which allows the base to appear later in the stream.
                    if (baseTypeName.StartsWith("#"))
                    {
                        int baseFp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, baseTypeName.Substring(1));
                        complexType.setBaseTypeReference(new TypeReference(baseFp, loader.config, null));
                    }
                    else
                    {
                        loader.fixups.add(new Fixup(loader, complexType, baseTypeName, FIXUP_COMPLEX_TYPE_BASE_TYPE));
                    }
                }
                int w;
                // Maps the variety text to mixed 3, empty 0, element-only 2 and simple 1. A
                // missing or unknown variety falls back to 2, the same as element-only.
                switch (wrapperType)
                {
                    case "mixed":
                        w = 3;
                        break;
                    case "empty":
                        w = 0;
                        break;
                    case "element-only":
                        w = 2;
                        break;
                    case "simple":
                        w = 1;
                        break;
                    default:
                        w = 2;
                        break;
                }
                complexType.setVariety(w);
                complexType.setAbstract(abstr);
                complexType.setDerivationMethodName(derivationName);
                if (stc != null)
                {
                    if (stc.StartsWith("#"))
                    {
                        int stfp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, stc.Substring(1));
                        complexType.setSimpleContentTypeReference(new TypeReference(stfp, loader.config, null));
                    }
                    else
                    {
                        loader.fixups.add(new Fixup(loader, complexType, stc, FIXUP_COMPLEX_TYPE_SIMPLE_TYPE));
                    }
                }
                // The attribute is read again because name was overwritten with the id above. This
                // check is what keeps anonymous types out of the named type table.
                if (attributes.getValue("", "name") == null)
                {
                    loader.schema.addAnonymousType(complexType);
                }
                else
                {
                    loader.schema.addType(complexType);
                }
                String block = attributes.getValue("", "block");
                // The allowed mask 3 admits only restriction (1) and extension (2) for complex
                // types. Any other token raises a SchemaException.
                int b = loader.parseFinalOrBlock("block", block, 3);
                complexType.setBlock(b);
                String final1 = attributes.getValue("", "final");
                int f = loader.parseFinalOrBlock("final", final1, 3);
                complexType.setFinalProhibitions(f);
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:element format
        /// </summary>
        internal class ElementHandler : SCMNodeHandler
        {
            /// <summary>
            /// Created in processElementStart. Identity-constraint references, substitution-group
            /// affiliations, type alternatives and value constraints are all attached to it by
            /// child handlers.
            /// </summary>
            private ElementDecl elementDecl;
            private readonly SchemaModelLoader loader;

            internal ElementHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                // Each child handler receives the declaration built below, so these children
                // attach their results directly to it.
                switch (localName)
                {
                    case "identityConstraint":
                        return new IdentityConstraintReferenceHandler(loader, elementDecl);
                    case "substitutionGroupAffiliation":
                        return new SubstitutionGroupAffiliationHandler(loader, elementDecl);
                    case "alternativeType":
                        return new AlternativeTypeHandler(loader, elementDecl);
                    case "fixed":
                    case "default":
                        return new ValueConstraintHandler(loader, elementDecl, localName);
                    default:
                        return null;
                }
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                bool global = toBoolean(attributes.getValue("", "global"));
                bool nillable = toBoolean(attributes.getValue("", "nillable"));
                bool abstr = toBoolean(attributes.getValue("", "abstract"));
                String typeName = attributes.getValue("", "type");
                String final1 = attributes.getValue("", "final");
                String defaultValue = attributes.getValue("", "default");
                // The allowed mask 19 is 16 + 2 + 1, so elements accept substitution, extension
                // and restriction in both final and block. List or union raises a SchemaException.
                int fin = loader.parseFinalOrBlock("final", final1, 19);
                String block = attributes.getValue("", "block");
                int b = loader.parseFinalOrBlock("block", block, 19);
                elementDecl = new ElementDecl(loader.config, global, null);
                elementDecl.setGeneratedId(id);
                // The declaration is registered by id before its type is known, so particles,
                // substitution-group heads and edge terms can all resolve to it later.
                loader.components.put(id, elementDecl);
                elementDecl.setElementName(new StructuredQName("", uri, name));
                elementDecl.setAbstract(abstr);
                elementDecl.setNillable(nillable);
                elementDecl.setBlock(b);
                elementDecl.setFinalProhibitions(fin);
                if (defaultValue != null)
                {
                    ValueConstraint vc = new ValueConstraint(ValueConstraint.Variety.DEFAULT, defaultValue);
                    elementDecl.setValueConstraint(vc);
                }
                if (typeName != null)
                {
                    // A built-in type gets an unresolved fingerprint reference now. A user type is
                    // patched in load through FIXUP_ELEMENT_TYPE.
                    if (typeName.StartsWith("#"))
                    {
                        int fp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, typeName.Substring(1));
                        elementDecl.setTypeReference(new TypeReference(fp, loader.config, null));
                    }
                    else
                    {
                        loader.fixups.add(new Fixup(loader, elementDecl, typeName, FIXUP_ELEMENT_TYPE));
                    }
                }
                // Only global declarations go into the schema's element table. Local declarations
                // are reached through the particles that refer to them.
                if (global)
                {
                    loader.schema.addElementDecl(elementDecl);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:facet element
        /// </summary>
        internal class FacetHandler : SCMNodeHandler
        {
            private readonly UserSimpleType simpleType;
            private readonly SchemaModelLoader loader;

            public FacetHandler(SchemaModelLoader loader, UserSimpleType simpleType)
            {
                this.loader = loader;
                this.simpleType = simpleType;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                if (localName.Equals("assertion"))
                {
                    return new AssertionHandler(loader, simpleType);
                }
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // Assert elements only wrap an assertion child, which handleChildElement routes to
                // an AssertionHandler, so no facet is built for them here.
                if (localName != "assert")
                {
                    String value = attributes.getValue("", "value");
                    bool namespaceSensitive = toBoolean(attributes.getValue("", "namespaceSensitive"));
                    SavedNamespaceContext ns = null;
                    // A namespace snapshot is stored only when the facet value contains prefixed
                    // names that must be resolved later.
                    if (namespaceSensitive)
                    {
                        ns = new SavedNamespaceContext(loader.namespaceResolver);
                    }
                    Facet facet = Facet.makeFacet(localName, value, loader.config, ns, loader.compiler);
                    String fixed1 = attributes.getValue("", "fixed");
                    if (fixed1 != null)
                    {
                        facet.setFixed(toBoolean(fixed1));
                    }
                    // Pattern facets are kept unmerged, given any flags, and compiled immediately
                    // with a null argument, so a bad regular expression fails while loading.
                    if (facet is PatternFacet)
                    {
                        ((PatternFacet)facet).setDoNotMerge(true);
                        String flags = attributes.getValue("", "flags");
                        if (flags != null)
                        {
                            ((PatternFacet)facet).setFlags(flags);
                        }
                        ((PatternFacet)facet).compile(null);
                    }
                    simpleType.addFacet(facet);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling a xs:edge element within a node or state
        /// </summary>
        internal class FiniteStateMachineEdgeHandler : SCMNodeHandler
        {
            private readonly FiniteStateMachineHandler fsm;
            private readonly com.weldelia.ee.schema.fsa.DeterminizedState state;
            private readonly SchemaModelLoader loader;

            public FiniteStateMachineEdgeHandler(SchemaModelLoader loader, FiniteStateMachineHandler fsm, com.weldelia.ee.schema.fsa.DeterminizedState state)
            {
                this.loader = loader;
                this.fsm = fsm;
                this.state = state;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // The term id and the target state number are copied into a PendingEdge. The edge
                // is built only in load, after every state and term exists.
                String name = attributes.getValue("", "term");
                // The to attribute must be present and numeric, because int.Parse throws on a
                // missing or malformed value.
                int toState = int.Parse(attributes.getValue("", "to"));
                PendingEdge pe = new PendingEdge();
                pe.machine = fsm.getFiniteStateMachine();
                pe.fromState = state.getStateNumber();
                pe.toState = toState;
                pe.termId = name;
                loader.pendingEdges.add(pe);
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling a xs:finiteStateMachine element
        /// </summary>
        internal class FiniteStateMachineHandler : SCMNodeHandler
        {
            private readonly com.weldelia.ee.schema.fsa.FiniteStateMachine fsm;
            private readonly SchemaModelLoader loader;

            public FiniteStateMachineHandler(SchemaModelLoader loader, UserComplexType type)
            {
                this.loader = loader;
                // Creating the handler attaches a new machine to the complex type straight away,
                // so state elements can add to it as they arrive.
                fsm = new com.weldelia.ee.schema.fsa.FiniteStateMachine(type, true);
                type.setFiniteStateMachine(fsm);
            }

            public virtual com.weldelia.ee.schema.fsa.FiniteStateMachine getFiniteStateMachine()
            {
                return fsm;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                if (localName.Equals("state"))
                {
                    return new FiniteStateMachineStateHandler(loader, this);
                }
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling a xs:state element within a node or state
        /// </summary>
        internal class FiniteStateMachineStateHandler : SCMNodeHandler
        {
            private readonly FiniteStateMachineHandler fsmHandler;
            /// <summary>
            /// Assigned in processElementStart and passed to the edge handlers of child elements,
            /// which read its state number.
            /// </summary>
            private com.weldelia.ee.schema.fsa.DeterminizedState state;
            private readonly SchemaModelLoader loader;

            public FiniteStateMachineStateHandler(SchemaModelLoader loader, FiniteStateMachineHandler fsmHandler)
            {
                this.loader = loader;
                this.fsmHandler = fsmHandler;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                if (localName.Equals("edge"))
                {
                    return new FiniteStateMachineEdgeHandler(loader, fsmHandler, state);
                }
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String stateNr = attributes.getValue("", "nr");
                com.weldelia.ee.schema.fsa.FiniteStateMachine fsm = fsmHandler.getFiniteStateMachine();
                // State "0" reuses the machine's existing initial state, while every other number
                // creates a new state in the same machine.
                if (stateNr.Equals("0"))
                {
                    state = (com.weldelia.ee.schema.fsa.DeterminizedState)fsm.getInitialState();
                }
                else
                {
                    state = new com.weldelia.ee.schema.fsa.DeterminizedState(fsm);
                }
                String final1 = attributes.getValue("", "final");
                state.setFinalState(toBoolean(final1));
                String minString = attributes.getValue("", "minOccurs");
                String maxString = attributes.getValue("", "maxOccurs");
                // Limits are set only when both bounds are present. "unbounded" is stored as -1,
                // so for example minOccurs 2 and maxOccurs unbounded give limits 2 and -1.
                if (minString != null && maxString != null)
                {
                    state.setLimits(int.Parse(minString), maxString.Equals("unbounded") ? -1 : int.Parse(maxString));
                }
                // The afterMax target is queued under the sentinel id "##afterMax", which load
                // turns into the state's max transition instead of an ordinary edge.
                String afterMax = attributes.getValue("", "afterMax");
                if (afterMax != null)
                {
                    PendingEdge pe = new PendingEdge();
                    pe.machine = fsm;
                    pe.termId = "##afterMax";
                    pe.fromState = int.Parse(stateNr);
                    pe.toState = int.Parse(afterMax);
                    loader.pendingEdges.add(pe);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class representing patches to references in the Abstract Schema, to be made
        /// by load() once all the components in a schema are known
        /// </summary>
        internal class Fixup
        {
            /// <summary>
            /// The source is the component that holds the reference. Its expected class depends on
            /// property, and apply casts it to that class.
            /// </summary>
            private readonly Object source;
            private readonly String targetId;
            private readonly int property;
            private readonly SchemaModelLoader loader;

            public Fixup(SchemaModelLoader loader, Object source, String targetId, int property)
            {
                this.loader = loader;
                this.source = source;
                this.targetId = targetId;
                this.property = property;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void apply()
            {
                // Each case resolves targetId and sets one property on the source. A code that
                // matches no case does nothing.
                switch (property)
                {
                    case FIXUP_ELEMENT_TYPE:
                        ((ElementDecl)source).setTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    // Only the head's component name is recorded here. The substitution-group
                    // membership itself is completed by fixupSubstitutionGroup later in load.
                    case FIXUP_ELEMENT_SUBSTITUTION_GROUP:
                        ElementDecl head = (ElementDecl)loader.components.get(targetId);
                        ((ElementDecl)source).addSubstitutionGroupHead(head.getComponentName());
                        break;
                    case FIXUP_ATTRIBUTE_TYPE:
                        ((AttributeDecl)source).setTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    case FIXUP_ALTERNATIVE_TYPE:
                        ((TypeAlternative)source).setTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    case FIXUP_COMPLEX_TYPE_BASE_TYPE:
                        ((UserComplexType)source).setBaseTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    case FIXUP_COMPLEX_TYPE_SIMPLE_TYPE:
                        ((UserComplexType)source).setSimpleContentTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    // Suffix and interleave differ only in the mode string and in the flag passed
                    // to the machine: false for suffix and true for interleave.
                    case FIXUP_COMPLEX_TYPE_OPEN_CONTENT_SUFFIX:
                        Wildcard childWild = (Wildcard)loader.components.get(targetId);
                        ((UserComplexType)source).setOpenContentWildcard(childWild, "suffix", true);
                        com.weldelia.ee.schema.fsa.FiniteStateMachine suffixFsm = ((UserComplexType)source).getFiniteStateMachine();
                        if (suffixFsm != null)
                        {
                            suffixFsm.setOpenContentWildcard(childWild, false);
                        }
                        break;
                    // The type's machine is updated only if a finiteStateMachine element has
                    // already attached one, which is the case here because all parsing is finished
                    // before apply runs.
                    case FIXUP_COMPLEX_TYPE_OPEN_CONTENT_INTERLEAVE:
                        Wildcard interleaveWild = (Wildcard)loader.components.get(targetId);
                        ((UserComplexType)source).setOpenContentWildcard(interleaveWild, "interleave", true);
                        com.weldelia.ee.schema.fsa.FiniteStateMachine interleaveFsm = ((UserComplexType)source).getFiniteStateMachine();
                        if (interleaveFsm != null)
                        {
                            interleaveFsm.setOpenContentWildcard(interleaveWild, true);
                        }
                        break;
                    case FIXUP_SIMPLE_TYPE_ITEM_TYPE:
                        ((UserListType)source).setItemTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    case FIXUP_SIMPLE_TYPE_MEMBER_TYPE:
                        ((UserUnionType)source).addMemberTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    case FIXUP_SIMPLE_TYPE_BASE_TYPE:
                        ((UserSimpleType)source).setBaseTypeReference(
                                loader.makeTypeReference(targetId));
                        break;
                    // The target must be an AttributeDecl, because its component name is read
                    // through that cast.
                    case FIXUP_ATTRIBUTE_USE_DECLARATION:
                        SchemaComponent attDecl = (SchemaComponent)loader.components.get(targetId);
                        ((AttributeUse)source).setTarget(attDecl);
                        ((AttributeUse)source).setTargetComponentName(((AttributeDecl)attDecl).getComponentName());
                        break;
                    case FIXUP_ATTRIBUTE_WILDCARD_REF:
                        SchemaComponent attWild = (SchemaComponent)loader.components.get(targetId);
                        ((AttributeWildcard)source).setWildcard((Wildcard)attWild);
                        break;
                    case FIXUP_ELEMENT_PARTICLE_REF:
                        SchemaComponent elemDecl = (SchemaComponent)loader.components.get(targetId);
                        ((ElementParticle)source).setTarget(elemDecl);
                        ((ElementParticle)source).setTargetComponentName(((ElementDecl)elemDecl).getComponentName());
                        break;
                    case FIXUP_ELEMENT_WILDCARD_REF:
                        SchemaComponent elemWild = (SchemaComponent)loader.components.get(targetId);
                        ((ElementWildcard)source).setWildcard((Wildcard)elemWild);
                        break;
                    case FIXUP_MODEL_GROUP_PARTICLE_REF:
                        SchemaComponent groupDef = (SchemaComponent)loader.components.get(targetId);
                        ((ModelGroupParticle)source).setTarget(groupDef);
                        ((ModelGroupParticle)source).setTargetComponentName(((ModelGroupDefinition)groupDef).getModelGroupName());
                        break;
                    case FIXUP_KEYREF_KEY:
                        IdentityConstraint key = (IdentityConstraint)loader.components.get(targetId);
                        ((KeyRef)source).setTargetKey(key);
                        ((KeyRef)source).setTargetComponentName(key.getConstraintName());
                        break;
                    case FIXUP_IDENTITY_CONSTRAINT_REF:
                        IdentityConstraint constraint = (IdentityConstraint)loader.components.get(targetId);
                        ((IdentityConstraintReference)source).setTarget(constraint);
                        break;
                }
            }
        }

        /// <summary>
        /// Inner class handling the xs:key, xs:keyref and xs:unique elements
        /// </summary>
        public class IdentityConstraintHandler : SCMNodeHandler
        {
            private IdentityConstraint identityConstraint;
            private readonly SchemaModelLoader loader;

            public IdentityConstraintHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            /// <summary>
            /// Selector and field share one handler, which receives the constraint created in
            /// processElementStart.
            /// </summary>
            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                switch (localName)
                {
                    case "selector":
                    case "field":
                        return new SelectorHandler(loader, identityConstraint);
                    default:
                        return null;
                }
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String targetNamespace = attributes.getValue("", "targetNamespace");
                String refersTo = attributes.getValue("", "key");
                StructuredQName qName = new StructuredQName("", targetNamespace, name);
                IdentityConstraint constraint;
                // Each kind is registered by id. Only keyref also queues a reference to the key it
                // refers to, which is read from the key attribute.
                switch (localName)
                {
                    case "unique":
                        constraint = new Unique();
                        loader.components.put(id, (Unique)constraint);
                        break;
                    case "key":
                        constraint = new Key();
                        loader.components.put(id, (Key)constraint);
                        break;
                    // The referenced key is resolved in load, so a keyref may appear before the
                    // key it refers to.
                    case "keyref":
                        constraint = new KeyRef();
                        loader.components.put(id, (KeyRef)constraint);
                        loader.fixups.add(new Fixup(loader, (KeyRef)constraint, refersTo, FIXUP_KEYREF_KEY));
                        break;
                    default:
                        String msg = "unknown IdentityConstraint " + localName;
                        throw new java.lang.AssertionError(msg);
                }
                constraint.setConfiguration(loader.config);
                constraint.setConstraintName(qName);
                identityConstraint = constraint;
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling a reference from an element declaration to an identity constraint
        /// </summary>
        internal class IdentityConstraintReferenceHandler : SCMNodeHandler
        {
            private readonly ElementDecl container;
            private IdentityConstraintReference constraintRef;
            private readonly SchemaModelLoader loader;

            public IdentityConstraintReferenceHandler(SchemaModelLoader loader, ElementDecl container)
            {
                this.loader = loader;
                this.container = container;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // The reference is added to the element at once with no target. The target
                // identity constraint is filled in by id during load.
                String refName = attributes.getValue("", "ref");
                constraintRef = new IdentityConstraintReference();
                container.addIdentityConstraint(constraintRef);
                loader.fixups.add(new Fixup(loader, constraintRef, refName, FIXUP_IDENTITY_CONSTRAINT_REF));
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling an item within a value constraint
        /// </summary>
        internal class ItemHandler : SCMNodeHandler
        {
            private readonly ValueConstraintHandler container;
            private readonly SchemaModelLoader loader;

            public ItemHandler(SchemaModelLoader loader, ValueConstraintHandler container)
            {
                this.loader = loader;
                this.container = container;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // The type attribute carries one leading character before the local name of a
                // built-in atomic type in the schema namespace, for example "#integer".
                String type = attributes.getValue("", "type");
                BuiltInAtomicType biat = (BuiltInAtomicType)loader.config.getSchemaType(
                        new StructuredQName("", NamespaceConstant.SCHEMA, type.Substring(1)));
                String s = attributes.getValue("", "value");
                String ns = attributes.getValue("", "namespace");
                try
                {
                    AtomicValue val;
                    // Without a namespace attribute the value is converted by the type's lexical
                    // rules. A bad value raises an XPathException, which is rewrapped as a
                    // SchemaException.
                    if (ns == null)
                    {
                        val = biat.getTypedValue(s,
                                null, loader.config.getConversionRules()).head();
                    }
                    else
                    {
                        // With a namespace the value is a lexical QName whose prefix and local
                        // part are split. Only the QName and NOTATION types are accepted here.
                        String[] parts = NameChecker.getQNameParts(s);
                        if (biat.Equals(BuiltInAtomicType.QNAME))
                        {
                            val = new QNameValue(parts[0], ns, parts[1]);
                        }
                        else if (biat.Equals(BuiltInAtomicType.NOTATION))
                        {
                            val = new NotationValue(parts[0], ns, parts[1]);
                        }
                        else
                        {
                            String msg = "Unknown namespace-sensitive type " + type;
                            throw new java.lang.AssertionError(msg);
                        }
                    }
                    container.appendAtomicValue(val);
                }
                catch (QNameException e)
                {
                    throw new SchemaException(e);
                }
                catch (XPathException e)
                {
                    throw new SchemaException(e);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:modelGroupDefinition element
        /// </summary>
        internal class ModelGroupDefinitionHandler : ModelGroupHandler
        {
            private readonly SchemaModelLoader loader;

            internal ModelGroupDefinitionHandler(SchemaModelLoader loader)
                : base(loader)
            {
                this.loader = loader;
            }

            /// <summary>
            /// Replaces the base start. The definition is registered by id and added to the schema
            /// instead of to anonComponents, and it does not read sequence, choice or all.
            /// </summary>
            public override void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                StructuredQName qName = new StructuredQName("", uri, name);
                ModelGroupDefinition mgd = new ModelGroupDefinition(loader.config, null);
                mgd.setModelGroupName(qName);
                loader.components.put(id, mgd);
                loader.schema.addGroup(mgd);
                // Setting the inherited group field makes particle children of this element attach
                // to the definition itself.
                group = mgd;
            }

            public override void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:modelGroup or xs:group element
        /// </summary>
        internal class ModelGroupHandler : SCMNodeHandler
        {
            /// <summary>
            /// Non-null only when the group is nested inside a modelGroupParticle, which then
            /// receives the group as its target.
            /// </summary>
            private readonly ModelGroupParticle referrer;
            protected internal ModelGroup group;
            private readonly SchemaModelLoader loader;

            public ModelGroupHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
                referrer = null;
            }

            public ModelGroupHandler(SchemaModelLoader loader, ModelGroupParticle referrer)
            {
                this.loader = loader;
                this.referrer = referrer;
            }

            /// <summary>
            /// Particles are added to the group built in processElementStart.
            /// </summary>
            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                switch (localName)
                {
                    case "elementParticle":
                    case "elementWildcard":
                    case "modelGroupParticle":
                        return new ParticleHandler(loader, group);
                    default:
                        return null;
                }
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                switch (localName)
                {
                    case "sequence":
                        group = new SequenceModelGroup();
                        break;
                    case "choice":
                        group = new ChoiceModelGroup();
                        break;
                    case "all":
                        group = new AllModelGroup();
                        break;
                    default:
                        String msg = "Unknown kind of model group " + localName;
                        throw new SchemaException(msg);
                }
                // A nested group has no id of its own, so it is linked to its enclosing particle
                // here rather than through a fixup.
                if (referrer != null)
                {
                    referrer.setTarget(group);
                }
                // Anonymous groups are collected for elaboration in load, because they cannot be
                // reached through components.
                loader.anonComponents.add(group);
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:notation element
        /// </summary>
        internal class NotationHandler : SCMNodeHandler
        {
            private readonly SchemaModelLoader loader;

            internal NotationHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                Notation notn = new Notation(loader.config, null);
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                StructuredQName qName;
                // An unnamed notation is named by its id in the ANONYMOUS namespace with the
                // prefix "anon".
                if (name == null)
                {
                    qName = new StructuredQName("anon", NamespaceConstant.ANONYMOUS, id);
                }
                else
                {
                    qName = new StructuredQName("", uri, name);
                }
                notn.setNotationName(qName);
                String system = attributes.getValue("", "systemId");
                notn.setNotationSystemId(system);
                String pub = attributes.getValue("", "publicId");
                notn.setNotationPublicId(pub);
                loader.components.put(id, notn);
                loader.schema.addNotation(notn);
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:openContent element
        /// </summary>
        internal class OpenContentHandler : SCMNodeHandler
        {
            private readonly UserComplexType container;
            private readonly SchemaModelLoader loader;

            public OpenContentHandler(SchemaModelLoader loader, UserComplexType container)
            {
                this.loader = loader;
                this.container = container;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String mode = attributes.getValue("", "mode");
                String refName = attributes.getValue("", "wildcard");
                // Only "suffix" selects suffix mode; any other mode, including a missing one, is
                // queued as interleave.
                if (mode.Equals("suffix"))
                {
                    loader.fixups.add(new Fixup(loader, container, refName, FIXUP_COMPLEX_TYPE_OPEN_CONTENT_SUFFIX));
                }
                else
                {
                    loader.fixups.add(new Fixup(loader, container, refName, FIXUP_COMPLEX_TYPE_OPEN_CONTENT_INTERLEAVE));
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:element, xs:any, and xs:group within a model group
        /// </summary>
        internal class ParticleHandler : SCMNodeHandler
        {
            private readonly SchemaComponent container;
            private Particle particle;
            private readonly SchemaModelLoader loader;

            public ParticleHandler(SchemaModelLoader loader, SchemaComponent container)
            {
                this.loader = loader;
                this.container = container;
            }

            /// <summary>
            /// Only a modelGroupParticle can contain an inline group, so particle is cast to that
            /// type.
            /// </summary>
            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                switch (localName)
                {
                    case "sequence":
                    case "choice":
                    case "all":
                        return new ModelGroupHandler(loader, (ModelGroupParticle)particle);
                    default:
                        return null;
                }
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                switch (localName)
                {
                    case "elementParticle":
                        particle = new ElementParticle(loader.config, null);
                        break;
                    case "elementWildcard":
                        particle = new ElementWildcard(loader.config);
                        break;
                    case "modelGroupParticle":
                        particle = new ModelGroupParticle(loader.config, null);
                        break;
                    default:
                        String msg = "Unknown kind of particle " + localName;
                        throw new SchemaException(msg);
                }
                // Missing occurrence bounds default to minOccurs 1 and maxOccurs -1. Values are
                // trimmed before parsing.
                String minString = attributes.getValue("", "minOccurs");
                int min = 1;
                if (minString != null)
                {
                    min = int.Parse(minString.Trim());
                }
                particle.setMinOccurs(min);
                // "unbounded" and a missing maxOccurs both give -1, while for example " 5 " gives
                // 5.
                String maxString = attributes.getValue("", "maxOccurs");
                int max = -1;
                if (maxString != null)
                {
                    maxString = maxString.Trim();
                    if (maxString.Equals("unbounded"))
                    {
                        max = -1;
                    }
                    else
                    {
                        max = int.Parse(maxString);
                    }
                }
                particle.setMaxOccurs(max);
                // Element particles and element wildcards always queue a reference. A model-group
                // particle does so only when it has ref, because otherwise its group is given
                // inline.
                if (particle is ElementParticle)
                {
                    String refName = attributes.getValue("", "ref");
                    loader.fixups.add(
                        new Fixup(loader, particle, refName, FIXUP_ELEMENT_PARTICLE_REF));
                }
                else if (particle is ModelGroupParticle)
                {
                    String refName = attributes.getValue("", "ref");
                    if (refName != null)
                    {
                        loader.fixups.add(new Fixup(loader, particle, refName, FIXUP_MODEL_GROUP_PARTICLE_REF));
                    }
                }
                else if (particle is ElementWildcard)
                {
                    String refName = attributes.getValue("", "ref");
                    loader.fixups.add(
                        new Fixup(loader, particle, refName, FIXUP_ELEMENT_WILDCARD_REF));
                }
                else
                {
                    String msg = "Unknown particle " + particle.GetType().FullName;
                    throw new InvalidOperationException(msg);
                }
                // A model group accumulates particles in document order, while a complex type
                // takes this particle as its single content particle.
                if (container is ModelGroup)
                {
                    ((ModelGroup)container).addParticle(particle);
                }
                else if (container is UserComplexType)
                {
                    ((UserComplexType)container).setParticle(particle);
                }
                else
                {
                    throw new ArgumentException(container.GetType().FullName);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class representing a transition awaiting resolution of its target id
        /// </summary>
        internal class PendingEdge
        {
            /// <summary>
            /// The machine is stored together with the state numbers because numbers are only
            /// meaningful within one machine.
            /// </summary>
            public com.weldelia.ee.schema.fsa.FiniteStateMachine machine;
            public int fromState;
            public int toState;
            /// <summary>
            /// Either the id of a registered term or the sentinel "##afterMax".
            /// </summary>
            public String termId;

            internal PendingEdge()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:preprocess element
        /// </summary>
        internal class PreprocessHandler : SCMNodeHandler
        {
            private readonly UserSimpleType simpleType;
            private readonly PreprocessFacet facet;
            private readonly SchemaModelLoader loader;

            public PreprocessHandler(SchemaModelLoader loader, UserSimpleType simpleType)
            {
                this.loader = loader;
                this.simpleType = simpleType;
                // The facet is added to the type when the handler is created, before its
                // attributes are read and before its assertion children have run.
                facet = new PreprocessFacet();
                simpleType.addFacet(facet);
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                if (localName.Equals("assertion"))
                {
                    return new AssertionHandler(loader, facet);
                }
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String fixed1 = attributes.getValue("", "fixed");
                if (fixed1 != null)
                {
                    facet.setFixed(toBoolean(fixed1));
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:schema element
        /// </summary>
        internal class SchemaHandler : SCMNodeHandler
        {
            private readonly SchemaModelLoader loader;

            internal SchemaHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // Versions are compared as ordinal strings. For example "1.1" against a configured
                // "1.0" compares greater, so the load is refused.
                String v = attributes.getValue("", "xsdVersion");
                if (v != null && String.CompareOrdinal(v, (String)loader.config.getConfigurationProperty(Feature.XSD_VERSION)) > 0)
                {
                    String errMsg = "Imported schema component model requires XSD version " + v;
                    throw new SchemaException(errMsg);
                }
                // The attribute is always read, so its absence leaves dmk null. When present, it
                // also makes load require a correct checksum.
                loader.dmk = attributes.getValue("", "dmk");
                if (loader.dmk != null)
                {
                    loader.schema.setLocalLicenseId(((
                        ProfessionalConfiguration)
                            loader.config).registerLocalLicense(loader.dmk));
                }
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                // Each top-level component kind gets a fresh handler. Unknown child names return
                // null, and startElement then reports them as errors.
                switch (localName)
                {
                    case "element":
                        return new ElementHandler(loader);
                    case "attribute":
                        return new AttributeHandler(loader);
                    case "complexType":
                        return new ComplexTypeHandler(loader);
                    case "simpleType":
                        return new SimpleTypeHandler(loader);
                    case "attributeGroup":
                        return new AttributeGroupHandler(loader);
                    case "modelGroupDefinition":
                        return new ModelGroupDefinitionHandler(loader);
                    case "notation":
                        return new NotationHandler(loader);
                    case "wildcard":
                        return new WildcardHandler(loader);
                    case "unique":
                    case "key":
                    case "keyref":
                        return new IdentityConstraintHandler(loader);
                    default:
                        return null;
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:selector and xs:field elements
        /// </summary>
        public class SelectorHandler : SCMNodeHandler
        {
            private readonly IdentityConstraint identityConstraint;
            private readonly SchemaModelLoader loader;

            public SelectorHandler(SchemaModelLoader loader, IdentityConstraint identityConstraint)
            {
                this.loader = loader;
                this.identityConstraint = identityConstraint;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String xpath = attributes.getValue("", "xpath");
                // Field and selector elements differ only in where the parsed pattern is stored
                // and in the flag passed to the selection parser.
                int isField = (localName.Equals("field") ? 1 : 0);
                String defaultNamespace = attributes.getValue("", "defaultNamespace");
                IndependentContext ic = new IndependentContext(loader.config);
                ic.setNamespaceResolver(new SavedNamespaceContext(loader.namespaceResolver));
                ic.setDefaultElementNamespace(defaultNamespace);
                net.sf.saxon.pattern.Pattern selection;
                try
                {
                    // The path is parsed with a fresh static context that uses the current
                    // namespace bindings and default element namespace. Syntax errors become
                    // SchemaExceptions.
                    selection = new com.weldelia.ee.schema.sdoc.SelectionParser().parseSelector(xpath, ic, isField != 0);
                }
                catch (XPathException e)
                {
                    throw new SchemaException(e);
                }
                // Fields accumulate on the constraint, while a later selector replaces an earlier
                // one.
                if (isField != 0)
                {
                    IdentityField field = new IdentityField(xpath);
                    field.setSelection(selection);
                    field.setNamespaceContext(new SavedNamespaceContext(loader.namespaceResolver));
                    field.setXPathDefaultNamespace(defaultNamespace);
                    (identityConstraint).addField(field);
                }
                else
                {
                    IdentitySelector is1 = new IdentitySelector(xpath);
                    is1.setSelection(selection);
                    is1.setNamespaceContext(new SavedNamespaceContext(loader.namespaceResolver));
                    is1.setXPathDefaultNamespace(defaultNamespace);
                    (identityConstraint).setSelector(is1);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:simpleType element
        /// </summary>
        internal class SimpleTypeHandler : SCMNodeHandler
        {
            private UserSimpleType simpleType;
            private readonly SchemaModelLoader loader;

            internal SimpleTypeHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                // Facet names valid for the configured XSD version, as well as assert, go to a
                // FacetHandler, and preprocess goes to a PreprocessHandler.
                if (Facet.isFacetName(localName, loader.getConfiguration().getXsdVersion()) || localName.Equals("assert"))
                {
                    return new FacetHandler(loader, simpleType);
                }
                if (localName.Equals("preprocess"))
                {
                    return new PreprocessHandler(loader, simpleType);
                }
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String id = attributes.getValue("", "id");
                String name = attributes.getValue("", "name");
                String uri = attributes.getValue("", "targetNamespace");
                int fp;
                // Anonymous simple types are named by their id in the ANONYMOUS namespace, in the
                // same way as anonymous complex types.
                if (name == null)
                {
                    fp = loader.config.getNamePool().allocateFingerprint(NamespaceConstant.ANONYMOUS, id);
                    name = id;
                    uri = NamespaceConstant.ANONYMOUS;
                }
                else
                {
                    fp = loader.config.getNamePool().allocateFingerprint(uri, name);
                }
                String baseTypeName = attributes.getValue("", "base");
                String wrapperType = attributes.getValue("", "variety");
                String itemTypeName = attributes.getValue("", "itemType");
                String memberTypes = attributes.getValue("", "memberTypes");
                // The variety must be atomic, list or union. A missing or other value raises a
                // SchemaException before anything is registered.
                if ("atomic".Equals(wrapperType))
                {
                    simpleType = new UserAtomicType(loader.config);
                }
                else if ("list".Equals(wrapperType))
                {
                    simpleType = new UserListType(loader.config);
                }
                else if ("union".Equals(wrapperType))
                {
                    simpleType = new UserUnionType(loader.config);
                }
                else
                {
                    String msg = "Unknown simple type variety: " + wrapperType;
                    throw new SchemaException(msg);
                }
                loader.components.put(id, simpleType);
                simpleType.setTypeName(new StructuredQName("", uri, name), fp);
                if (baseTypeName != null)
                {
                    if (baseTypeName.StartsWith("#"))
                    {
                        int baseFp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, baseTypeName.Substring(1));
                        simpleType.setBaseTypeReference(new TypeReference(baseFp, loader.config, null));
                    }
                    else
                    {
                        loader.fixups.add(new Fixup(loader, simpleType, baseTypeName, FIXUP_SIMPLE_TYPE_BASE_TYPE));
                    }
                }
                if (itemTypeName != null)
                {
                    // itemType is only meaningful for list varieties, because it is cast to
                    // UserListType.
                    if (itemTypeName.StartsWith("#"))
                    {
                        int itemFp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, itemTypeName.Substring(1));
                        ((UserListType)simpleType).setItemTypeReference(new TypeReference(itemFp, loader.config, null));
                    }
                    else
                    {
                        loader.fixups.add(new Fixup(loader, simpleType, itemTypeName, FIXUP_SIMPLE_TYPE_ITEM_TYPE));
                    }
                }
                // Built-in members are added during parsing and other members are added when
                // fixups run in load, so all built-in members are added before any id-referenced
                // member.
                if (memberTypes != null)
                {
                    StringTokenizer tok = new StringTokenizer(memberTypes, " \t\n\r");
                    while (tok.hasMoreTokens())
                    {
                        String memberName = tok.nextToken();
                        if (memberName.StartsWith("#"))
                        {
                            int memberFp = loader.config.getNamePool().getFingerprint(NamespaceConstant.SCHEMA, memberName.Substring(1));
                            ((UserUnionType)simpleType).addMemberTypeReference(new TypeReference(memberFp, loader.config, null));
                        }
                        else
                        {
                            loader.fixups.add(new Fixup(loader, simpleType, memberName, FIXUP_SIMPLE_TYPE_MEMBER_TYPE));
                        }
                    }
                }
                // The raw attribute is checked again because name was replaced by the id for
                // anonymous types.
                if (attributes.getValue("", "name") == null)
                {
                    loader.schema.addAnonymousType(simpleType);
                }
                else
                {
                    loader.schema.addType(simpleType);
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the xs:substitutionGroupAffiliation element
        /// </summary>
        public class SubstitutionGroupAffiliationHandler : SCMNodeHandler
        {
            private readonly ElementDecl elementDecl;
            private readonly SchemaModelLoader loader;

            public SubstitutionGroupAffiliationHandler(SchemaModelLoader loader, ElementDecl decl)
            {
                this.loader = loader;
                elementDecl = decl;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                String name = attributes.getValue("", "ref");
                // A missing ref is ignored, and the declaration then keeps no substitution-group
                // head from this element.
                if (name != null)
                {
                    loader.fixups.add(
                            new Fixup(loader, elementDecl, name, FIXUP_ELEMENT_SUBSTITUTION_GROUP));
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// Inner class handling the fixed and default value constraints
        /// </summary>
        internal class ValueConstraintHandler : SCMNodeHandler
        {
            private readonly SchemaComponent container;
            /// <summary>
            /// Typed values are collected in document order from ItemHandler children.
            /// </summary>
            private readonly ArrayList atomicValues;
            private String lexicalForm;
            private String variety;
            private readonly SchemaModelLoader loader;

            public ValueConstraintHandler(SchemaModelLoader loader, SchemaComponent container, String variety)
            {
                this.loader = loader;
                atomicValues = new ArrayList(4);
                this.container = container;
                this.variety = variety;
            }

            /// <summary>
            /// Called by ItemHandler for each item child.
            /// </summary>
            public virtual void appendAtomicValue(AtomicValue a)
            {
                atomicValues.add(a);
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                if (localName.Equals("item"))
                {
                    return new ItemHandler(loader, this);
                }
                return null;
            }

            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                // Only the lexical form is read at the start; the typed value is assembled from
                // the item children when the element ends.
                lexicalForm = attributes.getValue("", "lexicalForm");
            }

            public virtual void processElementEnd()
            {
                Object value;
                // A single item is used as it is. Any other count, including zero or three list
                // items, is wrapped in an AtomicArray.
                if (atomicValues.size() == 1)
                {
                    value = (AtomicSequence)atomicValues.get(0);
                }
                else
                {
                    value = new AtomicArray(atomicValues);
                }

                if (container is ComponentWithValueConstraint)
                {
                    // "fixed" gives a FIXED constraint and any other variety gives DEFAULT. The
                    // constraint replaces any constraint set earlier from the default attribute.
                    ValueConstraint.Variety variety = this.variety.Equals("fixed") ? ValueConstraint.Variety.FIXED : ValueConstraint.Variety.DEFAULT;
                    ValueConstraint vc = new ValueConstraint(variety, lexicalForm);
                    vc.setValue((AtomicSequence)value);
                    ((ComponentWithValueConstraint)container).setValueConstraint(vc);
                }
            }
        }

        /// <summary>
        /// Inner class handling the xs:wildcard element (and any other elements that map to it, e.g. xs:any)
        /// </summary>
        internal class WildcardHandler : SCMNodeHandler
        {
            private readonly SchemaModelLoader loader;

            public WildcardHandler(SchemaModelLoader loader)
            {
                this.loader = loader;
            }

            public virtual SCMNodeHandler handleChildElement(String localName)
            {
                return null;
            }

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            public virtual void processElementStart(String localName, AttributeCollection attributes)
            {
                Wildcard wild = new Wildcard();
                wild.setConfiguration((EnterpriseConfiguration)loader.getConfiguration());
                String id = attributes.getValue("", "id");
                // Without an id the wildcard is built but not registered, so no reference can
                // resolve to it.
                if (id != null)
                {
                    loader.components.put(id, wild);
                }
                String processContents = attributes.getValue("", "processContents");
                wild.setProcessContents(processContents);
                String constraint = attributes.getValue("", "constraint");
                // "any" adds no namespace constraint, "not" excludes the listed namespaces, and
                // "enumeration" first allows no namespace, then adds each listed one.
                switch (constraint)
                {
                    case "any":
                        break;
                    case "not":
                        {
                            String namespaceList = attributes.getValue("", "namespaces");
                            StringTokenizer tok = new StringTokenizer(namespaceList, " \t\n\r");
                            while (tok.hasMoreTokens())
                            {
                                String uri = tok.nextToken();
                                // The token "##local" stands for the no-namespace case and is
                                // stored as the empty string.
                                wild.addDisallowedNamespace(uri.Equals("##local") ? "" : uri);
                            }
                            break;
                        }
                    case "enumeration":
                        {
                            wild.setNoNamespacesAllowed();
                            String namespaceList = attributes.getValue("", "namespaces");
                            StringTokenizer tok = new StringTokenizer(namespaceList, " \t\n\r");
                            while (tok.hasMoreTokens())
                            {
                                String uri = tok.nextToken();
                                wild.addAllowedNamespace(uri.Equals("##local") ? "" : uri);
                            }
                            break;
                        }
                    default:
                        String msg = "Unknown wildcard constraint " + constraint;
                        throw new SchemaException(msg);
                }
                // The same local variable is reused for the notQName list, which is handled
                // separately from the namespace constraint.
                constraint = attributes.getValue("", "notQName");
                if (constraint != null)
                {
                    NamePool pool = loader.getNamePool();
                    StringTokenizer tok = new StringTokenizer(constraint, " \r\t\n");
                    while (tok.hasMoreTokens())
                    {
                        String s = tok.nextToken();
                        if ("##defined".Equals(s))
                        {
                            wild.setDisallowDefinedNames(true);
                        }
                        else if ("##definedSibling".Equals(s))
                        {
                            wild.setDisallowDefinedSiblings(true);
                        }
                        else
                        {
                            int nameCode = pool.allocateClarkName(s);
                            // Other tokens are treated as Clark names. Masking with FP_MASK keeps
                            // only the fingerprint part of the allocated name code.
                            wild.addDisallowedQName(nameCode & NamePool.FP_MASK);
                        }
                    }
                }
            }

            public virtual void processElementEnd()
            {
            }
        }

        /// <summary>
        /// A Schema Component Model node handler, responsible for handling a complex element structure
        /// </summary>
        public interface SCMNodeHandler
        {
            /// <summary>
            /// Returns the handler for a child element, or null when the child is not allowed. The
            /// loader calls it after this handler's processElementStart.
            /// </summary>
            SCMNodeHandler handleChildElement(String localName);

            /// <exception cref="net.sf.saxon.type.SchemaException"/>
            void processElementStart(String localName, AttributeCollection attributes);

            /// <summary>
            /// Called after all children have been processed, so a handler can finish its work
            /// using what its children supplied.
            /// </summary>
            void processElementEnd();
        }
    }
}
