/*
 * Compiles a stylesheet instruction element into a call of the two-argument "set-attribute"
 * function from IXSLFunctionSet. The name attribute is read as a trimmed attribute value template
 * and select as an XPath expression. Both are required, and any other attribute goes to
 * checkUnknownAttribute. validate type-checks both before compile uses them.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.style;

namespace com.weldelia.ee.extfn.js
{
    public class IXSLSetAttribute : StyleElement
    {
        /// <summary>
        /// Attribute value template from the name attribute; null here means reportAbsence was
        /// called.
        /// </summary>
        private Expression name;
        /// <summary>
        /// XPath expression from the select attribute; unlike name it is not trimmed before
        /// parsing.
        /// </summary>
        private Expression select;


        public override bool isInstruction()
        {
            return true;
        }

        protected internal override bool mayContainSequenceConstructor()
        {
            return false;
        }

        protected internal override void prepareAttributes()
        {
            AttributeCollection atts = getAttributeList();
            for (int a = 0; a < atts.getLength(); a++)
            {
                String attName = atts.getQName(a);
                if ("name".Equals(attName))
                {
                    object av = atts.getValue(a);
                    // Trimming means name=" a " builds the same template as name="a".
                    string an = Whitespace.trim(av);
                    name = makeAttributeValueTemplate(an, a);
                }
                else if ("select".Equals(attName))
                {
                    string av = atts.getValue(a);
                    select = makeExpression(av, a);
                }
                else
                {
                    checkUnknownAttribute(atts.getNodeName(a));
                }
            }
            // Both required attributes are checked after the loop, so each missing one is
            // reported.
            if (name == null)
            {
                reportAbsence("name");
            }
            if (select == null)
            {
                reportAbsence("select");
            }
        }

        public override void validate(ComponentDeclaration decl)
        {

            name = typeCheck("name", name);
            select = typeCheck("select", select);
        }


        public override Expression compile(net.sf.saxon.style.Compilation exec, ComponentDeclaration decl)
        {
            // Arguments are passed as name then select, matching arity 2.
            Expression fn = IXSLFunctionSet.getInstance().makeFunction("set-attribute", 2).makeFunctionCall(name, select);
            fn.setRetainedStaticContext(makeRetainedStaticContext());
            return fn;
        }

    }

}
