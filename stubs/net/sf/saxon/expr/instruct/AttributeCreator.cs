// Stand-in for the base engine's AttributeCreator: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class AttributeCreator : net.sf.saxon.expr.instruct.SimpleNodeConstructor, ValidatingInstruction
	{
		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCreator.getSchemaType is not available in the engine stand-in");
		}

		public virtual int getValidationAction()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCreator.getValidationAction is not available in the engine stand-in");
		}
	}
}
