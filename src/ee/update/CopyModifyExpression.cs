/*
 * Evaluates an XQuery Update copy-modify-return expression held as three operands: the modify
 * clause, the return clause and the copy bindings. iterate, evaluateItem and process each first
 * call doUpdates. doUpdates collects the modify clause's updates into a new pending update list
 * and gathers the nodes produced by the copy bindings into a set. It raises XUDY0014 if the list
 * targets any tree outside that set, and otherwise applies the list with the stored validation
 * mode. Only then is the return clause evaluated, so it sees the modified copies.
 * checkForUpdatingSubexpressions requires the modify clause to be updating and the return clause
 * not to be.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.update;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.update
{
    public class CopyModifyExpression : Expression
    {

        /// <summary>
        /// Validation mode handed to the pending update list when it is applied; copy() passes it
        /// on unchanged.
        /// </summary>
        private int validationMode;

        private Operand updateOp;
        private Operand returnOp;
        private Operand copyBindingsOp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(56)]
        public virtual Expression getReturnExp()
        {
            return returnOp.getChildExpression();
        }
        [LineNumberTable(48)]
        public virtual Expression getUpdateExp()
        {
            return updateOp.getChildExpression();
        }
        /// <summary>
        /// Copy bindings are not a constructor argument; callers supply them afterwards through
        /// setCopyBindings, as copy() does.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 176, 104, 114, 114, 114, 103 })]
        public CopyModifyExpression(Expression updateExp, Expression returnExp, int validationMode)
        {
            updateOp = new Operand(this, updateExp, OperandRole.SINGLE_ATOMIC);
            returnOp = new Operand(this, returnExp, OperandRole.SAME_FOCUS_ACTION);
            copyBindingsOp = new Operand(this, returnExp, OperandRole.SINGLE_ATOMIC);
            this.validationMode = validationMode;
        }
        [LineNumberTable(64)]
        public virtual Expression getCopyBindings()
        {
            return copyBindingsOp.getChildExpression();
        }
        [LineNumberTable(new byte[] { 26, 110 })]

        public virtual void setCopyBindings(Expression copyBindings)
        {

            copyBindingsOp.setChildExpression(copyBindings);
        }

        /// <summary>
        /// Order matters: updates are collected into a fresh list and checked against the copy
        /// bindings before they are applied, so a failed check leaves every tree unchanged.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 147, 108, 109, 141, 102, 124, 110, 139, 107, 108, 103, 135 })]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        private void doUpdates(XPathContext context)
        {

            // A new list is made for each evaluation, so updates from one evaluation are never
            // applied by another.
            PendingUpdateList pul = context.getConfiguration().newPendingUpdateList();
            getUpdateExp().evaluatePendingUpdates(context, pul);
            java.util.HashSet set = new java.util.HashSet();
            // Each item the copy bindings yield is cast to NodeInfo and added to a HashSet, so the
            // bindings must produce only nodes, and membership follows the nodes' equals and
            // hashCode.
            getCopyBindings().iterate(context).forEachOrFail(new NodeCollector(set));
            // Every tree targeted by an update must be one of the copies; targeting any other node
            // raises XUDY0014 before any update is applied.
            if (!set.containsAll(((PendingUpdateListImpl)pul).getTargetTrees()))
            {
                XPathException exception = new XPathException("A node that was not created during the copy phase has been updated during the modify phase");
                exception.setErrorCode("XUDY0014");
                exception.setLocation(getLocation());
                exception.setXPathContext(context);
                throw exception;
            }
            pul.apply(context, validationMode);
        }

        [LineNumberTable((ushort)266)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        private static void addNodeToSet(Set nodes, Item item)
        {
            nodes.add((NodeInfo)item);
        }

        [Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;")]
        [LineNumberTable(43)]
        public override Iterable operands()
        {
            // Operands are listed in the order modify, return, copy bindings.
            return operandList(updateOp, returnOp, copyBindingsOp);
        }

        [LineNumberTable(new byte[] { 2, 110 })]
        public virtual void setUpdateExp(Expression updateExp)
        {
            updateOp.setChildExpression(updateExp);
        }

        [LineNumberTable(new byte[] { 10, 110 })]
        public virtual void setReturnExp(Expression returnExp)
        {
            returnOp.setChildExpression(returnExp);
        }

        [LineNumberTable(92)]
        protected internal override int computeCardinality()
        {
            // The modify clause yields no value, so cardinality and item type both come from the
            // return clause.
            return this.getReturnExp().getCardinality();
        }
        [LineNumberTable(109)]
        public override ItemType getItemType()
        {

            return this.getReturnExp().getItemType();
        }

        public override bool isUpdatingExpression()
        {
            // Not updating as a whole even though its modify clause is, because updates may touch
            // only the copies and the expression returns the return clause's value.
            return false;
        }

        public override string getExpressionName()
        {
            return "copy-modify";
        }

        [LineNumberTable(new byte[] { 94, 109, 181, 109, 181 })]
        public override void checkForUpdatingSubexpressions()
        {
            // Both checks raise static errors: XUST0002 when the modify clause is not allowed in
            // an updating context, and XUST0001 when the return clause is itself updating.
            if (ExpressionTool.isNotAllowedInUpdatingContext(getUpdateExp()))
            {
                var error = new XPathException( "Expression in modify clause must be an updating expression (or () or error())","XUST0002");
                throw error;
            }
            if (getReturnExp().isUpdatingExpression())
            {
                var error = new XPathException("Expression in return clause must not be an updating expression", "XUST0001");
                throw error;
            }

        }

        [LineNumberTable(new byte[] { 113, 97, 127, 4, 103, 114 })]
        public override Expression copy(RebindingMap rebindings)
        {
            // Each operand is copied with the same rebinding map; the location is copied next, and
            // then the copied bindings replace the value the constructor gave them.
            var copyName = new CopyModifyExpression(getUpdateExp().copy(rebindings), getReturnExp().copy(rebindings), this.validationMode);
            ExpressionTool.copyLocationInfo(this, copyName);
            copyName.setCopyBindings(getCopyBindings().copy(rebindings));
            return copyName;
        }

        public override int getImplementationMethod()
        {
            // All three evaluation routes are implemented directly, each through doUpdates.
            return Expression.EVALUATE_METHOD | Expression.ITERATE_METHOD | Expression.PROCESS_METHOD;
        }


        [LineNumberTable(new byte[] { 160, 77, 109, 109, 108, 103,
            109, 108, 103, 109, 108, 103, 103 })]
        public override void export(ExpressionPresenter @out)
        {
            // Exported as a copyModify element holding copyBindings, modify and return children,
            // in that order.
            @out.startElement("copyModify", this);
            @out.startElement("copyBindings", this);
            getCopyBindings().export(@out);
            @out.endElement();
            @out.startElement("modify", this);
            getUpdateExp().export(@out);
            @out.endElement();
            @out.startElement("return", this);
            getReturnExp().export(@out);
            @out.endElement();
            @out.endElement();
        }

        [LineNumberTable(new byte[] { 160, 107, 103 })]
        public override SequenceIterator iterate(XPathContext context)
        {
            // Because every call runs doUpdates, iterating this expression twice collects and
            // applies the modify clause twice.
            doUpdates(context);
            return getReturnExp().iterate(context);
        }

        [LineNumberTable(new byte[] { 160, 129, 103 })]
        public override Item evaluateItem(XPathContext context)
        {
            doUpdates(context);
            return getReturnExp().evaluateItem(context);
        }

        [LineNumberTable(new byte[] {
            160, 142, 103, 110
        })]

        public override void process(XPathContext context)
        {
            doUpdates(context);
            getReturnExp().process(context);
        }

        /// <summary>
        /// Adapts the node set to ItemConsumer so that forEachOrFail can fill it from the copy
        /// bindings.
        /// </summary>
        private sealed class NodeCollector : ItemConsumer
        {
            private readonly Set nodes;

            internal NodeCollector(Set nodes)
            {
                this.nodes = nodes;
            }

            public void accept(Item item)
            {
                CopyModifyExpression.addNodeToSet(nodes, item);
            }
        }
    }
}
