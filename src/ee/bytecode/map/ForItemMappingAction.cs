/*
 * Abstract base for generated item-mapping functions, holding the XPathContext that subclasses'
 * mapItem implementations read after setContext has stored it.
 */
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.bytecode.map
{
    public abstract class ForItemMappingAction : ItemMappingFunction
    {
        protected internal XPathContext context;

        /// <exception cref="net.sf.saxon.trans.XPathException"/>
        public abstract Item mapItem(Item i);

        public virtual void setContext(XPathContext context)
        {
            this.context = context;
        }
    }
}
