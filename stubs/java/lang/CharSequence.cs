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
		public object heldObject;

		public static CharSequence Cast(object obj)
		{
			CharSequence cs;
			cs.heldObject = obj is CharSequence other ? other.heldObject : obj;
			return cs;
		}

		public static bool IsInstance(object obj)
		{
			return obj is string || obj is __Interface || obj is CharSequence;
		}

		public object ToObject()
		{
			return heldObject;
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
			return ReferenceEquals(a.heldObject, b is CharSequence c ? c.heldObject : b);
		}

		public static bool operator !=(CharSequence a, object b)
		{
			return !(a == b);
		}

		public int length()
		{
			if (heldObject is string s)
			{
				return s.Length;
			}
			return ((__Interface)heldObject).length();
		}

		public char charAt(int index)
		{
			if (heldObject is string s)
			{
				return s[index];
			}
			return ((__Interface)heldObject).charAt(index);
		}

		public CharSequence subSequence(int start, int end)
		{
			if (heldObject is string s)
			{
				return s.Substring(start, end - start);
			}
			return ((__Interface)heldObject).subSequence(start, end);
		}

		public string toString()
		{
			return heldObject?.ToString();
		}

		public override string ToString()
		{
			return heldObject?.ToString();
		}

		public override bool Equals(object obj)
		{
			return Equals(heldObject, obj is CharSequence other ? other.heldObject : obj);
		}

		public override int GetHashCode()
		{
			return heldObject == null ? 0 : heldObject.GetHashCode();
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
