/*
 * Base class for generated filter iterators, which pass on only those items of a base sequence
 * that the subclass's matches() accepts. setSequence must run before next(): it stores the base
 * iterator and gives a fresh minor context whose current iterator is that base. matches() takes no
 * arguments, so a subclass judges the current item through filterContext. getAnother reflectively
 * creates a new instance of the runtime subclass over a copy of the base iterator.
 */
using System;

using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using IKVM.Attributes;

namespace com.weldelia.bytecode.iter
{
    [Implements(new string[] { "net.sf.saxon.om.SequenceIterator" })]
    public abstract class CompiledFilterIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator
    {

        // Source iterator; next() draws items from it, and it is also the current iterator of
        // filterContext.
        protected internal net.sf.saxon.om.SequenceIterator @base;

        // Counts matched items only, not base items, and becomes -1 once the base is exhausted.
        private int currentPosition = 0;

        private net.sf.saxon.om.Item currentItem = (net.sf.saxon.om.Item)null;

        protected internal net.sf.saxon.expr.XPathContext filterContext = (net.sf.saxon.expr.XPathContext)null;

        private static CallerID callerId;

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]{159,
        174, 103, 108, 108})]
        public void setSequence(net.sf.saxon.om.SequenceIterator @base, net.sf.saxon.expr.XPathContext context) {
            this.@base = @base;
            // A minor context is used so that setting the current iterator affects only this
            // filter, not the caller's context.
            this.filterContext = context.newMinorContext();
            this.filterContext.setCurrentIterator(@base);
        }

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        protected internal abstract bool matches();

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]{159,
        185, 108, 99, 103, 103, 130, 104, 103, 110,
        135})]
        public net.sf.saxon.om.Item next() {
            // Unmatched items are skipped. For example, if base yields a, b, c and only b matches,
            // the first call returns b with position 1, and the next call returns null with
            // position -1.
            for (; ; ) {
                net.sf.saxon.om.Item item = this.@base.next();
                if (item == null) {
                    this.currentItem = null;
                    this.currentPosition = -1;
                    return null;
                }
                if (!matches()) {
                    continue;
                }
                this.currentItem = item;
                this.currentPosition++;
                return this.currentItem;
            }
        }

        public virtual net.sf.saxon.om.Item current() {
            return this.currentItem;
        }

        public virtual int position() {
            return this.currentPosition;
        }

        // Closing delegates to base; the matched state held here is left unchanged.
        [LineNumberTable(new byte[] { 23, 107 })]
        public virtual void close() {
            this.@base.close();
        }

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]{33,
        118, 119, 127, 4, 98, 114, 98})]
        public virtual net.sf.saxon.om.SequenceIterator getAnother() {
            try {
                // Instantiates this object's actual generated subclass through its no-argument
                // constructor, so matches() behaves the same in the copy. The caller token is what
                // the reflective call takes.
                CompiledFilterIterator compiledFilterIterator = (CompiledFilterIterator)java.lang.Object.instancehelper_getClass(this).newInstance(getCallerId());
                // The copy starts from the beginning of a fresh base iterator, and its context is
                // derived from this filter's context.
                compiledFilterIterator.setSequence(this.@base.getAnother(), this.filterContext);
                return compiledFilterIterator;
            }
            catch (java.lang.InstantiationException e) {
                throw new XPathException("Instantiating compiled CompiledFilterIterator", e);
            }
            catch (java.lang.IllegalAccessException e2) {
                throw new XPathException("Instantiating compiled CompiledFilterIterator", e2);
            }
        }

        // Returning 0 declares no optional iterator capabilities.
        public virtual int getProperties() {
            return 0;
        }

        // Creates the token on first use and reuses it for later getAnother calls.
        private static CallerID getCallerId() {
            if (callerId == null) {
                callerId = new CallerIdToken();
            }
            return callerId;
        }

        private sealed class CallerIdToken : CallerID {
            internal CallerIdToken() {
            }
        }
    }
}
