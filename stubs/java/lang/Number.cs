// Stand-in for the Java class library's java.lang.Number.
namespace java.lang
{
	[global::System.Serializable]
	public abstract class Number : Object, java.io.Serializable.__Interface
	{
		public abstract int intValue();

		public abstract long longValue();

		public abstract float floatValue();

		public abstract double doubleValue();

		public virtual short shortValue()
		{
			return (short)intValue();
		}

		public virtual byte byteValue()
		{
			return (byte)intValue();
		}
	}
}
