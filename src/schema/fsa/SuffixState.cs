/*
 * A single shared end state that is always final, has no transition for any token, lists no
 * allowed elements and returns empty wildcard and edge collections. The private constructor means
 * getInstance, which returns the instance built in the static constructor, is the only way to
 * reach it.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using java.lang;
using java.util;
namespace com.weldelia.schema.fsa
{
	[Serializable]
	public class SuffixState : java.lang.Object, State, ISerializable, java.io.Serializable.__Interface
	{
		private static readonly SuffixState THE_INSTANCE;

		public static void RunTypeInitSuffixState()
		{
		}

		public static SuffixState getInstance()
		{
			return SuffixState.THE_INSTANCE;
		}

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

		public virtual CharSequence listAllowedElements()
		{
			return "";
		}

		public virtual Edge[] getWildcardEdges()
		{
			// A new empty array is created on each call.
			return new Edge[0];
		}

		public virtual Iterator getEdges()
		{
			return Collections.EMPTY_LIST.iterator();
		}

		static SuffixState()
		{
			SuffixState.THE_INSTANCE = new SuffixState();
		}

		[SecurityCritical]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			ikvm.@internal.Serialization.writeObject(this, info);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			this.GetObjectData(info, context);
		}

		protected SuffixState(SerializationInfo info, StreamingContext context)
		{
			ikvm.@internal.Serialization.readObject(this, info);
		}
	}
}
