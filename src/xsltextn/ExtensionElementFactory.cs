using java.lang;

namespace com.weldelia.xsltextn
{
	/// <summary>
	/// Supplies the class that compiles each extension element of one namespace; the
	/// configuration keeps one factory per namespace.
	/// </summary>
	public interface ExtensionElementFactory
	{
		// Returns null for a local name the factory does not know.
		Class getExtensionClass(string localname);
	}
}
