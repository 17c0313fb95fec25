/*
 * Implements the saxon:insert instruction: it reads the select and position attributes, compiles
 * the element's body as the content to insert, and builds an InsertExpression from them.
 * prepareAttributes must run before compile, because compile reads the positionAtt and select
 * values set there. validate type-checks select and requires the instruction to sit inside
 * saxon:update.
 */
using com.weldelia.ee.update;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.value;


namespace com.weldelia.ee.xtupdate
{
	public class SaxonInsert : StyleElement
	{
		/// <summary>
		/// Target node of the insertion; defaults to the context item when select is absent.
		/// </summary>
		private Expression select;

		/// <summary>
		/// Trimmed position keyword, set to last when the attribute is missing; compile turns it
		/// into a numeric code through interpretPosition.
		/// </summary>
		private string positionAtt;

		public SaxonInsert()
		{
		}

		/// <summary>
		/// Maps each of the four position keywords to the fixed code InsertExpression takes. Any
		/// other string, including null, falls to default and gives -1.
		/// </summary>
		private int interpretPosition(string pos)
		{
			switch (pos)
			{
				case "first":
					return 116;
				case "last":
					return 117;
				case "before":
					return 119;
				case "after":
					return 118;
				default:
					return -1;
			}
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
				else if (qName == "position")
				{
					object value = attributeList.getValue(i);
					// The value is trimmed first, so " last " is accepted as last.
					string position = Whitespace.trim(CharSequence.Cast(value));
					if (position != "after" && position != "before" && position != "first" && position != "last")
					{
						invalidAttribute("position", "after|before|first|last");
					}
					positionAtt = position;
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
			if (positionAtt == null)
			{
				// With no position attribute, content is inserted last.
				positionAtt = "last";
			}
		}

		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(2, "saxon:insert", getPackageData().getLocalLicenseId());
			select = typeCheck("select", select);
			SaxonUpdate.checkContainment(this);
		}

		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// The element's children supply the nodes to be inserted.
			Expression expression = compileSequenceConstructor(exec, decl, false);
			int @as = interpretPosition(positionAtt);
			return new InsertExpression(expression, select, @as, 3, true, true);
		}
	}
}
