/*
 * Serializes access to a Saxon focus-tracking iterator so that several threads can share one
 * instance. Each override calls the base implementation under MethodImplOptions.Synchronized,
 * which locks this object for instance methods, so these calls exclude one another on the same
 * iterator. NoInlining keeps each wrapper a real call.
 */
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.optim
{
	public class MultithreadedFocusTrackingIterator : net.sf.saxon.om.FocusTrackingIterator
	{
		/// <summary>
		/// The constructor takes no lock and passes the wrapped iterator to the base class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultithreadedFocusTrackingIterator(net.sf.saxon.om.SequenceIterator @base) : base(@base)
		{
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.SequenceIterator getUnderlyingIterator()
		{
			return base.getUnderlyingIterator();
		}

		/// <summary>
		/// Because next holds the same lock as current and position, another thread sees the state
		/// from before or after an advance, never a mix.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Item next()
		{
			return base.next();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Item current()
		{
			return base.current();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override int position()
		{
			return base.position();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override int getLength()
		{
			return base.getLength();
		}

		/// <summary>
		/// Each call locks on its own, so another thread's next can still run between one thread's
		/// hasNext and its next.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override bool hasNext()
		{
			return base.hasNext();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.GroundedValue materialize()
		{
			return base.materialize();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.GroundedValue getResidue()
		{
			return base.getResidue();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override void close()
		{
			base.close();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override int getProperties()
		{
			return base.getProperties();
		}

		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override int getSiblingPosition(net.sf.saxon.om.NodeInfo node, net.sf.saxon.pattern.NodeTest nodeTest, int max)
		{
			return base.getSiblingPosition(node, nodeTest, max);
		}
	}
}
