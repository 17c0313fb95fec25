using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// A reference by name to a schema component, resolved when the schema is compiled.
	/// </summary>
	public interface ComponentReference : Location
	{
		StructuredQName getTargetComponentName();

		int getSymbolSpace();

		void tryToResolve(SchemaCompiler compiler);

		bool isResolved();

		bool isDangling();

		SchemaComponent getTarget();
	}
}
