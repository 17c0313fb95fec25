/*
 * Numbers the tuples of a wrapped tuple stream, writing each tuple's 1-based position as an
 * integer into the local-variable slot of the count clause's range variable. Each successful pull
 * from the base increments the counter before writing it. When the base is exhausted, the counter
 * and the slot are reset to zero, so a restarted stream counts from 1 again.
 */
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.expr.flwor
{
	public class CountClausePull : TuplePull
	{
		[LineNumberTable(new byte[] { 159, 159, 8, 167, 103, 113 })]
		public CountClausePull(TuplePull @base, CountClause countClause)
		{
			this.count = 0;
			this.@base = @base;
			this.slot = countClause.getRangeVariable().getLocalSlotNumber();
		}

		[LineNumberTable(new byte[] { 159, 175, 110, 103, 113, 130, 127, 11 })]
		[Throws("net.sf.saxon.trans.XPathException")]
		public override bool nextTuple(XPathContext context)
		{
			bool result;
			if (!this.@base.nextTuple(context))
			{
				this.count = 0;
				context.setLocalVariable(this.slot, IntegerValue.ZERO);
				result = false;
			}
			else
			{
				context.setLocalVariable(this.slot, new Int64Value((long)(++this.count)));
				result = true;
			}
			return result;
		}

		internal TuplePull @base;

		internal int slot;

		internal int count;
	}
}
