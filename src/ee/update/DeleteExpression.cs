using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.update
{
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using RebindingMap = net.sf.saxon.expr.parser.RebindingMap;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using RoleDiagnostic = net.sf.saxon.expr.parser.RoleDiagnostic;
	using Operand = net.sf.saxon.expr.Operand;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using MutableNodeInfo = net.sf.saxon.om.MutableNodeInfo;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SequenceType = net.sf.saxon.value.SequenceType;
	using OperandRole = net.sf.saxon.expr.OperandRole;

    /// <summary>
    /// A delete expression in XQuery Update.
    /// </summary>

    [Serializable]
    public class DeleteExpression:BasicUpdatingExpression
    {
        private Operand operand;

        /// <summary>
        /// Construct a delete expression.
        /// </summary>
        /// <param name="target">The expression that selects the node (or nodes) to be deleted.</param>

        public DeleteExpression(Expression target)
        {
            // The target is held through an Operand so that tree walks and rewrites reached via
            // operands() see and replace it.
            operand = new Operand(this, target, OperandRole.dkc);
        }

        /// <summary>
        /// Get the name of this expression when used as the operator of an
        /// update expression
        /// </summary>
        /// <returns>The name "delete"</returns>

        public override String getExpressionName()
        {
            return "delete";
        }


        /// <summary>
        /// Get the expression that selects the nodes to be updated
        /// </summary>
        /// <returns>the expression that selects the nodes to be updated</returns>


        public virtual Expression getTargetExp()
        {
            return operand.getChildExpression();
        }

        /// <summary>
        /// Set the expression that selects the nodes to be updated
        /// </summary>
        /// <param name="targetExp">the expression that selects the nodes to be updated</param>

        public virtual void setTargetExp(Expression targetExp)
        {
            operand.setChildExpression(targetExp);
        }

        /// <summary>
        /// Get the operands of this expression
        /// </summary>
        /// <returns>an iterator over the operand expressions</returns>

        public override java.lang.Iterable operands()
        {
            // The target is the only operand, so visitors reach it through this list.
            return operandList(new Operand[] { operand });
        }

        /// <summary>
        /// Type-check the expression. This also calls the typeCheck() method on the 
        /// child nodes of this expression.
        /// </summary>
        /// <param name="visitor">an expression visitor</param>
        /// <param name="contextInfo">the static type of the context item</param>
        /// <returns>the checked expression</returns>
        /// <exception cref="XPathException">if failures occur, for example if this
        /// expression is used as the base expression for a filter</exception>

        [IKVM.Attributes.Throws(typeof(net.sf.saxon.trans.XPathException))]
        public override net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
        {
            // Children are checked first so the static type check below sees their inferred types.
            typeCheckChildren(visitor, contextInfo);
            net.sf.saxon.expr.parser.RoleDiagnostic role = new net.sf.saxon.expr.parser.RoleDiagnostic(10, "delete", 0);
            role.setErrorCode("XUTY0007");
            // The target must be a sequence of nodes of any length; a target whose static type
            // rules this out is reported as XUTY0007 rather than as a generic type error.
            setTargetExp(visitor.getConfiguration().getTypeChecker(false).staticTypeCheck(getTargetExp(), SequenceType.NODE_SEQUENCE, role, visitor));
            return this;
        }

        /// <summary>
        /// Copy an expression. This makes a deep copy.
        /// <para/>
        /// If any local variables are re-bound within the expression, the RebindingMap 
        /// supplies the new variable declarations to be used in the copy.
        /// </summary>
        /// <param name="rebindings">
        /// A mapping from original variable declarations to copies of these variable declarations.
        /// This is used to ensure that when a variable declaration is copied, all references to which
        /// it is bound are replaced by references to the copied variable declaration. Normally this map
        /// contains a binding for each local variable that requires rebinding, but in some cases the
        /// copying is not done in conjunction with any rebinding of variables, in which case the parameter
        /// can be null, meaning that no rebindings have been set up.
        /// </param>
        /// <returns>
        /// the copy of the original expression
        /// </returns>

        
        public override Expression copy(RebindingMap rebindings)
        {
            // The copy gets a fresh Operand bound to itself; only the target expression and the
            // location are carried over.
            DeleteExpression deleteExpression = new DeleteExpression(getTargetExp().copy(rebindings));
            ExpressionTool.copyLocationInfo(this, deleteExpression);
            return deleteExpression;
        }

        /// <summary>
        /// Export the query tree as XML. This method generates an XML element named "delete"
        /// containing the target expression.
        /// </summary>
        /// <param name="out">The expression presenter used to display the structure</param>

        [IKVM.Attributes.Throws(typeof(net.sf.saxon.trans.XPathException))]
        public override void export(net.sf.saxon.trace.ExpressionPresenter @out)
        {
            @out.startElement("delete", this);
            getTargetExp().export(@out);
            @out.endElement();
        }


        /// <summary>
        /// Evaluate the expression, returning all the effects
        /// on a supplied PendingUpdateList
        /// </summary>
        /// <param name="context">The XPath dynamic evaluation context</param>
        /// <param name="pul">The pending update list to be augmented with all pending updates
        /// generated by evaluating this expression. Note that this 
        /// expression is an updating expression, and evaluating it simply adds
        /// update actions to the supplied PUL.</param>

        [IKVM.Attributes.Throws(typeof(net.sf.saxon.trans.XPathException))]
        public override void evaluatePendingUpdates(net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.PendingUpdateList pul)
        {
            // An empty target sequence adds no actions and is not an error.
            SequenceIterator targetIter = getTargetExp().iterate(context);
            for (; ; )
            {
                // The cast assumes every item is a node, which typeCheck enforces by requiring a
                // node sequence for the target.
                NodeInfo target = (NodeInfo)targetIter.next();
                if (target == null)
                {
                    break;
                }
                else if ((Object)(target) is MutableNodeInfo)
                {
                    // A target with no parent adds no pending action and raises no error, so
                    // deleting a document node or a detached node leaves nothing to do.
                    if (target.getParent() == null)
                    {
                        // The node to be deleted has no parent; do nothing.
                    }
                    else
                    {
                        try
                        {
                            DeleteAction action = new DeleteAction(target);
                            action.setOriginator(this);
                            ((PendingUpdateListImpl)pul).add(action);
                        }
                        catch (XPathException err)
                        {
                            err.maybeSetLocation(getLocation());
                            err.maybeSetContext(context);
                            throw err;
                        }

                    }
                }
                else
                {
                    XPathException err = new XPathException("Node to be deleted is not an updateable node", "SXUP0081");
                    err.setLocation(getLocation());
                    throw err;
                }
            }
        }


    }
}
