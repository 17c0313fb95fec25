// Stand-in for the Java class library's java.lang.Number.
namespace java.lang
{
	[global::System.Serializable]
	public abstract class Number : Object, java.io.Serializable.__Interface
	{
		public abstract int intValue();

		/// <summary>
		/// Abstract in Java; this stub falls back to intValue.
		/// </summary>
		public virtual long longValue()
		{
			return intValue();
		}

		public virtual float floatValue()
		{
			return longValue();
		}

		public virtual double doubleValue()
		{
			return longValue();
		}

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
