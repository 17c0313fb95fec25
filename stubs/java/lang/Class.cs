// Stand-in for the Java class library's java.lang.Class: a wrapper of a .NET type, named as Java names it.
namespace java.lang
{
	public sealed class Class : Object
	{
		private static readonly global::System.Collections.Concurrent.ConcurrentDictionary<global::System.Type, Class> classes = new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.Type, Class>();

		private readonly global::System.Type type;

		private Class(global::System.Type type)
		{
			this.type = type;
		}

		public static Class of(global::System.Type type)
		{
			return classes.GetOrAdd(type, t => new Class(t));
		}

		public static implicit operator global::System.Type(Class c)
		{
			return c?.type;
		}

		public string getName()
		{
			return type == typeof(string) ? "java.lang.String" : type.FullName.Replace('+', '$');
		}

		public override string toString()
		{
			return (type.IsInterface ? "interface " : "class ") + getName();
		}
	}
}
