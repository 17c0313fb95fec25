using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
namespace com.weldelia.ee.bytecode.util
{
	/// <summary>
	/// Interface for objects that emit message-building code.
	/// </summary>
	public interface MessageBuilder
	{
		void generateErrorMessage();
	}
}
