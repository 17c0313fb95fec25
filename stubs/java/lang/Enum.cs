// Stand-in for the Java class library's java.lang.Enum: the base of the decompiled enum classes.
namespace java.lang
{
	[global::System.Serializable]
	public abstract class Enum : Object, Comparable, java.io.Serializable.__Interface
	{
		private readonly string _name;
		private readonly int _ordinal;

		protected Enum(string name, int ordinal)
		{
			_name = name;
			_ordinal = ordinal;
		}

		public string name()
		{
			return _name;
		}

		public int ordinal()
		{
			return _ordinal;
		}

		public override string toString()
		{
			return _name;
		}

		public override sealed bool equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override sealed int hashCode()
		{
			return base.hashCode();
		}

		public int compareTo(object other)
		{
			return _ordinal - ((Enum)other)._ordinal;
		}

		public Class getDeclaringClass()
		{
			// A constant with its own body gives its subclass here; Java gives the enum type.
			return getClass();
		}

		public static Enum valueOf(Class enumType, string name)
		{
			global::System.Type t = enumType;
			foreach (global::System.Reflection.FieldInfo f in t.GetFields(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Static))
			{
				if (f.GetValue(null) is Enum e && e._name == name)
				{
					return e;
				}
			}
			throw new IllegalArgumentException("No enum constant " + enumType.getName() + "." + name);
		}
	}
}
