/*
 * Provides the runtime base for iterators that turn each item of an underlying sequence into
 * exactly one item. A subclass supplies map, and setSequence must supply the base iterator and
 * context before next is called. next pulls from the base, maps the item and tracks the current
 * item and position, while hasNext, getLength, close and getProperties delegate to the base.
 * getAnother uses reflection to make a fresh instance of the same runtime class over a copy of the
 * base.
 */
#pragma warning disable 1718
using System;
namespace com.weldelia.bytecode.iter
{
    [global::IKVM.Attributes.Implements(new string[] { "net.sf.saxon.om.SequenceIterator", "net.sf.saxon.tree.iter.LookaheadIterator", "net.sf.saxon.expr.LastPositionFinder" })]
    public abstract class OneToOneMappingIterator : global::java.lang.Object, global::net.sf.saxon.om.SequenceIterator, global::net.sf.saxon.tree.iter.LookaheadIterator, global::net.sf.saxon.expr.LastPositionFinder
    {
        private global::net.sf.saxon.om.SequenceIterator @base;

        // Protected so that generated subclasses can read it inside map.
        protected internal global::net.sf.saxon.expr.XPathContext context;

        private global::net.sf.saxon.om.Item currentItem;

        // Starts at 0, is 1 after the first mapped item and becomes -1 once the base is exhausted.
        private int currentPosition;

        private static global::ikvm.@internal.CallerID callerID;

        [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        protected internal abstract global::net.sf.saxon.om.Item map(global::net.sf.saxon.om.Item i);

        public virtual void setSequence(global::net.sf.saxon.om.SequenceIterator @base, global::net.sf.saxon.expr.XPathContext context)
        {
            this.@base = @base;
            this.context = context;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 163, 232, 61, 103, 135 })]
        public OneToOneMappingIterator()
        {
            this.currentItem = (global::net.sf.saxon.om.Item)null;
            this.currentPosition = 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(31)]
        public virtual bool hasNext()
        {
            // Works only when the base iterator implements LookaheadIterator; otherwise the cast
            // throws.
            return ((global::net.sf.saxon.tree.iter.LookaheadIterator)this.@base).hasNext();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 177, 108, 99, 103, 103, 162, 109, 110 })]
        public virtual global::net.sf.saxon.om.Item next()
        {
            // A null from the base marks the end, so the current item becomes null and the
            // position -1. Otherwise the position advances only after map succeeds, so an item
            // whose map throws is not counted.
            global::net.sf.saxon.om.Item next = this.@base.next();
            if (next == null)
            {
                this.currentItem = (global::net.sf.saxon.om.Item)null;
                this.currentPosition = -1;
                return (global::net.sf.saxon.om.Item)null;
            }
            this.currentItem = this.map(next);
            this.currentPosition++;
            return this.currentItem;
        }

        public virtual global::net.sf.saxon.om.Item current()
        {
            return this.currentItem;
        }

        public virtual int position()
        {
            return this.currentPosition;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 16, 107 })]
        public virtual void close()
        {
            this.@base.close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 22, 118, 119, 127, 4, 98, 109, 98 })]
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        public virtual global::net.sf.saxon.om.SequenceIterator getAnother()
        {
            try
            {
                // Needs the runtime subclass to have an accessible no-argument constructor; the
                // copy runs over base.getAnother() with the same context and starts at position 0
                // with no current item.
                OneToOneMappingIterator another = (OneToOneMappingIterator)((global::java.lang.Object)this).getClass().newInstance(OneToOneMappingIterator.GetCallerID());
                another.setSequence(this.@base.getAnother(), this.context);
                return (global::net.sf.saxon.om.SequenceIterator)another;
            }
            catch (global::java.lang.InstantiationException ex)
            {
                throw new global::net.sf.saxon.trans.XPathException((global::System.Exception)ex);
            }
            catch (global::java.lang.IllegalAccessException ex)
            {
                throw new global::net.sf.saxon.trans.XPathException((global::System.Exception)ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(85)]
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        public virtual int getLength()
        {
            // A one-to-one mapping keeps the length, so the base's length is returned, which
            // requires the base to implement LastPositionFinder.
            return ((global::net.sf.saxon.expr.LastPositionFinder)this.@base).getLength();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(100)]
        public virtual int getProperties()
        {
            // Keeps only the bits in mask 6 of the base's properties, so base properties of 7 give
            // 6 and 1 gives 0.
            return this.@base.getProperties() & 6;
        }

        // Lazily creates one marker, caches it in the static field and passes it to newInstance as
        // the caller identity.
        private static global::ikvm.@internal.CallerID GetCallerID()
        {
            if (OneToOneMappingIterator.callerID == null)
            {
                OneToOneMappingIterator.callerID = new OneToOneMappingIterator.CallerIdMarker();
            }
            return OneToOneMappingIterator.callerID;
        }

        private sealed class CallerIdMarker : global::ikvm.@internal.CallerID
        {
            internal CallerIdMarker()
            {
            }
        }
    }
}
