// Stand-in for the base engine's SchemaDeclaration: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface SchemaDeclaration
	{
		SchemaType getType();
	}
}
