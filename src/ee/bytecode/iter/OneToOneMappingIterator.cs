/*
 * Abstract base for iterators that yield map applied to each item of an input sequence, one output
 * per input. setSequence must be called first to supply base and context. hasNext and getLength
 * cast base to LookaheadIterator and LastPositionFinder, so calling them requires the input to
 * implement those interfaces.
 */
using System;

using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;

namespace com.weldelia.ee.bytecode.iter
{
	
	
	public abstract class OneToOneMappingIterator:Object, SequenceIterator, LookaheadIterator, LastPositionFinder
	{
		public OneToOneMappingIterator()
		{
		}
		
		private SequenceIterator @base;

        protected internal XPathContext context;
		
		public virtual void  setSequence(SequenceIterator @base, XPathContext context)
		{
			this.@base = @base;
			this.context = context;
		}
		
		public virtual bool hasNext()
		{
			return ((LookaheadIterator) @base).hasNext();
		}
		
		public virtual Item next()
		{
			Item i = @base.next();
			// The null end marker is passed straight on without calling map.
			if (i == null)
			{
				return null;
			}
			else
			{
				return this.map(i);
			}
		}
		
		protected internal abstract Item map(Item i);

        public virtual void close()
		{
			@base.close();
		}
		
		public virtual int getLength()
		{
			return ((LastPositionFinder)@base).getLength();
		}
		
		public virtual int getProperties()
		{
			// Only bits under mask 6 of the base's flags pass through; for example, base flags 7
			// give 6, and flags 1 give 0.
			return @base.getProperties() & 6;
		}

		public virtual void forEachOrFail(ItemConsumer action)
		{
			SequenceIterator.__DefaultMethods.forEachOrFail(this, action);
		}

		public virtual GroundedValue materialize()
		{
			return SequenceIterator.__DefaultMethods.materialize(this);
		}
		
		void IDisposable.Dispose()
		{
			close();
		}
	}
}
