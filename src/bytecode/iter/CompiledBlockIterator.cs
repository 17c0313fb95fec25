/*
 * Base class for generated block iterators. It holds the XPathContext together with the state,
 * current item, position and active child iterator that generated next methods drive, and it
 * supplies the remaining SequenceIterator members.
 */
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
namespace com.weldelia.bytecode.iter
{
	/// <summary>This is the superclass for all bytecode-generated iterators over the items of a block.</summary>
	public abstract class CompiledBlockIterator : net.sf.saxon.om.SequenceIterator
	{
		
		public CompiledBlockIterator()
		{
		}
		
		public CompiledBlockIterator(XPathContext context)
		{
			this.context = context;
		}
		
		public abstract Item next();
		
		public virtual XPathContext getContext()
		{
			return context;
		}

		public virtual void setContext(XPathContext context)
		{
			this.context = context;
		}
		
		public virtual Item current()
		{
			return CurrentItem;
		}
		
		public virtual int position()
		{
			return CurrentPosition;
		}
		
		public virtual void close()
		{
		}
		
		/// <summary>
		/// Makes a fresh instance through the no-argument constructor and copies only the context,
		/// so the copy restarts with state 0 and no current item. Reflection failures become
		/// XPathException.
		/// </summary>
		public virtual SequenceIterator getAnother()
		{
			try
			{
				CompiledBlockIterator result2 = (CompiledBlockIterator)java.lang.Object.instancehelper_getClass(this).newInstance();
				result2.context = context;
				return result2;
			}
			catch (InstantiationException ex)
			{
				throw new XPathException(ex);
			}
			catch (IllegalAccessException ex3)
			{
				throw new XPathException(ex3);
			}
		}
		
		public virtual int getProperties()
		{
			return 0;
		}
		
		/// <summary>
		/// Starts at zero and is the value the generated next method switches on.
		/// </summary>
		protected internal int state = 0;

		protected internal XPathContext context;

		protected internal Item CurrentItem = null;

		protected internal int CurrentPosition = 0;

		/// <summary>
		/// Child iterator currently being drained; null when no child is active.
		/// </summary>
		protected internal SequenceIterator currentIterator = null;
	}
}
