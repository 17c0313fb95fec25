// Stand-in for the runtime helper IKVM.Runtime.ByteCodeHelper: maps .NET exceptions to the Java
// exceptions they stand for, and looks up classes and members named by string at run time.
namespace IKVM.Runtime
{
	public static class ByteCodeHelper
	{
		public enum MapFlags
		{
			None = 0,
			NoRemapping = 1,
			NoRemap = 1,
			Unused = 2
		}

		// The Java exception that a .NET exception of the runtime stands for.
		private static global::System.Exception remap(global::System.Exception e)
		{
			switch (e)
			{
				case global::java.lang.Throwable:
					return e;
				case global::System.NullReferenceException:
					return new global::java.lang.NullPointerException(e.Message, e);
				case global::System.InvalidCastException:
					return new global::java.lang.ClassCastException(e.Message, e);
				case global::System.IndexOutOfRangeException:
					return new global::java.lang.ArrayIndexOutOfBoundsException(e.Message, e);
				case global::System.ArgumentOutOfRangeException:
					return new global::java.lang.IndexOutOfBoundsException(e.Message, e);
				case global::System.DivideByZeroException:
					return new global::java.lang.ArithmeticException("/ by zero", e);
				case global::System.OverflowException:
					return new global::java.lang.ArithmeticException(e.Message, e);
				case global::System.InsufficientExecutionStackException:
					return new global::java.lang.StackOverflowError(e.Message, e);
				case global::System.OutOfMemoryException:
					return new global::java.lang.OutOfMemoryError(e.Message, e);
				case global::System.Threading.ThreadInterruptedException:
					return new global::java.lang.InterruptedException(e.Message, e);
				case global::System.IO.FileNotFoundException:
					return new global::java.io.FileNotFoundException(e.Message, e);
				case global::System.IO.IOException:
					return new global::java.io.IOException(e.Message, e);
				case global::System.NotSupportedException:
					return new global::java.lang.UnsupportedOperationException(e.Message, e);
				case global::System.Security.SecurityException:
					return new global::java.lang.SecurityException(e.Message, e);
				case global::System.ArgumentException:
					return new global::java.lang.IllegalArgumentException(e.Message, e);
				case global::System.InvalidOperationException:
					return new global::java.lang.IllegalStateException(e.Message, e);
				default:
					return e;
			}
		}

		// The exception as a T (after mapping, unless told not to map), or null when it is not a T.
		public static T MapException<T>(global::System.Exception e, MapFlags flags) where T : global::System.Exception
		{
			global::System.Exception mapped = (flags & MapFlags.NoRemapping) != 0 ? e : remap(e);
			return mapped as T;
		}

		public static global::System.Exception DynamicMapException(global::System.Exception e, MapFlags flags, global::java.lang.Class type)
		{
			global::System.Exception mapped = (flags & MapFlags.NoRemapping) != 0 ? e : remap(e);
			return type != null && type.isInstance(mapped) ? mapped : null;
		}

		public static global::java.lang.Class DynamicClassLiteral(string name, global::ikvm.@internal.CallerID callerID)
		{
			// callerID is ignored and the name goes to Class.forName. IKVM itself resolves the
			// name through the caller's class loader.
			return global::java.lang.Class.forName(name);
		}

		public static object DynamicCast(object obj, global::java.lang.Class type)
		{
			if (obj != null && !type.isInstance(obj))
			{
				throw new global::java.lang.ClassCastException(obj.GetType().FullName + " cannot be cast to " + type.getName());
			}
			return obj;
		}

		public static object DynamicCast(object obj, global::System.RuntimeTypeHandle context, string className)
		{
			return obj == null ? null : DynamicCast(obj, global::java.lang.Class.forName(className));
		}

		public static bool DynamicInstanceOf(object obj, global::java.lang.Class type)
		{
			return obj != null && type.isInstance(obj);
		}

		public static void arraycopy(object src, int srcPos, object dest, int destPos, int length)
		{
			global::java.lang.System.arraycopy(src, srcPos, dest, destPos, length);
		}

		public static long d2l(double d)
		{
			if (double.IsNaN(d))
			{
				return 0;
			}
			if (d >= long.MaxValue)
			{
				return long.MaxValue;
			}
			if (d <= long.MinValue)
			{
				return long.MinValue;
			}
			return (long)d;
		}

		public static int d2i(double d)
		{
			if (double.IsNaN(d))
			{
				return 0;
			}
			if (d >= int.MaxValue)
			{
				return int.MaxValue;
			}
			if (d <= int.MinValue)
			{
				return int.MinValue;
			}
			return (int)d;
		}

		public static long f2l(float f)
		{
			return d2l(f);
		}

		public static int f2i(float f)
		{
			return d2i(f);
		}

		// A delegate of type T calling the member named by a Java class name, member name and signature.
		// kind is the Java method handle kind: 5 and 9 call an instance member, 6 a static one, 8 a
		// constructor.
		public static T DynamicBinderMemberLookup<T>(int kind, string clazz, string name, string sig, global::ikvm.@internal.CallerID callerID) where T : global::System.Delegate
		{
			global::System.Type type = global::java.lang.Class.forName(clazz);
			global::System.Reflection.MethodInfo invoke = typeof(T).GetMethod("Invoke");
			global::System.Reflection.ParameterInfo[] ps = invoke.GetParameters();
			if (kind == 2)
			{
				// getstatic: a delegate reading the public static field or property of that name.
				global::System.Reflection.MemberInfo field = (global::System.Reflection.MemberInfo)type.GetField(name) ?? type.GetProperty(name);
				if (field == null)
				{
					throw new global::java.lang.NoSuchFieldError(clazz + "." + name);
				}
				global::System.Linq.Expressions.Expression read = global::System.Linq.Expressions.Expression.MakeMemberAccess(null, field);
				return global::System.Linq.Expressions.Expression.Lambda<T>(global::System.Linq.Expressions.Expression.Convert(read, typeof(T).GetMethod("Invoke").ReturnType)).Compile();
			}
			// Kinds other than 2 are all looked up as methods here.
			bool instance = kind == 5 || kind == 7 || kind == 9;
			int argc = ps.Length - (instance ? 1 : 0);
			global::System.Reflection.MethodBase member = null;
			if (kind == 8)
			{
				// The member is chosen by parameter count alone. sig is used only in the error
				// message, so overloads with the same count are not told apart, unlike IKVM, which
				// resolves by signature.
				member = global::System.Linq.Enumerable.FirstOrDefault(type.GetConstructors(), c => c.GetParameters().Length == argc);
			}
			else
			{
				foreach (global::System.Type t in global::System.Linq.Enumerable.Prepend(type.GetInterfaces(), type))
				{
					member = global::System.Linq.Enumerable.FirstOrDefault(t.GetMethods(), m => m.Name == name && m.GetParameters().Length == argc && m.IsStatic == !instance);
					if (member != null)
					{
						break;
					}
				}
			}
			if (member == null)
			{
				throw new global::java.lang.NoSuchMethodError(clazz + "." + name + sig);
			}
			global::System.Linq.Expressions.ParameterExpression[] parameters = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(ps, p => global::System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name)));
			global::System.Linq.Expressions.Expression args = global::System.Linq.Expressions.Expression.NewArrayInit(typeof(object), global::System.Linq.Enumerable.Select(parameters, p => (global::System.Linq.Expressions.Expression)global::System.Linq.Expressions.Expression.Convert(p, typeof(object))));
			global::System.Linq.Expressions.Expression call = global::System.Linq.Expressions.Expression.Call(typeof(ByteCodeHelper).GetMethod(nameof(invokeMember), global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Static), global::System.Linq.Expressions.Expression.Constant(member, typeof(global::System.Reflection.MethodBase)), global::System.Linq.Expressions.Expression.Constant(instance), args);
			global::System.Linq.Expressions.Expression body = invoke.ReturnType == typeof(void) ? call : global::System.Linq.Expressions.Expression.Convert(call, invoke.ReturnType);
			return global::System.Linq.Expressions.Expression.Lambda<T>(body, parameters).Compile();
		}

		private static object invokeMember(global::System.Reflection.MethodBase member, bool instance, object[] args)
		{
			try
			{
				if (member is global::System.Reflection.ConstructorInfo ctor)
				{
					return ctor.Invoke(args);
				}
				object target = instance ? args[0] : null;
				object[] rest = instance ? global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Skip(args, 1)) : args;
				return member.Invoke(target, rest);
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
