/*
 * An exception that records an expression that could not be compiled, an optional reason text and
 * a recoverable flag. getMessage builds its text from whichever of the expression and reason are
 * set, and callers can read the expression and the flag afterward.
 */
using System;
using System.Runtime.Serialization;
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;

namespace com.weldelia.ee.bytecode.util
{
	[Serializable]
	public class CannotCompileException : java.lang.Exception
	{
		private Expression uncompilableExpression;

		private string reason;

		/// <summary>
		/// Only the two-argument string constructor sets this flag, so every other constructor
		/// leaves it false.
		/// </summary>
		private bool recoverable;

		internal static bool assertionsDisabled;

		internal static void __clinit()
		{
		}

		static CannotCompileException()
		{
			// This value is read once per type from the Java assertion status of this class.
			assertionsDisabled = !ClassLiteral<CannotCompileException>.Value.desiredAssertionStatus();
		}

		public CannotCompileException(string reason, bool recoverable)
		{
			this.reason = reason;
			this.recoverable = recoverable;
			if (!recoverable && !assertionsDisabled)
			{
				throw new AssertionError();
			}
		}

		public CannotCompileException()
		{
			if (!assertionsDisabled)
			{
				throw new AssertionError();
			}
		}

		public CannotCompileException(Expression expr)
		{
			if (!assertionsDisabled)
			{
				throw new AssertionError();
			}
			this.uncompilableExpression = expr;
		}

		public CannotCompileException(Expression expr, string reason)
		{
			if (!assertionsDisabled)
			{
				throw new AssertionError();
			}
			this.uncompilableExpression = expr;
			this.reason = reason;
		}

		[HideFromJava]
		protected CannotCompileException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// For example, with an expression and reason "x" the result is the expression's class
		/// string, ": ", the expression text and then " (x)". With neither set, the result is the
		/// empty string.
		/// </summary>
		public override string getMessage()
		{
			if (this.uncompilableExpression == null)
			{
				if (this.reason == null)
				{
					return "";
				}
				return this.reason;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder();
				// This uses the runtime class of the expression, so subclasses show their own
				// name.
				stringBuilder.append(java.lang.Object.instancehelper_getClass(this.uncompilableExpression).toString());
				stringBuilder.append(": ");
				stringBuilder.append(this.uncompilableExpression.ToString());
				if (this.reason != null)
				{
					stringBuilder.append(" (");
					stringBuilder.append(this.reason);
					stringBuilder.append(")");
				}
				return stringBuilder.toString();
			}
		}

		public virtual Expression getExpression()
		{
			return this.uncompilableExpression;
		}

		public virtual bool isRecoverable()
		{
			return this.recoverable;
		}
	}
}
