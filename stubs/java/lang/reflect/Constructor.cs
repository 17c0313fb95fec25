// Stand-in for the Java class library's java.lang.reflect.Constructor: a wrapper of a .NET
// constructor.
namespace java.lang.reflect
{
	public sealed class Constructor : AccessibleObject
	{
		private readonly global::System.Reflection.ConstructorInfo constructor;

		internal Constructor(global::System.Reflection.ConstructorInfo constructor)
		{
			this.constructor = constructor;
		}

		public int getModifiers()
		{
			return Modifier.of(constructor);
		}

		public global::java.lang.Class[] getParameterTypes()
		{
			return Modifier.classes(constructor.GetParameters());
		}

		public object newInstance(params object[] args)
		{
			try
			{
				// Bad arguments raise .NET exceptions, not Java's IllegalArgumentException.
				return constructor.Invoke(args);
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				throw new InvocationTargetException(e.InnerException);
			}
		}

		public object newInstance(object[] args, global::ikvm.@internal.CallerID callerID)
		{
			return newInstance(args);
		}
	}
}
