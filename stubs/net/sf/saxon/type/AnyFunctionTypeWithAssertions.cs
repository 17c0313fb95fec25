// Stand-in for the base engine's AnyFunctionTypeWithAssertions: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class AnyFunctionTypeWithAssertions : AnyFunctionType
	{
		public AnyFunctionTypeWithAssertions()
		{
		}

		public AnyFunctionTypeWithAssertions(net.sf.saxon.query.AnnotationList annotationList0)
		{
		}
	}
}
