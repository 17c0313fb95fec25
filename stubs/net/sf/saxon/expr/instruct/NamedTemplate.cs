// Stand-in for the base engine's NamedTemplate: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class NamedTemplate : net.sf.saxon.expr.instruct.Actor
	{
		public virtual net.sf.saxon.type.ItemType getRequiredContextItemType()
		{
			throw new net.sf.saxon.trans.XPathException("NamedTemplate.getRequiredContextItemType is not available in the engine stand-in");
		}

		public virtual bool isAbsentFocus()
		{
			throw new net.sf.saxon.trans.XPathException("NamedTemplate.isAbsentFocus is not available in the engine stand-in");
		}
	}
}
