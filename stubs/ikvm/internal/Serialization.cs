// Stand-in for the runtime helper ikvm.internal.Serialization: .NET serialization of a Java-style
// object, writing and reading its instance fields.
namespace ikvm.@internal
{
	public static class Serialization
	{
		private static global::System.Collections.Generic.IEnumerable<global::System.Reflection.FieldInfo> fields(object obj)
		{
			for (global::System.Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (global::System.Reflection.FieldInfo f in t.GetFields(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (!f.IsNotSerialized && !typeof(global::System.Exception).IsAssignableFrom(f.DeclaringType))
					{
						yield return f;
					}
				}
			}
		}

		public static void writeObject(object obj, global::System.Runtime.Serialization.SerializationInfo info)
		{
			foreach (global::System.Reflection.FieldInfo f in fields(obj))
			{
				info.AddValue(f.DeclaringType.FullName + "." + f.Name, f.GetValue(obj));
			}
		}

		public static void readObject(object obj, global::System.Runtime.Serialization.SerializationInfo info)
		{
			foreach (global::System.Reflection.FieldInfo f in fields(obj))
			{
				f.SetValue(obj, info.GetValue(f.DeclaringType.FullName + "." + f.Name, f.FieldType));
			}
		}
	}
}
