// Stand-in for the Java class library's java.lang.CharSequence, as the compiler of these files shapes it:
// a value that holds a string, a StringBuilder or any object implementing CharSequence.__Interface.
namespace java.lang
{
	public struct CharSequence
	{
		public interface __Interface
		{
			int length();
			char charAt(int index);
			CharSequence subSequence(int start, int end);
			string toString();
		}

		// The held object; the compiler of these files assigns this field directly.
		public object __n419d09ce27d40ccf8a2fb2a7;

		public static CharSequence Cast(object obj)
		{
			CharSequence cs;
			cs.__n419d09ce27d40ccf8a2fb2a7 = obj is CharSequence other ? other.__n419d09ce27d40ccf8a2fb2a7 : obj;
			return cs;
		}

		public static bool IsInstance(object obj)
		{
			return obj is string || obj is __Interface || obj is CharSequence;
		}

		public object ToObject()
		{
			return __n419d09ce27d40ccf8a2fb2a7;
		}

		public static implicit operator CharSequence(string s)
		{
			return Cast(s);
		}

		// Any Java-style object the files hand over as a CharSequence: StringBuilder, the engine's
		// string buffers and the like.
		public static implicit operator CharSequence(Object obj)
		{
			return Cast(obj);
		}

		// Compares the held object with null or another object, as Java's == on a CharSequence does.
		public static bool operator ==(CharSequence a, object b)
		{
			return ReferenceEquals(a.__n419d09ce27d40ccf8a2fb2a7, b is CharSequence c ? c.__n419d09ce27d40ccf8a2fb2a7 : b);
		}

		public static bool operator !=(CharSequence a, object b)
		{
			return !(a == b);
		}

		public int length()
		{
			if (__n419d09ce27d40ccf8a2fb2a7 is string s)
			{
				return s.Length;
			}
			return ((__Interface)__n419d09ce27d40ccf8a2fb2a7).length();
		}

		public char charAt(int index)
		{
			if (__n419d09ce27d40ccf8a2fb2a7 is string s)
			{
				return s[index];
			}
			return ((__Interface)__n419d09ce27d40ccf8a2fb2a7).charAt(index);
		}

		public CharSequence subSequence(int start, int end)
		{
			if (__n419d09ce27d40ccf8a2fb2a7 is string s)
			{
				return s.Substring(start, end - start);
			}
			return ((__Interface)__n419d09ce27d40ccf8a2fb2a7).subSequence(start, end);
		}

		public string toString()
		{
			return __n419d09ce27d40ccf8a2fb2a7?.ToString();
		}

		public override string ToString()
		{
			return __n419d09ce27d40ccf8a2fb2a7?.ToString();
		}

		public override bool Equals(object obj)
		{
			return Equals(__n419d09ce27d40ccf8a2fb2a7, obj is CharSequence other ? other.__n419d09ce27d40ccf8a2fb2a7 : obj);
		}

		public override int GetHashCode()
		{
			return __n419d09ce27d40ccf8a2fb2a7 == null ? 0 : __n419d09ce27d40ccf8a2fb2a7.GetHashCode();
		}

		public bool equals(object obj)
		{
			return Equals(obj);
		}

		public int hashCode()
		{
			return GetHashCode();
		}
	}
}
