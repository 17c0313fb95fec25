/*
 * A schema element whose attribute preparation and both validation passes do nothing, so its
 * subtree passes unchecked.
 */
using net.sf.saxon.trans;
namespace com.weldelia.ee.schema.sdoc
{
	public class UnknownElement : SchemaElement
	{
		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		public override void prepareAttributes()
		{
		}

		public override void validateSubtree(SchemaCompiler compiler)
		{
		}

		public override void validate(SchemaCompiler compiler)
		{
		}

		public UnknownElement()
			: base()
		{
		}
	}
}
