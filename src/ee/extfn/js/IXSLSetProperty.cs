/*
 * Compiles a stylesheet instruction element into a call of the three-argument "set-property"
 * function from IXSLFunctionSet. prepareAttributes reads name as a trimmed attribute value
 * template and select and object as XPath expressions. When object is omitted, a call of the
 * zero-argument "window" function is used in its place. validate type-checks all three and compile
 * passes them as name, select, object.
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
    public class IXSLSetProperty : StyleElement
    {
        private Expression name;
        private Expression select;
        /// <summary>
        /// Holds the expression from the object attribute, not from an attribute named value;
        /// validate type-checks it under the name "object".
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
                    // Only name is trimmed; select and object are parsed exactly as written.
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
            // The default is set before the required-attribute checks, so object is never reported
            // as missing and compile always gets a third argument.
            if (value == null)
            {
                value = IXSLFunctionSet.getInstance().makeFunction("window", 0).makeFunctionCall();
            }
            // name and select have no default; each missing one triggers reportAbsence.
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
            value = typeCheck("object", value);
        }

        public override Expression compile(net.sf.saxon.style.Compilation exec, ComponentDeclaration decl)
        {
            // Argument order name, select, object matches arity 3.
            Expression fn = IXSLFunctionSet.getInstance().makeFunction("set-property", 3).makeFunctionCall(name, select, value);
            fn.setRetainedStaticContext(makeRetainedStaticContext());
            return fn;
        }
    }
}
