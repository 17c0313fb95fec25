namespace com.weldelia.sdoc
{
	using SchemaCompiler = com.weldelia.schema.SchemaCompiler;
	using SchemaException = net.sf.saxon.type.SchemaException;

	/// <summary>
	/// Base class for schema elements whose content may consist only of an annotation.
	/// </summary>
	public abstract class AnnotationParent : SchemaElement
    {
		public AnnotationParent() : base()
		{
		}

        /// <summary>
        /// Extra validation: checks that the only child element, if any, is an xsd:annotation.
        /// </summary>
        public override void validate(SchemaCompiler compiler)
        {
            // Replaces the inherited content check; no other child element is accepted.
            checkOnlyChildIsAnnotation();
        }
    }

}
