// Stand-in for the base engine's ISchemaCompiler: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface ISchemaCompiler
	{
	}
}
