/*
 * Defines an extension instruction that compiles to a ReplaceValueExpression. It takes a select
 * target and a required to value. The standard style-element phases run in order: attributes
 * become expressions, those expressions are type-checked and licensed, and then the expression is
 * built.
 */
using com.weldelia.ee.update;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using java.lang;
namespace com.weldelia.ee.xtupdate
{
	/// <summary>
	/// Takes no child content; everything comes from its select and to attributes.
	/// </summary>
	public class SaxonChange : StyleElement
	{
		/// <summary>
		/// The nodes whose values are replaced; defaults to the context item.
		/// </summary>
		private Expression select;

		/// <summary>
		/// Expression giving the replacement value, from the required to attribute.
		/// </summary>
		private Expression newValue;

		public SaxonChange()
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

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		protected internal override void prepareAttributes()
		{
			// Attributes other than select and to are passed to checkUnknownAttribute.
			string selectAtt = null;
			string toAtt = null;
			AttributeCollection attributes = getAttributeList();
			int i = 0;
			while (true)
			{
				if (i >= attributes.getLength())
				{
					break;
				}
				string attName = attributes.getQName(i);
				if ("select" == attName)
				{
					selectAtt = attributes.getValue(i);
					select = makeExpression(selectAtt, i);
				}
				else if ("to" == attName)
				{
					toAtt = attributes.getValue(i);
					newValue = makeExpression(toAtt, i);
				}
				else
				{
					checkUnknownAttribute(attributes.getNodeName(i));
				}
				i++;
			}
			if (selectAtt == null)
			{
				// With no select, the instruction acts on the context item, with a location of its
				// own for diagnostics.
				select = new ContextItemExpression();
				select.setLocation(allocateLocation());
			}
			if (toAtt == null)
			{
				// A missing to is reported, and newValue stays null.
				reportAbsence("to");
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void validate(ComponentDeclaration decl)
		{
			// The license check runs before type-checking; containment rules are then checked by
			// SaxonUpdate.
			getConfiguration().checkLicensedFeature(2, "saxon:change", getPackageData().getLocalLicenseId());
			select = typeCheck("select", select);
			newValue = typeCheck("to", newValue);
			SaxonUpdate.checkContainment(this);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			return new ReplaceValueExpression(select, newValue);
		}
	}
}
