/*
 * Defines an extension instruction that compiles to a DeleteExpression over the nodes chosen by
 * select. Select defaults to the context item, is type-checked after a license check, and the
 * element must pass SaxonUpdate's containment check.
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
	/// Has no child content; the only attribute it accepts is select.
	/// </summary>
	public class SaxonDelete : StyleElement
	{
		/// <summary>
		/// The nodes to delete; set from select or, if that is absent, the context item.
		/// </summary>
		private Expression select;

		public SaxonDelete()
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
			// Any attribute other than select is passed to checkUnknownAttribute.
			string selectAtt = null;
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
				else
				{
					checkUnknownAttribute(attributes.getNodeName(i));
				}
				i++;
			}
			if (selectAtt == null)
			{
				// Without select, the instruction deletes the context item, with a location of its
				// own for diagnostics.
				select = new ContextItemExpression();
				select.setLocation(allocateLocation());
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void validate(ComponentDeclaration decl)
		{
			getConfiguration().checkLicensedFeature(2, "saxon:modify", getPackageData().getLocalLicenseId());
			// The type-checked expression replaces the parsed one before compile uses it.
			select = typeCheck("select", select);
			SaxonUpdate.checkContainment(this);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			return new DeleteExpression(select);
		}
	}
}
