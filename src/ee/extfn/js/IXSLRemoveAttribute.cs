/*
 * Compiles a stylesheet instruction element into a call of the two-argument "remove-attribute"
 * function from IXSLFunctionSet. prepareAttributes reads the name and namespace attributes as
 * attribute value templates and validate type-checks them. compile then passes both as arguments,
 * so prepareAttributes must run first to fill the fields the other two methods use.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.charcode;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.style;

namespace com.weldelia.ee.extfn.js
{
    public class IXSLRemoveAttribute : StyleElement
    {
        /// <summary>
        /// Attribute value template from the name attribute; when the attribute is missing it stays
        /// null and reportAbsence is called.
        /// </summary>
        private Expression name;
        /// <summary>
        /// Attribute value template from the namespace attribute, replaced by an empty string
        /// literal when absent so compile always has a second argument.
        /// </summary>
        private Expression ns;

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
                string attName = atts.getQName(a);
                if ("name".Equals(attName))
                {
                    object av = atts.getValue(a);
                    // The raw value is trimmed before the template is built, so name="  x " is
                    // treated as "x".
                    string an = Whitespace.trim(av);
                    name = makeAttributeValueTemplate(an, a);
                }
                else if ("namespace".Equals(attName))
                {
                    object av = atts.getValue(a);
                    string an = Whitespace.trim(av);
                    ns = makeAttributeValueTemplate(an, a);
                }
                else
                {
                    checkUnknownAttribute(atts.getNodeName(a));
                }
            }
            // The default is applied before the name check, so an omitted namespace is never
            // reported as missing.
            if (ns == null)
            {
                ns = new StringLiteral("");
            }
            if (name == null)
            {
                reportAbsence("name");
            }
        }

        public override void validate(ComponentDeclaration decl)
        {
            name = typeCheck("name", name);
            ns = typeCheck("namespace", ns);
        }

        public override Expression compile(net.sf.saxon.style.Compilation exec, ComponentDeclaration decl)
        {
            // Argument order is name then namespace, matching the arity of 2 requested here.
            Expression fn = IXSLFunctionSet.getInstance().makeFunction("remove-attribute", 2).makeFunctionCall(name, ns);
            fn.setRetainedStaticContext(makeRetainedStaticContext());
            return fn;
        }
    }
}
