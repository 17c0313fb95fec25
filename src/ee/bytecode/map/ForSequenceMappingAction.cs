/*
 * Abstract base for generated sequence-mapping functions. Each input item is mapped to an iterator
 * by map, which can use the XPathContext stored by setContext and a protected position counter
 * that the constructor sets to zero.
 */
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.bytecode.map
{
    public abstract class ForSequenceMappingAction : MappingFunction
    {
        protected internal XPathContext context;

        protected internal int position;

        /// <exception cref="net.sf.saxon.trans.XPathException"/>
        public abstract SequenceIterator map(Item i);

        public ForSequenceMappingAction() {
            this.position = 0;
        }

        public virtual void setContext(XPathContext context)
        {
            this.context = context;
        }
    }
}
