/*
 * Abstract base for generated filter iterators. setSequence wraps the input in a minor context
 * that tracks its focus. next pulls items from that focus iterator and returns the first one for
 * which the subclass's matches is true. setSequence must run before next or close, because base
 * stays null until it is called.
 */
using System;

using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.ee.bytecode.iter
{
	
	
	public abstract class CompiledFilterIterator:Object, SequenceIterator
	{
		protected internal FocusIterator @base;
		
		protected internal XPathContext filterContext;

		public void  setSequence(SequenceIterator @base, XPathContext context)
		{
			this.filterContext = context.newMinorContext();
			// Tracking the focus makes this context's current item follow base, so matches can
			// test the item without being passed it.
			this.filterContext.trackFocus(@base);
			this.@base = this.filterContext.getCurrentIterator();
		}
		
		public Item next()
		{
			Item b;
			while ((b = this.@base.next()) != null)
			{
				if (matches())
				{
					return b;
				}
			}
			// Null marks the end once base is exhausted with no further match.
			return null;
		}
		
		protected internal abstract bool matches();
		
		public CompiledFilterIterator()
		{
			this.filterContext = null;
		}

        public virtual void close()
		{
			this.@base.close();
		}
		
		public virtual int getProperties()
		{
			return 0;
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
