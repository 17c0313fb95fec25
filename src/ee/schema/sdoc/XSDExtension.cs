/*
 * Compiles an extension element that appears inside complex or simple content, recording the
 * derivation on the enclosing complex type. prepareAttributes must run first. It finds the
 * containing complex type, marks the derivation method as extension, resolves the required base
 * attribute to a type reference and notes whether the parent is simple content. validate then
 * checks the order of the children against the static state tables and, under simple content,
 * rejects model groups and open content. postValidate walks the children again and copies each
 * compiled part onto the complex type that prepareAttributes stored in the field all three methods
 * share.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.s9api;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using org.xml.sax;
using Array = System.Array;
using Exception = System.Exception;
namespace com.weldelia.ee.schema.sdoc
{
    public class XSDExtension : SchemaElement
    {
        [LineNumberTable(new byte[] { 159, 167, 232, 57, 231, 72 })]
        public XSDExtension()
        {
            // Stays null until prepareAttributes finds the containing complex type, and
            // postValidate uses null as its signal to do nothing.
            complexType = null;
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[]
        {
            159, 179, 254, 69, 226, 60, 97, 103, 103, 129, 148, 144, 103, 119, 168, 114,
            167, 223, 0, 226, 61, 98, 109, 129, 111, 117, 109, 98, 107, 193, 102
        })]
        public override void prepareAttributes()
        {
            // If no containing complex type is found, the error is tied to this element's location
            // and the method stops, so complexType stays null and no derivation or base type is
            // recorded.
            try
            {
                complexType =
                    getContainingComplexType();
            }
            catch (SchemaException err)
            {
                err.setLocator(this);
                error(err);
                return;
            }

            // Recorded for validate, which applies the simple-content restrictions only when this
            // is true.
            isSimpleContent = getParent() is XSDSimpleContent;
            complexType.setDerivationMethodName("extension");
            AttributeCollection atts = getAttributeList();
            // Only base and id are permitted here, so any other unqualified attribute is reported
            // by allowAttributes.
            allowAttributes(atts, new string[] { "base", "id" });
            string baseName =
                atts.getValue("", "base");
            if (baseName != null)
            {
                int baseCode;
                try
                {
                    // Resolves the lexical QName in base to a name fingerprint. If resolution
                    // fails, the message is reported and the complex type is left with no base
                    // type reference.
                    baseCode =
                        getFingerprint(baseName, 0);
                }
                catch (SchemaException err)
                {
                    error(java.lang.Throwable.instancehelper_getMessage(err));
                    return;
                }

                checkPermittedType(baseCode, baseName,
                    "a base type");
                // The base type is stored as a reference holding the fingerprint, the
                // configuration and this element as its location, rather than as a resolved type
                // object.
                TypeReference baseRef =
                    new TypeReference(baseCode, complexType.getConfiguration(), this);
                complexType.setBaseTypeReference(baseRef);
            }
            else
            {
                // A missing base is an error, and the early return also skips processId, so the id
                // attribute is not processed in that case.
                missingAttribute("base");
                return;
            }

            processId();
        }

        /// <summary>
        /// Returns true for every state, so the content-model check accepts a child sequence that
        /// stops in any state, including the start state with no children.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return true;
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[]
        {
            32, 145, 107, 136, 114, 103, 255, 34, 69, 103, 127, 14, 63, 16, 135, 129,
            109, 129, 133
        })]
        public override void validate(SchemaCompiler compiler)
        {
            // Walks the children through the state machine built in the static constructor. Row i
            // of stateTerms lists the terms allowed in state i, and the value at the same index in
            // stateTargets is the state that term moves to.
            checkContentModel(stateTerms,
                stateTargets, false);

            if (isSimpleContent)
            {
                // Examines each node the iterator yields. The first model group or open content
                // found is reported and the method returns, so at most one such error is raised
                // per element.
                AxisIterator prec = iterateAxis((byte)3);

                for (; ; )
                {
                    NodeImpl child = (NodeImpl)prec.next();

                    if (child == null)
                        break;

                    int fingerprint = child.getFingerprint();
                    switch (fingerprint)
                    {
                        case StandardNames.XS_ALL:
                        case StandardNames.XS_CHOICE:
                        case StandardNames.XS_GROUP:
                        case StandardNames.XS_SEQUENCE:
                            {
                                string s = child.getLocalPart();
                                // Picks the article from the local name: "all" gets "An", while
                                // "choice", "group" and "sequence" get "A".
                                java.lang.StringBuilder stringBuilder =
                                    new java.lang.StringBuilder().append(!s.Equals("all")
                                        ? "A"
                                        : "An").append(' ');
                                java.lang.CharSequence str =
                                    java.lang.CharSequence.Cast(s);
                                error(stringBuilder.append(
                                        net.sf.saxon.trans.Err.wrap(str, 1))
                                    .append(" model group cannot appear in simple content").toString());
                                return;
                            }
                        case StandardNames.XS_OPEN_CONTENT:
                            error("An <openContent> element cannot appear in simple content");
                            return;
                        default:
                            // Other children are accepted here, since their order was already
                            // checked by checkContentModel.
                            continue;
                    }
                }
            }
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[]
        {
            106, 136, 161, 136, 114, 159, 121, 108, 108, 197, 108, 108, 197, 109, 109, 197,
            109, 109, 229, 70, 109, 109, 197, 109, 109, 226, 69, 194, 109, 112, 109, 112,
            199
        })]
        public override void postValidate(SchemaCompiler compiler)
        {
            // Null means prepareAttributes could not find the containing complex type, so there is
            // nothing to attach the children's components to.
            if (complexType == null)
            {
                return;
            }

            AxisIterator prec = iterateAxis((byte)3);

            for (; ; )
            {
                NodeImpl child = (NodeImpl)prec.next();

                if (child == null)
                    break;

                AttributeWildcard wildcard;
                AttributeUse attributeUse;
                AttributeGroupReference agr;
                ModelGroupParticle particle;

                int fingerprint = child.getFingerprint();
                switch (fingerprint)
                {
                    case StandardNames.XS_ALL:
                    case StandardNames.XS_CHOICE:
                    case StandardNames.XS_SEQUENCE:
                        {
                            // Compositors and group references both supply the type's particle
                            // through setParticle.
                            particle =
                                ((XSDCompositor)child).getModelGroupParticle();
                            complexType.setParticle(particle);
                            break;
                        }
                    // Annotations contribute nothing to the complex type.
                    case StandardNames.XS_ANNOTATION:
                        {
                            continue;
                        }
                    case StandardNames.XS_ANY_ATTRIBUTE:
                        {
                            wildcard =
                                ((XSDAnyAttribute)child).getWildcard();
                            complexType.setAnyAttribute(wildcard);
                            break;
                        }
                    case StandardNames.XS_ASSERT:
                        {
                            Assertion assertion =
                                ((XSDAssert)child).getAssertion();
                            complexType.addAssertion(assertion);
                            break;
                        }
                    case StandardNames.XS_ATTRIBUTE:
                        {
                            attributeUse =
                                ((XSDAttribute)child).getAttributeUse();
                            complexType.addAttributeUse(attributeUse);
                            break;
                        }
                    case StandardNames.XS_ATTRIBUTE_GROUP:
                        {
                            agr =
                                ((XSDAttributeGroup)child).getAttributeGroupReference();
                            complexType.addAttributeGroupReference(agr);
                            break;
                        }
                    case StandardNames.XS_GROUP:
                        {
                            particle =
                                ((XSDGroup)child).getGroupReference();
                            complexType.setParticle(particle);
                            break;
                        }

                    case StandardNames.XS_OPEN_CONTENT:
                        {
                            ElementWildcard elementWildcard =
                                ((XSDOpenContent)child).getElementWildcard();

                            // The open content element may have no element wildcard, in which case
                            // null is passed along with the mode.
                            Wildcard openContentWildcard = elementWildcard != null
                                ? elementWildcard.getWildcard()
                                : null;

                            string mode = ((XSDOpenContent)child).getMode();

                            complexType.setOpenContentWildcard(openContentWildcard,
                                mode, true);
                            break;
                        }

                    default:
                        // Children not listed above add nothing to the complex type.
                        continue;
                }
            }
        }

        [LineNumberTable(new byte[]
        {
            159, 115, 101, 223, 62, 159, 22, 159, 12, 155, 159, 12, 155, 115, 143, 191,
            44, 159, 12, 191, 53, 159, 17, 115, 143, 159, 36
        })]
        static XSDExtension()
        {
            // State 0 is the start state. As a trace, term 578 in state 0 sits at index 4, so its
            // target is state 5.
            state0terms = new int[10]
            {
                586, 619, 582, 612, 578, 585, 580, 576, 584, 596
            };
            state0targets = new int[10]
            {
                2, 2, 6, 4, 5, 1, 3, 2, 1, 2
            };
            // States 1 and 2 have identical tables: two terms loop back to state 1, one moves to
            // state 3 and one moves to state 6.
            state1terms = new int[4]
            {
                584, 585, 580, 582
            };
            state1targets = new int[4]
            {
                1, 1, 3, 6
            };
            state2terms = new int[4]
            {
                584, 585, 580, 582
            };
            state2targets = new int[4]
            {
                1, 1, 3, 6
            };
            // States 3 and 6 each accept only term 582, which leads to state 6. Once either is
            // reached, only repeats of that term may follow.
            state3terms = new int[1]
            {
                582
            };
            state3targets = new int[1]
            {
                6
            };
            // State 4 is reached by term 612 from state 0 or state 5. Its table is state 0's
            // without 612 and 578, so neither term may appear again after it.
            state4terms = new int[8]
            {
                584, 596, 586, 585, 576, 580, 619, 582
            };
            state4targets = new int[8]
            {
                1, 2, 2, 1, 2, 3, 2, 6
            };
            // State 5 is reached only by term 578 from state 0, and its table is state 0's without
            // 578, so that term may appear at most once and only as the first child.
            state5terms = new int[9]
            {
                586, 619, 582, 612, 585, 580, 576, 584, 596
            };
            state5targets = new int[9]
            {
                2, 2, 6, 4, 1, 3, 2, 1, 2
            };
            state6terms = new int[1]
            {
                582
            };
            state6targets = new int[1]
            {
                6
            };
            // The index into each jagged array is the state number, so the row order here must
            // match the target values used in the per-state arrays.
            stateTerms = new int[][]
            {
                state0terms,
                state1terms,
                state2terms,
                state3terms,
                state4terms,
                state5terms,
                state6terms
            };
            stateTargets
                = new int[][]
                {
                    state0targets,
                    state1targets,
                    state2targets,
                    state3targets,
                    state4targets,
                    state5targets,
                    state6targets
                };
        }

        /// <summary>
        /// Set by prepareAttributes and read by postValidate. Every component gathered from the
        /// children is written onto this type.
        /// </summary>
        private UserComplexType complexType;

        /// <summary>
        /// True when the parent element is simple content, which makes validate reject model groups
        /// and open content among the children.
        /// </summary>
        private bool isSimpleContent;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[][] stateTargets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[][] stateTerms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state0terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state0targets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state1terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state1targets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state2terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state2targets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state3terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state3targets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state4terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state4targets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state5terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state5targets;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state6terms;

        [Modifiers(Modifiers.Static | Modifiers.Private | Modifiers.Final)]
        private static int[] state6targets;
    }
}
