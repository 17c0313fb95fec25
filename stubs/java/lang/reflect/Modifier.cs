// Stand-in for the Java class library's java.lang.reflect.Modifier: the access flag bits.
namespace java.lang.reflect
{
	public class Modifier : global::java.lang.Object
	{
		public const int PUBLIC = 1;
		public const int PRIVATE = 2;
		public const int PROTECTED = 4;
		public const int STATIC = 8;
		public const int FINAL = 16;
		public const int INTERFACE = 512;
		public const int ABSTRACT = 1024;

		public static bool isStatic(int mod)
		{
			return (mod & STATIC) != 0;
		}

		public static bool isPublic(int mod)
		{
			return (mod & PUBLIC) != 0;
		}

		public static bool isAbstract(int mod)
		{
			return (mod & ABSTRACT) != 0;
		}

		internal static int of(global::System.Reflection.MethodBase m)
		{
			// Never sets FINAL, which Java's getModifiers gives final methods.
			return (m.IsPublic ? PUBLIC : 0) | (m.IsPrivate ? PRIVATE : 0) | (m.IsFamily ? PROTECTED : 0) | (m.IsStatic ? STATIC : 0) | (m.IsAbstract ? ABSTRACT : 0);
		}

		internal static global::java.lang.Class[] classes(global::System.Reflection.ParameterInfo[] parameters)
		{
			global::java.lang.Class[] result = new global::java.lang.Class[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				result[i] = global::java.lang.Class.of(parameters[i].ParameterType);
			}
			return result;
		}
	}
}
