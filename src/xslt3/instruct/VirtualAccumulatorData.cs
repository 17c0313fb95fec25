/*
 * Answers accumulator queries for nodes in a virtual copy by translating each node to its original
 * and asking the wrapped accumulator data, which holds the actual values.
 */
namespace com.weldelia.xslt3.instruct;

using System;

using java.lang;

using net.sf.saxon;

using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.wrapper;

/// <summary>
/// Accumulator data for a node in a virtual copy
/// </summary>
public class VirtualAccumulatorData : java.lang.Object, IAccumulatorData
{
    private IAccumulatorData realData;

    public VirtualAccumulatorData(IAccumulatorData realData)
    {
        this.realData = realData;
    }

    public virtual Accumulator getAccumulator()
    {
        return realData.getAccumulator();
    }

    public virtual Sequence getValue(NodeInfo node, bool postDescent)
    {
        // The node must be a VirtualCopy; its original node is the key used in the wrapped data.
        NodeInfo real = ((VirtualCopy)node).getOriginalNode();
        return realData.getValue(real, postDescent);
    }
}
