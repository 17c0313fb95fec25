// Stand-in for the Java class library's java.io.ObjectOutputStream; objects are serialized by .NET
// here, so only the hook these files call is kept.
namespace java.io
{
	public class ObjectOutputStream : OutputStream
	{
		private readonly OutputStream output;

		public ObjectOutputStream(OutputStream output)
		{
			this.output = output;
		}

		public virtual void defaultWriteObject()
		{
		}

		public override void write(int b)
		{
			output.write(b);
		}
	}
}
