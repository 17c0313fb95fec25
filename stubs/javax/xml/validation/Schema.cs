// Stand-in for the Java class library's javax.xml.validation.Schema, which some of these files import
// without naming.
namespace javax.xml.validation
{
	public abstract class Schema : java.lang.Object
	{
	}
}
