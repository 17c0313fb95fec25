// Stand-in for the Java class library's java.util.UUID, over .NET's Guid.
namespace java.util
{
	public sealed class UUID : java.lang.Object, java.lang.Comparable
	{
		private readonly global::System.Guid guid;

		private UUID(global::System.Guid guid)
		{
			this.guid = guid;
		}

		public static UUID randomUUID()
		{
			return new UUID(global::System.Guid.NewGuid());
		}

		public static UUID fromString(string s)
		{
			if (!global::System.Guid.TryParse(s, out global::System.Guid g))
			{
				throw new java.lang.IllegalArgumentException("Invalid UUID string: " + s);
			}
			return new UUID(g);
		}

		public int compareTo(object other)
		{
			// Orders by the hyphenated string; Java compares the two halves as signed longs.
			return global::System.String.CompareOrdinal(toString(), ((UUID)other).toString());
		}

		public override bool equals(object obj)
		{
			return obj is UUID u && u.guid == guid;
		}

		public override int hashCode()
		{
			return guid.GetHashCode();
		}

		public override string toString()
		{
			return guid.ToString("D");
		}
	}
}
