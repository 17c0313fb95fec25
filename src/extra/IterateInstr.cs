/*
 * Implements a Saxon extension instruction that evaluates a select expression, runs an action once
 * for each selected item with that item as the focus, and then runs a finally expression in the
 * caller's context. The compile-time passes (simplify, typeCheck, optimize, promotion) rewrite the
 * three child fields in place. typeCheck and optimize may return an empty child instead of the
 * instruction. At run time processLeavingTail drives the loop on a new major context whose current
 * iterator is the select iterator. The loop ends early when the action leaves a tail-call function
 * named BreakInstr.SAXON_BREAK, and in that case the finally expression is skipped.
 */
namespace com.weldelia.extra{
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using Boolean = System.Boolean;

using Block = net.sf.saxon.instruct.Block;
using Expression = net.sf.saxon.expr.Expression;
using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
using ExpressionVisitor = net.sf.saxon.expr.ExpressionVisitor;
using Instruction = net.sf.saxon.instruct.Instruction;
using Iterator = java.util.Iterator;
using Literal = net.sf.saxon.expr.Literal;
using PathMap = net.sf.saxon.expr.PathMap;
using PromotionOffer = net.sf.saxon.expr.PromotionOffer;
using SchemaType = net.sf.saxon.type.SchemaType;
using StaticContext = net.sf.saxon.expr.StaticContext;
using StaticProperty = net.sf.saxon.expr.StaticProperty;
using TailCall = net.sf.saxon.instruct.TailCall;
using TraceListener = net.sf.saxon.trace.TraceListener;
using Type = net.sf.saxon.type.Type;
using XPathContext = net.sf.saxon.expr.XPathContext;
using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
using UserFunction = net.sf.saxon.instruct.UserFunction;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;
using Item = net.sf.saxon.om.Item;
using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
using ItemType = net.sf.saxon.type.ItemType;
using ArrayList = java.util.ArrayList;
using List = java.util.List;
using MonoIterator = net.sf.saxon.expr.MonoIterator;

/// <summary>A saxon:iterate instruction</summary>
public sealed class IterateInstr : Instruction {
    [LineNumberTable(new byte[] { 159, 182, 104, 103, 103, 124, 103, 103, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IterateInstr(Expression select, Expression action, Expression finallyExp) {
        this.select = select;
        this.action = action;
        // A null finally argument becomes an empty-sequence literal, so the other methods use
        // finallyExp without null checks and test for "no finally" with Literal.isEmptySequence.
        this.finallyExp = finallyExp != null ? finallyExp : new Literal(net.sf.saxon.value.EmptySequence.getInstance());
        this.adoptChildExpression(select);
        this.adoptChildExpression(action);
        this.adoptChildExpression(finallyExp);
    }

    public Expression getActionExpression() {
        return action;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    [LineNumberTable(new byte[] { 19, 114, 114, 114 })]
    public override Expression simplify(ExpressionVisitor visitor) {
        select = visitor.simplify(select);
        action = visitor.simplify(action);
        finallyExp = visitor.simplify(finallyExp);
        return this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    [LineNumberTable(new byte[] { 30, 108, 115, 108, 126, 108, 115, 108, 112, 135, 112, 135 })]
    public override Expression typeCheck(ExpressionVisitor visitor, ItemType contextItemType) {
        TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
        // Select must be checked first because its static item type becomes the context item type
        // for checking the action.
        select = visitor.typeCheck(select, contextItemType);
        adoptChildExpression(select);
        action = visitor.typeCheck(action, select.getItemType(th));
        adoptChildExpression(action);
        // The finally expression is type-checked with the caller's context item type, matching its
        // evaluation in the outer context.
        finallyExp = visitor.typeCheck(finallyExp, contextItemType);
        adoptChildExpression(finallyExp);
        // An empty select or an empty body makes the whole instruction reduce to that empty
        // expression, provided there is no finally expression.
        if (Literal.isEmptySequence(select) && Literal.isEmptySequence(finallyExp)) {
            return select;
        }
        if (Literal.isEmptySequence(action) && Literal.isEmptySequence(finallyExp)) {
            return action;
        }
        return this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    [LineNumberTable(new byte[] { 47, 108, 115, 108, 126, 108, 126, 108, 112, 135, 112, 167 })]
    public override Expression optimize(ExpressionVisitor visitor, ItemType contextItemType) {
        TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
        select = visitor.optimize(select, contextItemType);
        adoptChildExpression(select);
        // The action is optimized against the select's item type, as in typeCheck, so select has
        // to be optimized before it. The empty-sequence reductions below are repeated because
        // optimization can turn a child into an empty literal.
        action = action.optimize(visitor, select.getItemType(th));
        adoptChildExpression(action);
        finallyExp = finallyExp.optimize(visitor, contextItemType);
        adoptChildExpression(finallyExp);
        if (Literal.isEmptySequence(select) && Literal.isEmptySequence(finallyExp)) {
            return select;
        }
        if (Literal.isEmptySequence(action) && Literal.isEmptySequence(finallyExp)) {
            return action;
        }
        return this;
    }

    [LineNumberTable(new byte[] { 72, 112, 143 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public sealed override ItemType getItemType(TypeHierarchy th) {
        // With no finally expression the result type is just the action's. Otherwise
        // Type.getCommonSuperType joins the action's and the finally expression's item types.
        if (Literal.isEmptySequence(finallyExp)) {
            return action.getItemType(th);
        }
        return Type.getCommonSuperType(action.getItemType(th), finallyExp.getItemType(th), th);
    }

    [LineNumberTable(136)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public sealed override Boolean createsNewNodes() {
        // Both property sets are ANDed, so NO_NODES_NEWLY_CREATED survives only if the action and
        // the finally expression both carry it. If either may create nodes, the bit is clear and
        // the method returns true. Select is not consulted.
        int props = action.getSpecialProperties() & finallyExp.getSpecialProperties();
        return ((props & StaticProperty.NO_NODES_NEWLY_CREATED) == 0);
    }

    [LineNumberTable(new byte[] { 113, 110 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet) {
        // The action's paths are rooted at the nodes reached by select, so the select result is
        // passed on as the action's starting set. The finally expression is not added.
        PathMap.PathMapNodeSet result = select.addToPathMap(pathMap, pathMapNodeSet);
        return action.addToPathMap(pathMap, result);
    }

    [LineNumberTable(new byte[] { 160, 66, 98, 110, 113, 113 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int computeDependencies() {
        int dependencies = 0;
        dependencies |= select.getDependencies();
        // The action's focus is supplied by the selected items, not by the caller, so its focus
        // dependency is not a dependency of the whole instruction.
        dependencies |= action.getDependencies() & ~StaticProperty.DEPENDS_ON_FOCUS;
        dependencies |= finallyExp.getDependencies() & ~StaticProperty.DEPENDS_ON_FOCUS;
        return dependencies;
    }

    [LineNumberTable(new byte[] { 160, 81, 116, 116, 116 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    protected internal override void promoteInst(PromotionOffer offer) {
        select = doPromotion(this, select, offer);
        action = doPromotion(this, action, offer);
        finallyExp = doPromotion(this, finallyExp, offer);
    }

    [Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
    [LineNumberTable(new byte[] { 160, 93, 103, 109, 109, 109 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Iterator iterateSubExpressions() {
        // Children are listed in the order select, action, finally.
        ArrayList list = new ArrayList(8);
        list.add(select);
        list.add(action);
        list.add(finallyExp);
        return ((List)list).iterator();
    }

    [Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
    [LineNumberTable(222)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Iterator iterateSameFocusSubExpressions() {
        // Only select is reported as evaluated with the same focus as the instruction itself.
        return new MonoIterator(select);
    }

    public override Boolean hasLoopingSubexpression(Expression child) {
        // Only the action is evaluated repeatedly, once per selected item.
        return (child == (Object)(action));
    }

    public override Boolean replaceSubExpression(Expression original, Expression replacement) {
        // Matching is by object identity, and every slot is checked. If the same object sits in
        // two slots, both are replaced. The result is true if at least one slot matched.
        Boolean found = false;
        if (select == (Object)(original)) {
            select = replacement;
            found = true;
        }
        if (action == (Object)(original)) {
            action = replacement;
            found = true;
        }
        if (finallyExp == (Object)(original)) {
            finallyExp = replacement;
            found = true;
        }
        return found;
    }

    public override int getImplementationMethod() {
        // The instruction is executed through process/processLeavingTail, writing its results to
        // the current output rather than returning an iterator or a single item.
        return Expression.PROCESS_METHOD;
    }

    [LineNumberTable(new byte[] { 160, 168, 110 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    public override void checkPermittedContents(SchemaType parentType, StaticContext env, Boolean whole) {
        // Only the action's permitted contents are checked, and always with whole set to false.
        action.checkPermittedContents(parentType, env, false);
    }

    [LineNumberTable(292)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Expression copy() {
        // Copying is not supported, so any caller that asks for a copy gets an
        // UnsupportedOperationException.
        throw new java.lang.UnsupportedOperationException("copy");
    }

    [LineNumberTable(new byte[] { 160, 183, 141, 103, 103, 103, 135, 108, 184, 104, 103, 112, 103, 145, 108, 133, 102, 136, 108, 102, 136, 104, 140, 150, 102, 226, 69, 101 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    public override TailCall processLeavingTail(XPathContext context) {
        // Select is iterated in the caller's context. The new major context c2 holds that iterator
        // as its current iterator, so each action.process(c2) sees the current item as its context
        // item. The current template rule is cleared in c2.
        SequenceIterator iter = select.iterate(context);
        XPathContextMajor c2 = context.newContext();
        c2.setOrigin(this);
        c2.setCurrentIterator(iter);
        c2.setCurrentTemplateRule(null);
        // Tracing is looked up once before the loop. The listener stays null when tracing is off,
        // and every use of it is guarded by the same flag.
        Boolean tracing = context.getController().isTracing();
        TraceListener listener = tracing ? context.getController().getTraceListener() : null;
        while (true) {
            Item item;
            // On exhaustion, a Block action has its local parameters processed against c2 with the
            // current iterator cleared. The finally expression then runs in the original context,
            // not c2.
            if ((item = iter.next()) == null) {
                if (action is Block) {
                    c2.setCurrentIterator(null);
                    ((Block)action).processLocalParams(c2);
                }
                finallyExp.process(context);
                break;
            }
            else {
                if (tracing) {
                    listener.startCurrentItem(item);
                }
                action.process(c2);
                if (tracing) {
                    listener.endCurrentItem(item);
                }
                UserFunction tc;
                // After each action, c2's tail-call function is inspected. None, or a function
                // with any other name, continues the loop. SAXON_BREAK closes the select iterator
                // and leaves the loop without running the finally expression.
                if ((tc = c2.getTailCallFunction()) == null) {
                    continue;
                }
                if (!(tc.getFunctionName().equals(BreakInstr.SAXON_BREAK))) {
                    continue;
                }
                iter.close();
                break;
            }
        }
        // No tail call is ever handed back to the caller.
        return null;
    }

    [LineNumberTable(new byte[] { 160, 233, 108, 108, 107, 108, 102, 112, 107, 108, 134, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void explain(ExpressionPresenter @out) {
        // The output is a saxonIterate element holding select, then the action inside "return". A
        // saxonFinally element is written only when the finally expression is not the empty
        // literal.
        @out.startElement("saxonIterate");
        select.explain(@out);
        @out.startSubsidiaryElement("return");
        action.explain(@out);
        @out.endSubsidiaryElement();
        if (!Literal.isEmptySequence(finallyExp)) {
            @out.startSubsidiaryElement("saxonFinally");
            finallyExp.explain(@out);
            @out.endSubsidiaryElement();
        }
        @out.endElement();
    }

    /// <summary>
    /// These three fields are replaced in place by simplify, typeCheck, optimize, promoteInst and
    /// replaceSubExpression.
    /// </summary>
    private Expression select;
    private Expression action;
    private Expression finallyExp;
}
}
