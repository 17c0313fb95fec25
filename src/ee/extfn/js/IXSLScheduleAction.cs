/*
 * Compiles an ixsl:schedule-action element into a call of the "schedule-action" function from
 * IXSLFunctionSet. prepareAttributes reads wait, document and http-request and rejects empty or
 * conflicting combinations. validate type-checks them, fills defaults for wait and document and
 * checks the element's children. compile turns the content into the call's body argument and
 * chooses the three- or four-argument form depending on whether http-request was given.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.style;

namespace com.weldelia.ee.extfn.js
{
    public class IXSLScheduleAction : StyleElement
    {
        /// <summary>
        /// XPath expression from the wait attribute; validate sets it to an integer zero literal
        /// when absent.
        /// </summary>
        private Expression wait;
        /// <summary>
        /// Attribute value template from the document attribute; validate sets it to an empty
        /// sequence when absent.
        /// </summary>
        private Expression document;
        /// <summary>
        /// Stays null when absent, which makes compile pick the three-argument form.
        /// </summary>
        private Expression httpRequest;


        public override bool isInstruction()
        {
            return true;
        }

        protected internal override bool mayContainSequenceConstructor()
        {
            return true;
        }

        protected internal override void prepareAttributes()
        {
            AttributeCollection atts = getAttributeList();
            // attCount counts every recognised attribute; wrong counts only document and
            // http-request, the pair that may not appear together.
            int attCount = 0;
            int wrong = 0;
            for (int a = 0; a < atts.getLength(); a++)
            {
                String attName = atts.getQName(a);
                if ("wait".Equals(attName))
                {
                    wait = makeExpression(atts.getValue(a), a);
                    attCount++;
                }
                else if ("document".Equals(attName))
                {
                    document = makeAttributeValueTemplate(atts.getValue(a), a);
                    attCount++;
                    // An attribute name occurs at most once on an element, so wrong reaches 2
                    // exactly when document and http-request are both present.
                    wrong++;
                }
                else if ("http-request".Equals(attName))
                {
                    httpRequest = makeExpression(atts.getValue(a), a);
                    attCount++;
                    wrong++;
                }
                else
                {
                    checkUnknownAttribute(atts.getNodeName(a));
                }
            }
            // For example, an element with no attributes, or only unrecognised ones, fails here
            // with XTSE0010.
            if (attCount == 0)
            {
                compileError("At least one attribute should be set on ixsl:schedule-action", "XTSE0010");
            }
            if (wrong == 2)
            {
                compileError("Combination of attributes set on ixsl:schedule-action is not permitted", "XTSE0010");
            }
        }

        public override void validate(ComponentDeclaration decl)
        {
            wait = typeCheck("wait", wait);
            document = typeCheck("document", document);
            httpRequest = typeCheck("http-request", httpRequest);
            // Defaults are filled after type checking, so compile never passes null for wait or
            // document.
            if (wait == null)
            {
                wait = Literal.makeLiteral(IntegerValue.ZERO);
            }
            if (document == null)
            {
                document = Literal.makeEmptySequence();
            }
            // At most one child is accepted and it must be xsl:call-template; any other first
            // child fails, as does any second child.
            AxisIterator kids = iterateAxis(AxisInfo.CHILD);
            NodeInfo first = kids.next();
            if (first != null && !(first is XSLCallTemplate))
            {
                compileError("Only xsl:call-template is allowed within ixsl:schedule-action", "XTSE0010");
            }
            NodeInfo second = kids.next();
            if (second != null)
            {
                compileError("Only one child permitted within ixsl:schedule-action", "XTSE0010");
            }
        }

        public override Expression compile(net.sf.saxon.style.Compilation exec, ComponentDeclaration decl)
        {
            // Empty content becomes an empty sequence literal, so the body argument is never null.
            Expression body = compileSequenceConstructor(exec, decl, true);
            if (body == null)
            {
                body = Literal.makeEmptySequence();
            }
            Expression fn;
            // Without http-request the arguments are (wait, document, body); with it, httpRequest
            // is added as a fourth.
            if (httpRequest == null)
            {
                fn = IXSLFunctionSet.getInstance().makeFunction("schedule-action", 3).makeFunctionCall(wait, document, body);
            }
            else
            {
                fn = IXSLFunctionSet.getInstance().makeFunction("schedule-action", 4).makeFunctionCall(wait, document, body, httpRequest);
            }
            fn.setRetainedStaticContext(makeRetainedStaticContext());
            return fn;
        }
    }
}
