/*
 * Holds per-search caches for one rule chain and dynamic context: one slot per precondition result
 * and one per characteristic value. Both arrays are sized from the chain's optimization data and
 * left unallocated when the chain has none.
 */
using java.lang;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.trans
{
	public class PreconditionMatcher : RuleSearchState
	{
		private XPathContext context;

		private Boolean[] preconditionState;

		private object[] characteristics;

		public PreconditionMatcher(RuleChain chain, XPathContext context)
		{
			this.context = context;
			if (chain.optimizationData != null)
			{
				ModeEE.RuleChainOptimizationData owner = (ModeEE.RuleChainOptimizationData)chain.optimizationData;
				preconditionState = new Boolean[owner.preconditions.size()];
				characteristics = new object[owner.characteristics.size()];
			}
		}

		public virtual Boolean getPreconditionState(int slot)
		{
			return preconditionState[slot];
		}

		public virtual void setPreconditionState(int slot, bool value)
		{
			preconditionState[slot] = Boolean.valueOf(value);
		}

		public virtual object obtainCharacteristic(Characteristic chic)
		{
			// A characteristic is evaluated against the context only on first request; a null
			// result is not cached, so it would be evaluated again next time.
			object value = characteristics[chic.getSlotNumber()];
			if (value == null)
			{
				value = chic.evaluate(context);
				characteristics[chic.getSlotNumber()] = value;
			}
			return value;
		}
	}
}
