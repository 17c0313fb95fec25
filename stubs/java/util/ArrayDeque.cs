// Stand-in for the Java class library's java.util.ArrayDeque, sharing the LinkedList stand-in's work.
namespace java.util
{
	[global::System.Serializable]
	public class ArrayDeque : LinkedList
	{
		public ArrayDeque()
		{
		}

		public ArrayDeque(int capacity)
		{
		}
	}
}
