/*
 * Adapts an untyped sequence converter and adds nothing to the atomic sequence converter adjunct.
 */
namespace com.weldelia.ee.expr
{
    public class UntypedSequenceConverterADJ : AtomicSequenceConverterADJ
    {
        public UntypedSequenceConverterADJ(net.sf.saxon.expr.Expression e)
            : base(e)
        {
        }
    }
}
