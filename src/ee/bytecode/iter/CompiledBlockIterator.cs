/*
 * Abstract base for generated iterators whose subclass supplies next and drives it with the shared
 * state counter, context and currentIterator. Both constructors reset state to 0 and
 * currentIterator to null. It reports no properties, close does nothing, and Dispose forwards to
 * close.
 */
using System;

using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.ee.bytecode.iter
{
	
	
	public abstract class CompiledBlockIterator:Object, SequenceIterator
	{
		protected internal int state;
		
		protected internal XPathContext context;
		
		protected internal SequenceIterator currentIterator;
		
		public abstract Item next();
		
		public CompiledBlockIterator()
		{
			state = 0;
			currentIterator = null;
		}
		
		public CompiledBlockIterator(XPathContext context)
		{
			this.state = 0;
			this.currentIterator = null;
			this.context = context;
		}
		
		public virtual XPathContext getContext()
		{
			return context;
		}
		
		public virtual void  setContext(XPathContext context)
		{
			this.context = context;
		}
		
        public virtual void close()
		{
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
