using net.sf.saxon.expr.parser;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// A schema component defined in a user-written schema: it goes through fixup, validation and
	/// elaboration when the schema is compiled.
	/// </summary>
	public interface UserSchemaComponent : net.sf.saxon.type.SchemaComponent, Location
	{
		bool fixup(SchemaCompiler compiler);

		bool validate(SchemaCompiler compiler);

		void elaborate(SchemaCompiler compiler);

		void lookForCycles(java.util.Stack references, SchemaCompiler compiler);
	}
}
