// Stand-in for the Java class library's java.io.ObjectInputStream; objects are deserialized by .NET
// here, so only the hook these files call is kept.
namespace java.io
{
	public class ObjectInputStream : InputStream
	{
		private readonly InputStream input;

		public ObjectInputStream(InputStream input)
		{
			this.input = input;
		}

		public virtual void defaultReadObject()
		{
		}

		public override int read()
		{
			return input.read();
		}
	}
}
