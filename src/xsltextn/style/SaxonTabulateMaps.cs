/*
 * Defines an instruction with two required attributes, root and select. Each is parsed as an
 * expression, type-checked during validate and passed to TabulateMaps at compile time.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.style;
using com.weldelia.xsltextn.instruct;

namespace com.weldelia.xsltextn.style
{
	public class SaxonTabulateMaps : StyleElement
	{
		/// <summary>
		/// root and select stay null until prepareAttributes finds them, and validate then replaces
		/// each with its type-checked form.
		/// </summary>
		private Expression root;

		private Expression select;

		public SaxonTabulateMaps()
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
					// Attributes are matched on the full lexical name, and anything other than
					// root or select goes to checkUnknownAttribute.
					if (String.instancehelper_equals(qName, "root"))
					{
						string value = attributeList.getValue(i);
						root = makeExpression(value, i);
					}
					else if (String.instancehelper_equals(qName, "select"))
					{
						string value = attributeList.getValue(i);
						select = makeExpression(value, i);
					}
					else
					{
						checkUnknownAttribute(attributeList.getNodeName(i));
					}
					i++;
				}
				// Both absence checks run after the loop, so when both attributes are missing,
				// each is reported by its own name.
				if (root == null)
				{
					reportAbsence("root");
				}
				if (select == null)
				{
					reportAbsence("select");
				}
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(8, "saxon:tabulate", getPackageData().getLocalLicenseId());
			root = typeCheck("root", root);
			select = typeCheck("select", select);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// root is passed first and select second, both as validate left them.
			return new TabulateMaps(root, select);
		}
	}
}
