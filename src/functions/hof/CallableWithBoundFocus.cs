/*
 * Wraps a Saxon Callable so that each call runs against a context held in a field rather than the
 * caller's. A nested finder answers length queries from a context it is given.
 */
using System;
namespace com.weldelia.functions.hof {
public class CallableWithBoundFocus : java.lang.Object, net.sf.saxon.expr.Callable
{
    private net.sf.saxon.expr.Callable target;
    private net.sf.saxon.expr.XPathContext boundContext;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(42)]
    [global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<" +
        "*>;")]
    [global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
    {
        // The caller's context is ignored, so the target sees the bound context's focus. The
        // arguments pass through unchanged.
        return target.call(boundContext, arguments);
    }

    private sealed class BoundLastPositionFinder : net.sf.saxon.expr.LastPositionFinder
    {
        private readonly net.sf.saxon.expr.XPathContext context;

        internal BoundLastPositionFinder(net.sf.saxon.expr.XPathContext context)
        {
            this.context = context;
        }

        public int getLength()
        {
            // The length is read from the held context's last position on every call, not stored
            // when the finder is built.
            return context.getLast();
        }
    }
}

}
