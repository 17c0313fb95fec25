/*
 * Provides a single shared pattern that matches a node only if the node belongs to the current
 * group of the grouping iterator in the dynamic context. The anchor node is never consulted. For
 * export, the pattern is written as a bare p.currentGroup element.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using wrapper = com.weldelia.ee.stream.CurrentGroupPattern;
using Item = net.sf.saxon.om.Item;
using NodeInfo = net.sf.saxon.om.NodeInfo;
using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
using NodeTest = net.sf.saxon.pattern.NodeTest;
using AnchorPattern = net.sf.saxon.pattern.AnchorPattern;
using XPathContext = net.sf.saxon.expr.XPathContext;
using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
using XPathException = net.sf.saxon.trans.XPathException;
using Type = net.sf.saxon.type.Type;

namespace com.weldelia.ee.stream {

[IKVM.Attributes.SourceFile("CurrentGroupPattern.java")]
public class CurrentGroupPattern : AnchorPattern {
    
    /// <summary>
    /// Created once in the static constructor and handed out by getInstance.
    /// </summary>
    private static CurrentGroupPattern THE_INSTANCE;
    
    [LineNumberTable(new byte[] { 159, 171, 104 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected internal CurrentGroupPattern() {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    public static void __clinit() {
    }
    
    public static CurrentGroupPattern getInstance() {
        return CurrentGroupPattern.THE_INSTANCE;
    }
    
    public override bool matchesCurrentGroup() {
        return true;
    }
    
    [LineNumberTable(46)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override bool matchesBeneathAnchor(NodeInfo node, NodeInfo anchor, 
            XPathContext context) {
        // Membership is decided only by the context's current group iterator. That iterator must
        // be a ManualGroupIterator, or the cast throws InvalidCastException.
        return ((ManualGroupIterator)(object)context.getCurrentGroupIterator()).currentGroupContains(node);
    }
    
    [LineNumberTable(new byte[] { 1, 108, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void export(ExpressionPresenter presenter) {
        // No attributes or children, since the pattern has no operands to describe.
        presenter.startElement("p.currentGroup");
        presenter.endElement();
    }
    
    [LineNumberTable(23)]
    static CurrentGroupPattern() {
        // The base class's static setup runs before the single instance is built.
        AnchorPattern.__clinit();
        CurrentGroupPattern.THE_INSTANCE = new CurrentGroupPattern();
    }
}
}
