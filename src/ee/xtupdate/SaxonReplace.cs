/*
 * Implements saxon:replace. The select attribute picks the node to replace and defaults to the
 * context item. The element's body supplies the replacement content. validate type-checks select
 * and requires an enclosing saxon:update, and compile wraps the two in a ReplaceNodeExpression.
 */
using com.weldelia.ee.update;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;


namespace com.weldelia.ee.xtupdate
{
	public class SaxonReplace : StyleElement
	{
		private Expression select;

		public SaxonReplace()
		{
		}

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
			string text = null;
			AttributeCollection attributeList = getAttributeList();
			for (int i = 0; i < attributeList.getLength(); i++)
			{
				string qName = attributeList.getQName(i);
				if (qName == "select")
				{
					text = attributeList.getValue(i);
					select = makeExpression(text, i);
				}
				else
				{
					checkUnknownAttribute(attributeList.getNodeName(i));
				}
			}
			if (text == null)
			{
				// Without select, the node replaced is the context item, for example the current
				// node of an enclosing xsl:for-each.
				select = new ContextItemExpression();
				select.setLocation(allocateLocation());
			}
		}

		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(2, "saxon:replace", getPackageData().getLocalLicenseId());
			select = typeCheck("select", select);
			SaxonUpdate.checkContainment(this);
		}

		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// The body is compiled into the sequence that takes the selected node's place.
			Expression expression = compileSequenceConstructor(exec, decl, false);
			return new ReplaceNodeExpression(select, expression, 3);
		}
	}
}
