/*
 * Defines an instruction with a single action attribute, parsed as an expression, type-checked
 * during validate and compiled into a DoInstr.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.style;
using com.weldelia.xsltextn.instruct;

namespace com.weldelia.xsltextn.style
{
	public class SaxonDo : StyleElement
	{
		private Expression action;

		public SaxonDo()
		{
		}

		public override bool isInstruction()
		{
			return true;
		}

		protected internal override bool mayContainSequenceConstructor()
		{
			return false;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal override void prepareAttributes()
		{
			AttributeCollection attributeList = getAttributeList();
			int i = 0;
			checked
			{
				while (i < attributeList.getLength())
				{
					string qName = attributeList.getQName(i);
					// Only the exact name action is recognised, and every other attribute goes to
					// checkUnknownAttribute.
					if (String.instancehelper_equals(qName, "action"))
					{
						string value = attributeList.getValue(i);
						action = makeExpression(value, i);
					}
					else
					{
						checkUnknownAttribute(attributeList.getNodeName(i));
					}
					i++;
				}
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void validate(ComponentDeclaration decl)
		{
			// The feature check comes first, and then the type-checked expression replaces the
			// parsed one held in action.
			getConfiguration().checkLicensedFeature(8, "saxon:while", getPackageData().getLocalLicenseId());
			action = typeCheck("action", action);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// DoInstr receives the action expression as validate left it.
			return new DoInstr(action);
		}
	}
}
