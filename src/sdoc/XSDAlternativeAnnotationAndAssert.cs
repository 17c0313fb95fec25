/*
 * Builds compiled schema components from three kinds of schema-document element: XSDAlternative
 * turns its test and type attributes into a TypeAlternative, XSDAnnotation checks its id attribute
 * and filters its children, and XSDAssert compiles its test into an Assertion. In each class
 * prepareAttributes runs first and creates the component. For the alternative, validate then
 * checks the order of its children and their conflict with a type attribute, and postValidate
 * replaces the type reference with one built from an inline type child. Both XPath-bearing classes
 * wrap their owner in a nested XPathStaticContext so that prefixes in a test resolve against the
 * owning element's namespace declarations.
 */
namespace com.weldelia.sdoc {
    public class XSDAlternative : AnnotationParent {
        /// <summary>
        /// Created in prepareAttributes; validate and postValidate dereference it when they meet a
        /// type child, so they depend on prepareAttributes having run first.
        /// </summary>
        private com.weldelia.schema.TypeAlternative alternative;
        /// <summary>
        /// Transition tables handed to checkContentModel, indexed by state number; row s of
        /// stateTerms and row s of stateTargets are parallel, so the i-th fingerprint listed for
        /// state s pairs with the i-th target state.
        /// </summary>
        private static int[][] stateTerms;
        private static int[][] stateTargets;
        private static int[] state0terms;
        private static int[] state0targets;
        private static int[] state1terms;
        private static int[] state1targets;
        private static int[] state2terms;
        private static int[] state2targets;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public static void acu() {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XSDAlternative() {
            alternative = null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void prepareAttributes() {
            net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
            string[] allowed = new string[]{"id", "test", "type", "xpathDefaultNamespace"};
            allowAttributes(attributes, allowed);
            // An xpathDefaultNamespace on this element overrides the schema-level default, and the
            // result is then turned from a keyword into an actual URI.
            string defaultNamespace = attributes.getValue("", "xpathDefaultNamespace");
            if (defaultNamespace == null) {
                defaultNamespace = getXSDSchema().getXPathDefaultNamespace();
            }
            // Equals is called with no null check, so the schema-level default is relied on to be
            // non-null whenever the attribute is absent.
            if (defaultNamespace.Equals("##defaultNamespace")) {
                // The keyword maps to whatever URI the empty prefix is bound to in the scope of
                // this element.
                defaultNamespace = getURIForPrefix("", true);
            } else if (defaultNamespace.Equals(NAMESPACE_TARGET)) {
                defaultNamespace = getXSDSchema().getTargetNamespace();
            } else if (defaultNamespace.Equals(NAMESPACE_LOCAL)) {
                // The local keyword means no namespace, which is held as the empty string.
                defaultNamespace = "";
            }
            string test = attributes.getValue("", "test");
            net.sf.saxon.sxpath.XPathExpression expression = null;
            XSDAlternative.XPathStaticContext staticContext;
            net.sf.saxon.sxpath.XPathEvaluator evaluator;
            // On an alternative test is optional; without it expression stays null and the
            // TypeAlternative is built with no compiled condition.
            if (test != null) {
                staticContext = new XSDAlternative.XPathStaticContext(this, getConfiguration());
                // Unprefixed element names in the test resolve against the namespace computed
                // above.
                staticContext.setDefaultElementNamespace(defaultNamespace);
                evaluator = new net.sf.saxon.sxpath.XPathEvaluator(((com.weldelia.schema.PreparedSchema)getSchema()).getConfiguration()
                    );
                try {
                    evaluator.setStaticContext(staticContext);
                    expression = evaluator.createExpression(test);
                }
                catch (net.sf.saxon.trans.XPathException err) {
                    // A test that fails to compile is reported, then replaced by false() so that
                    // an expression still exists and compilation can carry on; a failure of that
                    // fallback is ignored, leaving expression null.
                    error(err.getMessage());
                    try {
                        expression = evaluator.createExpression("false()");
                    }
                    catch (net.sf.saxon.trans.XPathException) {
                    }
                }
            }
            com.weldelia.config.EnterpriseConfiguration config = ((com.weldelia.schema.PreparedSchema)getSchema()).getConfiguration();
            // The alternative keeps the raw test text beside the compiled expression, together
            // with the namespace context, default namespace and base URI of this element.
            alternative = new com.weldelia.schema.TypeAlternative(config, expression, test);
            alternative.setNamespaceContext(makeNamespaceContext());
            alternative.setDefaultElementNamespace(defaultNamespace);
            alternative.setBaseURI(((net.sf.saxon.tree.ElementImpl)this).getBaseURI());
            string typeName = attributes.getValue("", "type");
            if (typeName != null) {
                try {
                    int fingerprint = getFingerprint(typeName, 0);
                    // Fingerprints 633 and 634 draw only a warning and 630 and 632 draw an error,
                    // but in every case the reference is still set below, so later checks see a
                    // type reference.
                    if (fingerprint == 634 || fingerprint == 633) {
                        warning("Type " + typeName + " is recognized by Saxon but is not interoperable");
                    }
                    else if (fingerprint == 632 || fingerprint == 630) {
                        error("Type " + typeName + " cannot be used as an element type");
                    }
                    alternative.setTypeReference(new com.weldelia.schema.TypeReference(fingerprint, config, this));
                }
                catch (net.sf.saxon.type.SchemaException err) {
                    error(err.getMessage());
                }
            }
            processId();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void validate(com.weldelia.schema.SchemaCompiler compiler) {
            // The child sequence is checked against the state tables before the loop looks for
            // conflicts.
            checkContentModel(stateTerms, stateTargets);
            net.sf.saxon.om.AxisIterator children = iterateAxis((byte)3);
            while (true) {
                net.sf.saxon.om.NodeInfo child = (net.sf.saxon.om.NodeInfo)children.next();
                if (child == null) {
                    break;
                }
                int fingerprint = child.getFingerprint();
                // Children with fingerprint 578 need no further check; a complexType (588) or
                // simpleType (619) child clashes with a type attribute, which prepareAttributes
                // has already turned into a type reference.
                if (fingerprint != 578) {
                    if (fingerprint == 588) {
                        if (alternative.getTypeReference() != null) {
                            mutuallyExclusiveElementAndAttribute("complexType", "type");
                        }
                    }
                    else if (fingerprint == 619) {
                        if (alternative.getTypeReference() != null) {
                            mutuallyExclusiveElementAndAttribute("simpleType", "type");
                        }
                    }
                }
            }
        }
        protected internal override bool isFinalState(int state) {
            // Every state in the tables is accepting, so any prefix of the allowed sequence,
            // including no children at all, counts as complete.
            return state == 0 || state == 1 || state == 2;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void postValidate(com.weldelia.schema.SchemaCompiler compiler) {
            com.weldelia.config.EnterpriseConfiguration config = (com.weldelia.config.EnterpriseConfiguration)getConfiguration();
            net.sf.saxon.om.AxisIterator children = iterateAxis((byte)3);
            while (true) {
                net.sf.saxon.om.NodeInfo child = (net.sf.saxon.om.NodeInfo)children.next();
                if (child == null) {
                    break;
                }
                int fingerprint = child.getFingerprint();
                // An inline complexType child becomes the alternative's type: a reference is made
                // from its fingerprint and pointed straight at the compiled type through
                // setTarget, replacing any reference set earlier.
                if (fingerprint == 588) {
                    com.weldelia.schema.UserComplexType complexType = ((XSDComplexType)child).getComplexType();
                    com.weldelia.schema.TypeReference complexRef = new com.weldelia.schema.TypeReference(complexType.getFingerprint(), config, ((XSDComplexType)child));
                    complexRef.setTarget(complexType);
                    alternative.setTypeReference(complexRef);
                    // The parent is cast to XSDElement, so this expects the alternative to sit
                    // directly inside an element declaration; the inline type is recorded as
                    // belonging to that element.
                    complexType.setContainingDeclaration(((XSDElement)getParent()).getElementNameCode(), true);
                }
                else if (fingerprint == 619) {
                    // Same steps as the complexType branch, for an inline simple type.
                    com.weldelia.schema.SimpleTypeDefinition simpleType = ((XSDSimpleType)child).getSimpleTypeDefinition();
                    com.weldelia.schema.TypeReference simpleRef = new com.weldelia.schema.TypeReference(simpleType.getFingerprint(), config, ((XSDSimpleType)child));
                    simpleRef.setTarget(simpleType);
                    alternative.setTypeReference(simpleRef);
                    simpleType.setContainingDeclaration(((XSDElement)getParent()).getElementNameCode(), true);
                }
            }
        }
        public virtual com.weldelia.schema.TypeAlternative getTypeAlternative() {
            return alternative;
        }
        static XSDAlternative() {
            // State 0 accepts 578 and moves to state 1, or accepts 619 or 588 and moves to state
            // 2; state 1 accepts only 619 or 588; state 2 accepts nothing. So 578 then 588 goes 0
            // to 1 to 2, and any further child finds no entry in state 2.
            state0terms = new int[]{578, 619, 588};
            state0targets = new int[]{1, 2, 2};
            state1terms = new int[]{619, 588};
            state1targets = new int[]{2, 2};
            state2terms = new int[0];
            state2targets = new int[0];
            stateTerms = new int[][]{state0terms, state1terms, state2terms};
            stateTargets = new int[][]{state0targets, state1targets, state2targets};
        }
        [System.Serializable]
        internal sealed class XPathStaticContext : net.sf.saxon.sxpath.IndependentContext {
            internal XSDAlternative XSDAlternative_this;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public XPathStaticContext(XSDAlternative owner, net.sf.saxon.Configuration config) : base(config) {
                XSDAlternative_this = owner;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string getURIForPrefix(string prefix) {
                // A null answer from the owner is turned into an XPathException, so an undeclared
                // prefix makes the test fail to compile and prepareAttributes reports it.
                string uri = XSDAlternative_this.getURIForPrefix(prefix, true);
                if (uri == null) {
                    throw new net.sf.saxon.trans.XPathException("Prefix " + prefix + " has not been declared");
                }
                return uri;
            }
        }
    }
}

namespace com.weldelia.sdoc {
    /// <summary>
    /// Schema element that accepts only an id attribute and restricts which kinds of child it may
    /// contain.
    /// </summary>
    public class XSDAnnotation : SchemaElement {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public static void acv() {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XSDAnnotation() {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void prepareAttributes() {
            net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
            string[] allowed = new string[]{"id"};
            allowAttributes(attributes, allowed);
            processId();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void validate(com.weldelia.schema.SchemaCompiler compiler) {
            net.sf.saxon.om.AxisIterator children = iterateAxis((byte)3);
            while (true) {
                net.sf.saxon.om.NodeInfo child = (net.sf.saxon.om.NodeInfo)children.next();
                if (child == null) {
                    break;
                }
                int fingerprint = child.getFingerprint();
                // Children with fingerprint 581 or 590 are accepted in any number and order; every
                // other child goes to illegalElement, and the loop keeps going so that each
                // illegal child is reported.
                if (fingerprint != 581) {
                    if (fingerprint == 590) {
                    }
                    else {
                        illegalElement(child);
                    }
                }
            }
        }
    }
}

namespace com.weldelia.sdoc {
    public class XSDAssert : AnnotationParent {
        /// <summary>
        /// Created in prepareAttributes and returned by getAssertion; null until prepareAttributes
        /// has run.
        /// </summary>
        private com.weldelia.schema.Assertion assertion;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public static void acw() {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XSDAssert() {
            assertion = null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void prepareAttributes() {
            net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
            string[] allowed = new string[]{"id", "test", "xpathDefaultNamespace"};
            allowAttributes(attributes, allowed);
            string defaultNamespace = attributes.getValue("", "xpathDefaultNamespace");
            if (defaultNamespace == null) {
                defaultNamespace = getXSDSchema().getXPathDefaultNamespace();
            }
            if (defaultNamespace.Equals("##defaultNamespace")) {
                defaultNamespace = getURIForPrefix("", true);
            } else if (defaultNamespace.Equals(NAMESPACE_TARGET)) {
                defaultNamespace = getXSDSchema().getTargetNamespace();
            } else if (defaultNamespace.Equals(NAMESPACE_LOCAL)) {
                defaultNamespace = "";
            }
            string test = attributes.getValue("", "test");
            // Unlike on an alternative, test is required here; a missing one is reported and
            // replaced by "." so that an expression can still be compiled.
            if (test == null) {
                missingAttribute("test");
                test = ".";
            }
            XSDAssert.XPathStaticContext staticContext = new XSDAssert.XPathStaticContext(this, getConfiguration());
            staticContext.setDefaultElementNamespace(defaultNamespace);
            // The namespace resolver and base URI go on the static context itself here, whereas
            // XSDAlternative sets them on the TypeAlternative.
            staticContext.setNamespaceResolver(makeNamespaceContext());
            staticContext.setBaseURI(((net.sf.saxon.tree.ElementImpl)this).getBaseURI());
            net.sf.saxon.sxpath.XPathVariable valueVariable = null;
            bool withinSimpleType = false;
            // Walks up the ancestors one parent at a time, stopping at the first XSDSimpleType or
            // XSDSimpleContent found at any depth; reaching the top without one leaves
            // withinSimpleType false.
            net.sf.saxon.om.NodeInfo ancestor = ((net.sf.saxon.om.NodeInfo)this);
            while (true) {
                ancestor = (net.sf.saxon.om.NodeInfo)ancestor.getParent();
                if (ancestor == null) {
                    break;
                }
                if (ancestor is XSDSimpleType || ancestor is XSDSimpleContent) {
                    withinSimpleType = true;
                    break;
                }
            }
            if (withinSimpleType) {
                // Only an assert under a simple type or simple content gets a variable named
                // value, in no namespace, declared before compiling; elsewhere valueVariable stays
                // null and is passed to the Assertion as null.
                valueVariable = staticContext.declareVariable("", "value");
            }
            net.sf.saxon.sxpath.XPathEvaluator evaluator = new net.sf.saxon.sxpath.XPathEvaluator(((com.weldelia.schema.PreparedSchema)getSchema()).getConfiguration()
                );
            net.sf.saxon.sxpath.XPathExpression expression;
            try {
                evaluator.setStaticContext(staticContext);
                // The variable declaration above must come before this call, so that a reference
                // to $value in the test is compiled against it.
                expression = evaluator.createExpression(test);
            }
            catch (net.sf.saxon.trans.XPathException err) {
                error(err.getMessage());
                try {
                    expression = evaluator.createExpression("false()");
                }
                catch (net.sf.saxon.trans.XPathException fallbackErr) {
                    // If even false() cannot be compiled, the failure is raised as an
                    // AssertionError instead of being reported as a schema error.
                    throw new java.lang.AssertionError(fallbackErr.getMessage());
                }
            }
            // The Assertion gets the compiled expression, the value variable or null, the raw test
            // text, and below the static context it was compiled with.
            assertion = new com.weldelia.schema.Assertion(((com.weldelia.schema.PreparedSchema)getSchema()).getConfiguration(), expression, valueVariable
                , test);
            assertion.setStaticContext(staticContext);
            // An optional message attribute in the Saxon namespace; when absent, the null value is
            // passed to setMessage as it is.
            string message = attributes.getValue("http://saxon.sf.net/", "message");
            assertion.setMessage(message);
            processId();
        }
        public virtual com.weldelia.schema.Assertion getAssertion() {
            return assertion;
        }
        [System.Serializable]
        internal sealed class XPathStaticContext : net.sf.saxon.sxpath.IndependentContext {
            internal XSDAssert XSDAssert_this;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public XPathStaticContext(XSDAssert owner, net.sf.saxon.Configuration config) : base(config) {
                XSDAssert_this = owner;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string getURIForPrefix(string prefix) {
                // An undeclared prefix becomes an XPathException, which makes compilation of the
                // test fail and is reported by prepareAttributes.
                string uri = XSDAssert_this.getURIForPrefix(prefix, true);
                if (uri == null) {
                    throw new net.sf.saxon.trans.XPathException("Prefix " + prefix + " has not been declared");
                }
                return uri;
            }
        }
    }
}
