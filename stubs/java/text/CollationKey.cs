// Stand-in for the Java class library's java.text.CollationKey.
namespace java.text
{
	public abstract class CollationKey : java.lang.Object, java.lang.Comparable
	{
		private readonly string source;

		protected CollationKey(string source)
		{
			this.source = source;
		}

		public abstract int compareTo(CollationKey target);

		public abstract byte[] toByteArray();

		public virtual string getSourceString()
		{
			return source;
		}

		public virtual int compareTo(object obj)
		{
			return compareTo((CollationKey)obj);
		}
	}
}
