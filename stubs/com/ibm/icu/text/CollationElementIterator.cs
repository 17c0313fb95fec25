// Stand-in for ICU's com.ibm.icu.text.CollationElementIterator: hands on to ICU4N's iterator.
namespace com.ibm.icu.text
{
	public sealed class CollationElementIterator : java.lang.Object
	{
		public const int NULLORDER = -1;
		public const int IGNORABLE = 0;

		private readonly global::ICU4N.Text.CollationElementIterator icu;

		internal CollationElementIterator(global::ICU4N.Text.CollationElementIterator icu)
		{
			this.icu = icu;
		}

		public static int primaryOrder(int ce)
		{
			return global::ICU4N.Text.CollationElementIterator.PrimaryOrder(ce);
		}

		public static int secondaryOrder(int ce)
		{
			return global::ICU4N.Text.CollationElementIterator.SecondaryOrder(ce);
		}

		public static int tertiaryOrder(int ce)
		{
			return global::ICU4N.Text.CollationElementIterator.TertiaryOrder(ce);
		}

		public int next()
		{
			return icu.Next();
		}

		public int previous()
		{
			return icu.Previous();
		}

		public void reset()
		{
			icu.Reset();
		}

		public int getOffset()
		{
			return icu.GetOffset();
		}

		public void setOffset(int newOffset)
		{
			icu.SetOffset(newOffset);
		}
	}
}
