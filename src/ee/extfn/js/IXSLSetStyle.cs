/*
 * Compiles a stylesheet instruction element into a call of the three-argument "set-style" function
 * from IXSLFunctionSet. It reads name as a trimmed attribute value template and select and object
 * as XPath expressions, requiring name and select. An omitted object defaults to the context item
 * expression ".". validate type-checks all three before compile passes them in the order name,
 * select, object.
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
    public class IXSLSetStyle : StyleElement
    {
        private Expression name;
        private Expression select;
        /// <summary>
        /// Filled from the object attribute and type-checked under that name.
        /// </summary>
        private Expression value;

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
                    string an = Whitespace.trim(av);
                    // Trimmed first, so surrounding whitespace in the name attribute is dropped
                    // before the template is built.
                    name = makeAttributeValueTemplate(an, a);
                }
                else if ("select".Equals(attName))
                {
                    string av = atts.getValue(a);
                    select = makeExpression(av, a);
                }
                else if ("object".Equals(attName))
                {
                    string av = atts.getValue(a);
                    value = makeExpression(av, a);
                }
                else
                {
                    checkUnknownAttribute(atts.getNodeName(a));
                }
            }
            // Unlike a default of window(), the default here is the context item, so an
            // instruction without object targets whatever "." is where it runs.
            if (value == null)
            {
                // The -1 passed as the attribute index shows that this expression comes from no
                // attribute on the element.
                value = makeExpression(".", -1);
            }
            if (name == null)
            {
                // Missing name or select is reported through reportAbsence; object never is,
                // because of the default above.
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
            value = typeCheck("object", value);
        }


        public override Expression compile(net.sf.saxon.style.Compilation exec, ComponentDeclaration decl)
        {
            // Argument order name, select, object matches arity 3.
            Expression fn = IXSLFunctionSet.getInstance().makeFunction("set-style", 3).makeFunctionCall(name, select, value);
            fn.setRetainedStaticContext(makeRetainedStaticContext());
            return fn;
        }
    }
}
