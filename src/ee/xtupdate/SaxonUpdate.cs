/*
 * Implements saxon:update and the placement rule that its child update instructions share. compile
 * makes a copy-for-update of each node chosen by select, then runs the element's body against each
 * copy through a CopyModifyExpression. checkContainment is called from validate in saxon:insert,
 * saxon:rename and saxon:replace.
 */
using com.weldelia.ee.update;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;


namespace com.weldelia.ee.xtupdate
{
	public class SaxonUpdate : StyleElement
	{
		private Expression select;

		public SaxonUpdate()
		{
		}

		/// <summary>
		/// Walks up the parent chain from child and stops with success at the first saxon:update.
		/// The walk passes only through xsl:if, xsl:choose, xsl:when, xsl:otherwise and
		/// xsl:for-each. For example, insert inside if inside update passes, while insert directly
		/// inside an xsl:variable raises the compile error.
		/// </summary>
		public static void checkContainment(StyleElement child)
		{
			object ancestor = child;
			do
			{
				ancestor = ((NodeInfo)ancestor).getParent();
				if (ancestor is SaxonUpdate)
				{
					return;
				}
			}
			while (ancestor is XSLIf || ancestor is XSLChoose || ancestor is XSLWhen || ancestor is XSLOtherwise || ancestor is XSLForEach);
			child.compileError("The " + child.getDisplayName() + " instruction must be contained within saxon:update; only xsl:if, xsl:choose, and xsl:for-each may intervene");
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
			string selectAtt = null;
			AttributeCollection attributeList = getAttributeList();
			for (int i = 0; i < attributeList.getLength(); i++)
			{
				string qName = attributeList.getQName(i);
				if (qName == "select")
				{
					selectAtt = attributeList.getValue(i);
					select = makeExpression(selectAtt, i);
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
		}

		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(2, "saxon:modify", getPackageData().getLocalLicenseId());
			select = typeCheck("select", select);
		}

		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			Expression expression = compileSequenceConstructor(exec, decl, true);
			// An empty body still needs an expression, so it becomes the empty sequence and
			// CopyModifyExpression never receives null.
			if (expression == null)
			{
				expression = Literal.makeEmptySequence();
			}
			// The modification targets the context item, which the ForEach below binds to each
			// copy in turn.
			CopyModifyExpression copyModifyExpression = new CopyModifyExpression(expression, new ContextItemExpression(), 4);
			CopyOf copyOf = new CopyOf(select, true, 4, null, false);
			copyOf.setCopyForUpdate(true);
			return new ForEach(copyOf, copyModifyExpression);
		}
	}
}
