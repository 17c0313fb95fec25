// Stand-in for ICU's com.ibm.icu.text.CollationKey: hands on to ICU4N's CollationKey.
namespace com.ibm.icu.text
{
	public sealed class CollationKey : java.lang.Object, java.lang.Comparable
	{
		private readonly global::ICU4N.Text.CollationKey icu;

		internal CollationKey(global::ICU4N.Text.CollationKey icu)
		{
			this.icu = icu;
		}

		public CollationKey(string source, byte[] key)
		{
			icu = new global::ICU4N.Text.CollationKey(source, key);
		}

		// Class initialisation hook that the compiled callers invoke before first use.
		public static void __clinit()
		{
		}

		public byte[] toByteArray()
		{
			return icu.ToByteArray();
		}

		public string getSourceString()
		{
			return icu.SourceString;
		}

		public int compareTo(CollationKey target)
		{
			return icu.CompareTo(target.icu);
		}

		public int compareTo(object obj)
		{
			return compareTo((CollationKey)obj);
		}

		public override bool equals(object obj)
		{
			return obj is CollationKey other && icu.Equals(other.icu);
		}

		public override int hashCode()
		{
			return icu.GetHashCode();
		}
	}
}
