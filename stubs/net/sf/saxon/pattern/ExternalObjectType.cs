// Stand-in for the base engine's ExternalObjectType: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class ExternalObjectType : java.lang.Object
	{
		public const int EXTERNAL_OBJECT_TYPE = 1;
	}
}
