/*
 * Compiles a streamable user function's body into a component inversion, lazily, and caches it.
 * prepareForStreaming acts only when the declared streamability is streaming. It first runs
 * streamability analysis on the body, then builds the inversion, which getInversion returns. A
 * body wrapped for tracing raises SXST0065 instead.
 */
using IKVM.Attributes;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.expr.parser;
using net.sf.saxon.z;

namespace com.weldelia.ee.stream
{
 public partial class StreamableUserFunction : UserFunction
 {

     /**
     * A user-defined XSLT function, which may be streamable or non-streamable or partially
     * streamable. Supports the same API as a non-streamable UserFunction, that is, it can act
     * as a Function object.
     */

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(12)]
    public StreamableUserFunction()  
    {
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {159, 166, 232, 69, 108, 108, 103, 135})]
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
    public virtual void makeInversion()
    {
        // The inversion is built at most once, so repeat calls return at once.
        if (inversion == null)
        {
            // A traced body is wrapped in a TraceExpression, which the inversion cannot handle.
            if (this.getBody() is net.sf.saxon.expr.instruct.TraceExpression)
            {
                XPathException err = new XPathException("Saxon restriction: code that uses streaming cannot be compiled with tracing enabled", "SXST0065");
                // The function itself serves as the error's location.
                err.setLocator(this);
                throw err;
            }
            com.weldelia.ee.stream.ComponentInversion ci = new com.weldelia.ee.stream.ComponentInversion(this.getBody());
            // The inversion receives the function's stack frame map before invert runs.
            ci.setStackFrame(this.getStackFrameMap());
            ci.invert(true);
            // The field is set only after invert returns, so a thrown error leaves it null and a
            // later call tries again.
            inversion = ci;
        }
    }

    private ComponentInversion inversion;

    /// <summary>
    /// Returns null until makeInversion has succeeded.
    /// </summary>
    public virtual ComponentInversion getInversion()
    {
        return inversion;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {159, 184, 109, 118, 136})]
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
    public override void prepareForStreaming()
    {
        if (getDeclaredStreamability().isStreaming())
        {
            // Analysis runs with an absent context item and a fresh list, before the inversion is
            // built.
            Streamability.getStreamability(getBody(), ContextItemStaticInfoEE.ABSENT, new java.util.ArrayList());
            makeInversion();
        }
        return;
    }
}
}
