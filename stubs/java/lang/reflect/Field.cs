// Stand-in for the Java class library's java.lang.reflect.Field: a wrapper of a .NET field.
namespace java.lang.reflect
{
	public sealed class Field : AccessibleObject
	{
		private readonly global::System.Reflection.FieldInfo field;

		internal Field(global::System.Reflection.FieldInfo field)
		{
			this.field = field;
		}

		public string getName()
		{
			return field.Name;
		}

		public global::java.lang.Class getType()
		{
			return global::java.lang.Class.of(field.FieldType);
		}

		public int getModifiers()
		{
			// Private and protected bits are never set, unlike Java.
			return (field.IsPublic ? Modifier.PUBLIC : 0) | (field.IsStatic ? Modifier.STATIC : 0) | (field.IsInitOnly ? Modifier.FINAL : 0);
		}

		public Type getGenericType()
		{
			return getType();
		}

		public void set(object obj, object value)
		{
			field.SetValue(obj, value);
		}

		public void set(object obj, object value, global::ikvm.@internal.CallerID callerID)
		{
			set(obj, value);
		}

		public object get(object obj)
		{
			return field.GetValue(obj);
		}
	}
}
