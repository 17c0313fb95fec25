// Stand-in for the Java class library's java.lang.reflect.Method: a wrapper of a .NET method.
namespace java.lang.reflect
{
	public sealed class Method : AccessibleObject
	{
		private readonly global::System.Reflection.MethodInfo method;

		internal Method(global::System.Reflection.MethodInfo method)
		{
			this.method = method;
		}

		public string getName()
		{
			return method.Name;
		}

		public int getModifiers()
		{
			return Modifier.of(method);
		}

		public global::java.lang.Class getReturnType()
		{
			return global::java.lang.Class.of(method.ReturnType);
		}

		public global::java.lang.Class[] getParameterTypes()
		{
			return Modifier.classes(method.GetParameters());
		}

		public int getParameterCount()
		{
			return method.GetParameters().Length;
		}

		// The .NET types of these files carry no Java generic signatures, so the generic types are the
		// plain classes.
		public Type getGenericReturnType()
		{
			return getReturnType();
		}

		public Type[] getGenericParameterTypes()
		{
			return getParameterTypes();
		}

		public bool isSynthetic()
		{
			return method.IsDefined(typeof(global::System.Runtime.CompilerServices.CompilerGeneratedAttribute), false);
		}

		public global::java.lang.Class getDeclaringClass()
		{
			return global::java.lang.Class.of(method.DeclaringType);
		}

		public object invoke(object obj, params object[] args)
		{
			try
			{
				return method.Invoke(obj, args);
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				throw new InvocationTargetException(e.InnerException);
			}
		}
	}
}
