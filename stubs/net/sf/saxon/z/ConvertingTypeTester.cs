// Stand-in for the base engine's ConvertingTypeTester: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class ConvertingTypeTester : java.lang.Object
	{
		public ConvertingTypeTester()
		{
		}

		public ConvertingTypeTester(object multiIndex0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1)
		{
		}
	}
}
