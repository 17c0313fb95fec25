/*
 * Base for schema elements whose validation is just the checkOnlyChildIsAnnotation check.
 */
namespace com.weldelia.ee.schema.sdoc
{
	public abstract class AnnotationParent : global::com.weldelia.ee.schema.sdoc.SchemaElement
	{
		public AnnotationParent()
		{
		}

		public override void validate(com.weldelia.ee.schema.SchemaCompiler compiler)
		{
			checkOnlyChildIsAnnotation();
		}
	}
}
