/*
 * Abstract base for generated classes that implement Saxon's context mapping; subclasses built at
 * compile time supply map and are instantiated through their no-argument constructor.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;

namespace com.weldelia.bytecode.map {
    [Implements(new string[] {"net.sf.saxon.expr.ContextMappingFunction"})]
    public abstract class CompiledContextMappingFunction : Object, ContextMappingFunction {
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public abstract net.sf.saxon.om.SequenceIterator map(net.sf.saxon.expr.XPathContext xpc);

        public CompiledContextMappingFunction() {
        }
    }
}
