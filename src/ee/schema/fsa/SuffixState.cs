/*
 * Provides one shared terminal state that is always final, has no ordinary or wildcard edges and
 * lists no allowed elements, so every transition lookup on it yields null.
 */
namespace com.weldelia.ee.schema.fsa
{
	public class SuffixState : java.lang.Object, State
	{
		private static SuffixState THE_INSTANCE;

		static SuffixState()
		{
			THE_INSTANCE = new SuffixState();
		}

		public static SuffixState getInstance()
		{
			return THE_INSTANCE;
		}

		/// <summary>
		/// The private constructor keeps the static instance the only one.
		/// </summary>
		private SuffixState()
		{
		}

		public virtual Edge getTransition(int token, UserComplexType type)
		{
			return null;
		}

		public virtual bool isFinalState()
		{
			return true;
		}

		public virtual java.lang.CharSequence listAllowedElements()
		{
			return java.lang.CharSequence.Cast("");
		}

		public virtual Edge[] getWildcardEdges()
		{
			return new Edge[0];
		}

		public virtual java.util.Iterator getEdges()
		{
			return java.util.Collections.EMPTY_LIST.iterator();
		}
	}
}
