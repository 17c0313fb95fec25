// Stand-in for the bytecode library's commons.Method: a method name with its descriptor, made from
// a Java-style declaration ("void run (int)") or from a reflected method or constructor.
namespace org.objectweb.asm.commons
{
	public class Method : java.lang.Object
	{
		private readonly string name;

		private readonly string descriptor;

		public Method(string name, string descriptor)
		{
			this.name = name;
			this.descriptor = descriptor;
		}

		public Method(string name, org.objectweb.asm.Type returnType, org.objectweb.asm.Type[] argumentTypes) : this(name, org.objectweb.asm.Type.getMethodDescriptor(returnType, argumentTypes))
		{
		}

		public static Method getMethod(java.lang.reflect.Method m)
		{
			java.lang.Class[] parameters = m.getParameterTypes();
			org.objectweb.asm.Type[] args = new org.objectweb.asm.Type[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				args[i] = org.objectweb.asm.Type.getType(parameters[i]);
			}
			return new Method(m.getName(), org.objectweb.asm.Type.getType(m.getReturnType()), args);
		}

		public static Method getMethod(java.lang.reflect.Constructor c)
		{
			java.lang.Class[] parameters = c.getParameterTypes();
			org.objectweb.asm.Type[] args = new org.objectweb.asm.Type[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				args[i] = org.objectweb.asm.Type.getType(parameters[i]);
			}
			return new Method("<init>", org.objectweb.asm.Type.VOID_TYPE, args);
		}

		public static Method getMethod(string method)
		{
			return getMethod(method, false);
		}

		/// <summary>Reads "returnType name(argType, ...)"; a class name without a package is taken
		/// as java.lang, or as the default package when defaultPackage is true.</summary>
		public static Method getMethod(string method, bool defaultPackage)
		{
			// A declaration without a space or parentheses fails here with
			// ArgumentOutOfRangeException, where the library throws IllegalArgumentException.
			int space = method.IndexOf(' ');
			int open = method.IndexOf('(', space) + 1;
			int close = method.IndexOf(')', open);
			string returnType = method.Substring(0, space);
			string methodName = method.Substring(space + 1, open - 1 - (space + 1)).Trim();
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder("(");
			foreach (string arg in method.Substring(open, close - open).Split(','))
			{
				if (arg.Trim().Length > 0)
				{
					sb.Append(descriptorOf(arg.Trim(), defaultPackage));
				}
			}
			sb.Append(')').Append(descriptorOf(returnType, defaultPackage));
			return new Method(methodName, sb.ToString());
		}

		private static string descriptorOf(string type, bool defaultPackage)
		{
			string prefix = "";
			while (type.EndsWith("[]"))
			{
				prefix += "[";
				type = type.Substring(0, type.Length - 2);
			}
			switch (type)
			{
				case "void": return prefix + "V";
				case "boolean": return prefix + "Z";
				case "char": return prefix + "C";
				case "byte": return prefix + "B";
				case "short": return prefix + "S";
				case "int": return prefix + "I";
				case "float": return prefix + "F";
				case "long": return prefix + "J";
				case "double": return prefix + "D";
			}
			if (type.IndexOf('.') < 0 && !defaultPackage)
			{
				type = "java.lang." + type;
			}
			return prefix + "L" + type.Replace('.', '/') + ";";
		}

		public virtual string getName()
		{
			return name;
		}

		public virtual string getDescriptor()
		{
			return descriptor;
		}

		public virtual org.objectweb.asm.Type getReturnType()
		{
			return org.objectweb.asm.Type.getReturnType(descriptor);
		}

		public virtual org.objectweb.asm.Type[] getArgumentTypes()
		{
			return org.objectweb.asm.Type.getArgumentTypes(descriptor);
		}

		public override bool equals(object o)
		{
			return o is Method && ((Method)o).name == name && ((Method)o).descriptor == descriptor;
		}

		public override int hashCode()
		{
			return name.GetHashCode() ^ descriptor.GetHashCode();
		}

		public override string toString()
		{
			return name + descriptor;
		}
	}
}
