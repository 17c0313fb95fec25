/*
 * Implements saxon:rename, which takes no body and compiles to a RenameExpression. Its inputs are
 * the select expression and the required to expression. Both are built in prepareAttributes and
 * type-checked in validate, which also runs the saxon:update containment check; compile then
 * passes them on.
 */
using com.weldelia.ee.update;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;


namespace com.weldelia.ee.xtupdate
{
	public class SaxonRename : StyleElement
	{
		private Expression select;

		/// <summary>
		/// Expression from the to attribute that yields the new name.
		/// </summary>
		private Expression newName;

		public SaxonRename()
		{
		}

		public override bool isInstruction()
		{
			return true;
		}

		protected internal override bool mayContainSequenceConstructor()
		{
			// Returns false: the instruction takes no content, since the target and the new name
			// both come from attributes.
			return false;
		}

		protected internal override void prepareAttributes()
		{
			string selectAtt = null;
			string toAtt = null;
			AttributeCollection attributeList = getAttributeList();
			for (int i = 0; i < attributeList.getLength(); i++)
			{
				string qName = attributeList.getQName(i);
				if (qName == "select")
				{
					selectAtt = attributeList.getValue(i);
					select = makeExpression(selectAtt, i);
				}
				else if (qName == "to")
				{
					toAtt = attributeList.getValue(i);
					newName = makeExpression(toAtt, i);
				}
				else
				{
					checkUnknownAttribute(attributeList.getNodeName(i));
				}
			}
			if (selectAtt == null)
			{
				select = new ContextItemExpression();
				select.setLocation(allocateLocation());
			}
			if (toAtt == null)
			{
				// The to attribute is mandatory; when it is absent, reportAbsence is called and
				// newName is left unset.
				reportAbsence("to");
			}
		}

		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(2, "saxon:rename", getPackageData().getLocalLicenseId());
			select = typeCheck("select", select);
			newName = typeCheck("to", newName);
			SaxonUpdate.checkContainment(this);
		}

		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// Hands over this element's in-scope namespaces and default XPath namespace, which are
			// the namespace context the to expression was written in.
			return new RenameExpression(select, newName, new InscopeNamespaceResolver(this), getDefaultXPathNamespace());
		}
	}
}
