// Stand-in for the Java class library's java.lang.reflect.InvocationTargetException.
namespace java.lang.reflect
{
	[global::System.Serializable]
	public class InvocationTargetException : ReflectiveOperationException
	{
		public InvocationTargetException()
		{
		}

		public InvocationTargetException(global::System.Exception target) : base(null, target)
		{
		}

		public InvocationTargetException(global::System.Exception target, string message) : base(message, target)
		{
		}

		protected InvocationTargetException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual global::System.Exception getTargetException()
		{
			return getCause();
		}
	}
}
