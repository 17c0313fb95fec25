// Stand-in for the base engine's ValidatingInstruction: the interface of the instructions that
// validate what they construct (copy, copy-of, attribute constructors).
namespace net.sf.saxon.expr.instruct
{
	public interface ValidatingInstruction
	{
		net.sf.saxon.type.SchemaType getSchemaType();

		int getValidationAction();

		net.sf.saxon.expr.parser.Location getLocation();

		net.sf.saxon.expr.PackageData getPackageData();
	}
}
