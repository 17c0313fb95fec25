/*
 * Defines an instruction with three required attributes, root, select and action, each parsed as
 * an XPath expression and compiled into a DeepUpdate. The style element lifecycle drives it.
 * prepareAttributes fills the three fields, and validate replaces each with its type-checked form.
 * compile then passes them to DeepUpdate in the order root, select, action.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.style;
using com.weldelia.xsltextn.instruct;

namespace com.weldelia.xsltextn.style
{
	public class SaxonDeepUpdate : StyleElement
	{
		private Expression root;

		private Expression select;

		private Expression action;

		public SaxonDeepUpdate()
		{
		}

		public override bool isInstruction()
		{
			return true;
		}

		/// <summary>
		/// The element takes no sequence constructor as content, so all of its input comes from its
		/// three attributes.
		/// </summary>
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
					string value;
					// Attributes are matched on the full lexical name, so a prefixed attribute
					// such as x:root goes to checkUnknownAttribute instead.
					if (String.instancehelper_equals(qName, "root"))
					{
						value = attributeList.getValue(i);
						root = makeExpression(value, i);
					}
					else if (String.instancehelper_equals(qName, "select"))
					{
						value = attributeList.getValue(i);
						select = makeExpression(value, i);
					}
					else if (String.instancehelper_equals(qName, "action"))
					{
						value = attributeList.getValue(i);
						action = makeExpression(value, i);
					}
					else
					{
						checkUnknownAttribute(attributeList.getNodeName(i));
					}
					i++;
				}
				// The absence checks run only after every attribute has been read, and each
				// missing attribute is reported by its own name.
				if (root == null)
				{
					reportAbsence("root");
				}
				if (select == null)
				{
					reportAbsence("select");
				}
				if (action == null)
				{
					reportAbsence("action");
				}
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(8, "saxon:deep-update", getPackageData().getLocalLicenseId());
			// Each field is overwritten with its checked form, so compile must follow validate to
			// receive checked expressions.
			root = typeCheck("root", root);
			select = typeCheck("select", select);
			action = typeCheck("action", action);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			return new DeepUpdate(root, select, action);
		}
	}
}
