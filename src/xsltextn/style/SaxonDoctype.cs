/*
 * Defines an instruction that takes no attributes and wraps the expression compiled from its child
 * instructions in a Doctype.
 */
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.style;

namespace com.weldelia.xsltextn.style
{
	public class SaxonDoctype : StyleElement
	{
		public SaxonDoctype()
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
				// Every attribute goes to checkUnknownAttribute, because the element defines none
				// of its own.
				while (i < attributeList.getLength())
				{
					checkUnknownAttribute(attributeList.getNodeName(i));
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
			getConfiguration().checkLicensedFeature(8, "saxon:doctype", getPackageData().getLocalLicenseId());
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			Expression expression = compileSequenceConstructor(exec, decl, true);
			// Empty content can leave the expression null, so an empty sequence literal is used
			// instead, giving Doctype a non-null child in every case.
			if (expression == null)
			{
				expression = Literal.makeEmptySequence();
			}
			return new Doctype(expression);
		}
	}
}
