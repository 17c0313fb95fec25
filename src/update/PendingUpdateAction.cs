/*
 * Base type for a single deferred change. apply performs it and adds any changed tree's root to
 * the given set. getApplyPhase gives its ordering phase, and originator records which expression
 * created it.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.update
{
	public abstract class PendingUpdateAction : java.lang.Object
	{
		[LineNumberTable(13), MethodImpl(MethodImplOptions.NoInlining)]
		public PendingUpdateAction()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public abstract void apply(XPathContext xpc, java.util.Set s);

		public virtual void setOriginator(Expression originator)
		{
			this.originator = originator;
		}

		public virtual Expression getOriginator()
		{
			return originator;
		}

		public abstract NodeInfo getTargetNode();

		public abstract int getApplyPhase();

		/// <summary>
		/// Null unless setOriginator was called; DeleteExpression always sets it.
		/// </summary>
		internal Expression originator;
	}
}
