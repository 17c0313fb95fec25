using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.expr.ee
{
	/// <summary>
	/// Gives last() to the items that the multithreaded for-each hands to its threads: the number
	/// of items selected in the original context. The threads share one tracker, so it answers one
	/// at a time.
	/// </summary>
	public class LastPositionTracker : java.lang.Object, net.sf.saxon.expr.LastPositionFinder
	{
		private net.sf.saxon.expr.XPathContext context;

		public LastPositionTracker(net.sf.saxon.expr.XPathContext context)
		{
			this.context = context;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual int getLength()
		{
			return context.getLast();
		}
	}
}
