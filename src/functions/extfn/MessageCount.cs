/*
 * Counts the messages recorded by an XSLT controller: for the QName given as the first argument,
 * or the total over all names when that argument is empty. Under any other kind of controller the
 * count is zero.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class MessageCount : SystemFunction
	{
		[LineNumberTable(new byte[]
		{
			159,
			182,
			103,
			104,
			134,
			108,
			110,
			131,
			99,
			127,
			10,
			102,
			98,
			137,
			115,
			112
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Controller controller = context.getController();
			IntegerValue result;
			if (!(controller is XsltController))
			{
				result = Int64Value.ZERO;
			}
			else
			{
				// The counters map each structured QName to an Integer count.
				Map messageCounters = ((XsltController)controller).getMessageCounters();
				QNameValue qNameValue = (QNameValue)arguments[0].head();
				if (qNameValue == null)
				{
					// Summing into a long keeps the total from overflowing even when the int
					// counts are large.
					long total = 0L;
					Iterator iterator = messageCounters.values().iterator();
					while (iterator.hasNext())
					{
						total += ((Integer)iterator.next()).intValue();
					}
					result = new Int64Value(total);
				}
				else
				{
					Integer integer = (Integer)messageCounters.get(qNameValue.getStructuredQName());
					// A name that never got a message has no entry and counts as 0.
					int first = integer == null ? 0 : integer.intValue();
					result = new Int64Value(first);
				}
			}
			return result;
		}

		[LineNumberTable((ushort)21)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MessageCount()
		{
		}
	}
}
