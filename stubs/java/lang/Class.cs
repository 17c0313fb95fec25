// Stand-in for the Java class library's java.lang.Class: a wrapper of a .NET type, named as Java names it.
namespace java.lang
{
	public sealed class Class : Object, reflect.Type
	{
		private static readonly global::System.Collections.Concurrent.ConcurrentDictionary<global::System.Type, Class> classes = new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.Type, Class>();

		private const global::System.Reflection.BindingFlags AllMembers = global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic;

		private readonly global::System.Type type;

		private Class(global::System.Type type)
		{
			this.type = type;
		}

		public static Class of(global::System.Type type)
		{
			if (type == typeof(String))
			{
				type = typeof(string);
			}
			return classes.GetOrAdd(type, t => new Class(t));
		}

		public static implicit operator global::System.Type(Class c)
		{
			return c?.type;
		}

		// The files pass typeof(T) where a java.lang.Class is expected, as the class literal T.class.
		public static implicit operator Class(global::System.Type t)
		{
			return t == null ? null : of(t);
		}

		// Classes are interned by of(), so two of them are the same class when they are the same
		// object; this also keeps Class == Class from choosing between the two conversions above.
		public static bool operator ==(Class a, Class b)
		{
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Class a, Class b)
		{
			return !ReferenceEquals(a, b);
		}

		public string getName()
		{
			if (type.IsArray)
			{
				return "[" + descriptor(type.GetElementType());
			}
			if (type.IsPrimitive || type == typeof(void))
			{
				return primitiveName(type);
			}
			return type == typeof(string) ? "java.lang.String" : type == typeof(object) ? "java.lang.Object" : type.FullName.Replace('+', '$');
		}

		private static string primitiveName(global::System.Type t)
		{
			return t == typeof(int) ? "int" : t == typeof(long) ? "long" : t == typeof(bool) ? "boolean" : t == typeof(double) ? "double"
				: t == typeof(float) ? "float" : t == typeof(short) ? "short" : t == typeof(char) ? "char" : t == typeof(void) ? "void" : "byte";
		}

		private static string descriptor(global::System.Type t)
		{
			if (t.IsArray)
			{
				return "[" + descriptor(t.GetElementType());
			}
			if (t.IsPrimitive)
			{
				return t == typeof(long) ? "J" : t == typeof(bool) ? "Z" : primitiveName(t).Substring(0, 1).ToUpperInvariant();
			}
			return "L" + of(t).getName() + ";";
		}

		// The class of the given Java name: a type of this assembly, or of a loaded assembly.
		public static Class forName(string name)
		{
			global::System.Type t = findType(name);
			if (t == null)
			{
				throw new ClassNotFoundException(name);
			}
			return of(t);
		}

		/// <summary>
		/// The initialize and loader arguments are ignored; Java loads through the given loader and
		/// runs static initializers when initialize is true.
		/// </summary>
		public static Class forName(string name, bool initialize, ClassLoader loader)
		{
			return forName(name);
		}

		public static Class forName(string name, ikvm.@internal.CallerID callerID)
		{
			return forName(name);
		}

		public static Class forName(string name, bool initialize, ClassLoader loader, ikvm.@internal.CallerID callerID)
		{
			return forName(name);
		}

		private static global::System.Type findType(string name)
		{
			switch (name)
			{
				case "java.lang.String":
					return typeof(string);
				case "java.lang.Object":
					return typeof(object);
			}
			string dotnet = name.Replace('$', '+');
			global::System.Type t = typeof(Class).Assembly.GetType(dotnet);
			if (t != null)
			{
				return t;
			}
			foreach (global::System.Reflection.Assembly a in global::System.AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(dotnet);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

		public string getSimpleName()
		{
			if (type.IsArray)
			{
				return of(type.GetElementType()).getSimpleName() + "[]";
			}
			string name = getName();
			return name.Substring(global::System.Math.Max(name.LastIndexOf('.'), name.LastIndexOf('$')) + 1);
		}

		public string getTypeName()
		{
			return type.IsArray ? of(type.GetElementType()).getTypeName() + "[]" : getName();
		}

		public string getCanonicalName()
		{
			return getTypeName().Replace('$', '.');
		}

		public bool isInstance(object obj)
		{
			return obj != null && isAssignableFrom(of(obj.GetType()));
		}

		public bool isAssignableFrom(Class other)
		{
			if (type == typeof(object))
			{
				return !other.type.IsPrimitive;
			}
			return type.IsAssignableFrom(other.type)
				|| (type == typeof(CharSequence) && (other.type == typeof(string) || typeof(CharSequence.__Interface).IsAssignableFrom(other.type)))
				|| (type == typeof(Comparable) && other.type == typeof(string));
		}

		public object cast(object obj)
		{
			if (obj != null && !isInstance(obj))
			{
				throw new ClassCastException("Cannot cast " + of(obj.GetType()).getName() + " to " + getName());
			}
			return obj;
		}

		public bool isInterface()
		{
			return type.IsInterface;
		}

		public bool isArray()
		{
			return type.IsArray;
		}

		public bool isPrimitive()
		{
			return type.IsPrimitive || type == typeof(void);
		}

		public bool isEnum()
		{
			return type.IsSubclassOf(typeof(Enum));
		}

		public Class getComponentType()
		{
			return type.IsArray ? of(type.GetElementType()) : null;
		}

		public Class getSuperclass()
		{
			// A primitive or array gets its .NET base type here; Java gives null for a primitive
			// and Object for an array.
			return type.IsInterface || type.BaseType == null || type == typeof(Object) ? null : of(type.BaseType);
		}

		public Class[] getInterfaces()
		{
			return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(type.GetInterfaces(), of));
		}

		public int getModifiers()
		{
			int m = type.IsPublic || type.IsNestedPublic ? reflect.Modifier.PUBLIC : 0;
			if (type.IsAbstract && type.IsSealed)
			{
				return m | reflect.Modifier.STATIC;
			}
			m |= type.IsInterface ? reflect.Modifier.INTERFACE | reflect.Modifier.ABSTRACT : type.IsAbstract ? reflect.Modifier.ABSTRACT : 0;
			return m | (type.IsSealed ? reflect.Modifier.FINAL : 0);
		}

		// Assertions are off, as in a Java run without -ea.
		public bool desiredAssertionStatus()
		{
			return false;
		}

		public object newInstance()
		{
			// Non-public constructors are found and run too, where Java throws
			// IllegalAccessException for a nullary constructor it cannot reach.
			global::System.Reflection.ConstructorInfo ctor = type.GetConstructor(AllMembers & ~global::System.Reflection.BindingFlags.Static, null, global::System.Type.EmptyTypes, null);
			if (ctor == null || type.IsAbstract)
			{
				throw new InstantiationException(getName());
			}
			try
			{
				return ctor.Invoke(null);
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		public object newInstance(ikvm.@internal.CallerID callerID)
		{
			return newInstance();
		}

		public reflect.Method getMethod(string name, params Class[] parameterTypes)
		{
			global::System.Reflection.MethodInfo m = type.GetMethod(name, global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public, null, types(parameterTypes), null);
			if (m == null)
			{
				throw new NoSuchMethodException(getName() + "." + name);
			}
			return new reflect.Method(m);
		}

		public reflect.Method getMethod(string name, Class[] parameterTypes, ikvm.@internal.CallerID callerID)
		{
			return getMethod(name, parameterTypes);
		}

		public reflect.Method getDeclaredMethod(string name, params Class[] parameterTypes)
		{
			global::System.Reflection.MethodInfo m = type.GetMethod(name, AllMembers | global::System.Reflection.BindingFlags.DeclaredOnly, null, types(parameterTypes), null);
			if (m == null)
			{
				throw new NoSuchMethodException(getName() + "." + name);
			}
			return new reflect.Method(m);
		}

		public reflect.Method[] getMethods(ikvm.@internal.CallerID callerID)
		{
			return getMethods();
		}

		public reflect.Method[] getMethods()
		{
			return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(type.GetMethods(), m => new reflect.Method(m)));
		}

		public reflect.Constructor getConstructor(params Class[] parameterTypes)
		{
			global::System.Reflection.ConstructorInfo c = type.GetConstructor(types(parameterTypes));
			if (c == null)
			{
				throw new NoSuchMethodException(getName() + ".<init>");
			}
			return new reflect.Constructor(c);
		}

		public reflect.Constructor getConstructor(Class[] parameterTypes, ikvm.@internal.CallerID callerID)
		{
			return getConstructor(parameterTypes);
		}

		public reflect.Constructor getDeclaredConstructor(params Class[] parameterTypes)
		{
			global::System.Reflection.ConstructorInfo c = type.GetConstructor(AllMembers & ~global::System.Reflection.BindingFlags.Static, null, types(parameterTypes), null);
			if (c == null)
			{
				throw new NoSuchMethodException(getName() + ".<init>");
			}
			return new reflect.Constructor(c);
		}

		public reflect.Constructor[] getConstructors()
		{
			return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(type.GetConstructors(), c => new reflect.Constructor(c)));
		}

		public reflect.Field getField(string name)
		{
			global::System.Reflection.FieldInfo f = type.GetField(name, global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public);
			if (f == null)
			{
				throw new NoSuchFieldException(name);
			}
			return new reflect.Field(f);
		}

		public reflect.Field getField(string name, ikvm.@internal.CallerID callerID)
		{
			return getField(name);
		}

		public reflect.Field getDeclaredField(string name)
		{
			global::System.Reflection.FieldInfo f = type.GetField(name, AllMembers | global::System.Reflection.BindingFlags.DeclaredOnly);
			if (f == null)
			{
				throw new NoSuchFieldException(name);
			}
			return new reflect.Field(f);
		}

		private static global::System.Type[] types(Class[] classes)
		{
			return classes == null ? global::System.Type.EmptyTypes : global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(classes, c => c.type));
		}

		public ClassLoader getClassLoader()
		{
			// Always the system loader; Java gives null for classes of the bootstrap loader, such
			// as String.
			return ClassLoader.getSystemClassLoader();
		}

		public java.io.InputStream getResourceAsStream(string name)
		{
			return getClassLoader().getResourceAsStream(name.StartsWith("/") ? name.Substring(1) : (type.Namespace ?? "").Replace('.', '/') + "/" + name);
		}

		public java.security.ProtectionDomain getProtectionDomain()
		{
			return new java.security.ProtectionDomain(type.Assembly);
		}

		public override string toString()
		{
			// Primitives print as "class int" here; Java prints just the name.
			return (type.IsInterface ? "interface " : "class ") + getName();
		}
	}
}
