// Stand-in for the base engine's SchemaComponentVisitor: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface SchemaComponentVisitor
	{
		void visitSchemaComponent(SchemaComponent component);
	}
}
