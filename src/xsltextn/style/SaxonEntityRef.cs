/*
 * Defines an instruction that writes its required name attribute as an entity reference, wrapped
 * in an ampersand and a semicolon, as text with output escaping disabled.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.style;

namespace com.weldelia.xsltextn.style
{
	public class SaxonEntityRef : StyleElement
	{
		/// <summary>
		/// Holds the name attribute with surrounding whitespace trimmed. It stays null until
		/// prepareAttributes finds the attribute, and that null is what the absence check tests.
		/// </summary>
		internal string nameAttribute;

		public SaxonEntityRef()
		{
		}

		public override bool isInstruction()
		{
			return true;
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
					if (String.instancehelper_equals(qName, "name"))
					{
						SaxonEntityRef saxonEntityRef = this;
						string value = attributeList.getValue(i);
						CharSequence charSequence = CharSequence.Cast(value);
						// Trimming turns a value of " lt " into "lt", so no spaces end up inside
						// the generated reference.
						saxonEntityRef.nameAttribute = net.sf.saxon.value.Whitespace.trim(charSequence);
					}
					else
					{
						checkUnknownAttribute(attributeList.getNodeName(i));
					}
					i++;
				}
				if (nameAttribute == null)
				{
					reportAbsence("name");
				}
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void validate(ComponentDeclaration decl)
		{
			// The element must have no content, because its whole output comes from nameAttribute.
			checkEmpty();
			getConfiguration().checkLicensedFeature(8, "saxon:entity-ref", getPackageData().getLocalLicenseId());
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// For example, name "nbsp" gives the text "&nbsp;".
			string entityText = new StringBuilder().append('&').append(nameAttribute).append(';').toString();
			CharSequence charSequence = CharSequence.Cast(entityText);
			// Output escaping is disabled, so the ampersand is written as-is rather than as
			// "&amp;".
			return new ValueOf(new StringLiteral(charSequence), true, false);
		}
	}
}
