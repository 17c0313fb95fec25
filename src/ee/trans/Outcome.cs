/*
 * Wraps one operation's outcome as either a result or an exception, each set by its own
 * constructor while the other field stays null.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.trans;
using java.lang;

#pragma warning disable 1591

namespace com.weldelia.ee.trans
{
	[Signature("<T:Ljava/lang/Object;>Ljava/lang/Object;")]
	public class Outcome : java.lang.Object
	{
		[Signature("TT;")]
		private object result;

		private java.lang.Exception exception;

    [LineNumberTable(new byte[] { 159, 159, 104, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(TT;)V")]
		public Outcome(object result)
		{
			this.result = result;
		}

    [LineNumberTable(new byte[] { 159, 168, 104, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Outcome(java.lang.Exception exception)
		{
			this.exception = exception;
		}

		public virtual java.lang.Exception getException()
		{
			return exception;
		}

		public virtual bool isSuccess()
		{
			// Success depends only on the result being non-null, so an instance built from a null
			// result also reports false, like one built from an exception.
			return ((this.result == null) ? 0 : 1) != 0;
		}

		[Signature("()TT;")]
		public virtual object getResult()
		{
			return result;
		}
	}
}
