/*
 * Compiles and runs a delete expression. At compile time the target is rewritten by the usual
 * passes and statically checked to be a node sequence, which raises XUTY0007 otherwise. At run
 * time, evaluatePendingUpdates walks the target nodes. A node that is not mutable is rejected with
 * SXUP0081, and a node without a parent is skipped without error. Every other node becomes a
 * DeleteAction, tagged with this expression as originator and added to the pending update list.
 * Nothing is deleted here; deletion happens later, when the list is applied.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.bytecode;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using javax.xml.transform;
#pragma warning disable 109, 1591

namespace com.weldelia.update
{
	[Serializable]
	public class DeleteExpression : BasicUpdatingExpression
	{
		[LineNumberTable(new byte[] { 159, 177, 104, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public DeleteExpression(Expression target)
		{
			targetExpression = target;
		}

		[LineNumberTable(49), MethodImpl(MethodImplOptions.NoInlining)]
		public override Iterator iterateSubExpressions()
		{
			// The target is the only child expression.
			return new MonoIterator(targetExpression);
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			16,
			114
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			targetExpression = visitor.simplify(targetExpression);
			return this;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			52,
			211,
			142,
			107,
			153
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			targetExpression = visitor.typeCheck(targetExpression, contextItemType);
			// The role names the delete operand, so a static type failure is reported against it
			// with error code XUTY0007.
			RoleLocator roleLocator = new RoleLocator(10, "delete", 0);
			roleLocator.setErrorCode("XUTY0007");
			// The static check may wrap or replace the target, so the field is reassigned with the
			// result.
			targetExpression = TypeChecker.staticTypeCheck(targetExpression, SequenceType.NODE_SEQUENCE, false, roleLocator, visitor);
			return this;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			85,
			115
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			targetExpression = visitor.optimize(targetExpression, contextItemType);
			return this;
		}

		[LineNumberTable(new byte[]
		{
			94,
			105,
			99,
			130,
			115
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression promote(PromotionOffer offer, Expression parent)
		{
			// Same promotion pattern as CopyModifyExpression: the whole expression may be taken by
			// the offer; otherwise only the target is promoted.
			Expression expression = offer.accept(parent, this);
			if (expression != null)
			{
				return expression;
			}
			targetExpression = doPromotion(targetExpression, offer);
			return this;
		}

		[LineNumberTable(161), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			return new DeleteExpression(targetExpression.copy());
		}

		public override bool replaceSubExpression(Expression original, Expression replacement)
		{
			// Matching is by reference; the return value tells the caller whether a replacement
			// happened.
			int num = 0;
			if (targetExpression == original)
			{
				targetExpression = replacement;
				num = 1;
			}
			return num != 0;
		}

		[LineNumberTable(new byte[]
		{
			160,
			74,
			108,
			108,
			103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void explain(ExpressionPresenter @out)
		{
			@out.startElement("delete");
			targetExpression.explain(@out);
			@out.endElement();
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			160,
			90,
			141,
			108,
			99,
			133,
			104,
			144,
			103,
			135,
			234,
			71,
			103,
			103,
			255,
			1,
			69,
			226,
			60,
			97,
			103,
			103,
			167,
			133
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void evaluatePendingUpdates(XPathContext context, PendingUpdateList pul)
		{
			// The nodes are read lazily, so an error raised partway through leaves the actions for
			// earlier nodes already added to the list.
			SequenceIterator sequenceIterator = targetExpression.iterate(context);
			for (;;)
			{
				NodeInfo nodeInfo = (NodeInfo)sequenceIterator.next();
				if (nodeInfo == null)
				{
					break;
				}
				if (!(nodeInfo is MutableNodeInfo))
				{
					XPathException ex = new XPathException("Node to be deleted is not an updateable node", "SXUP0081");
					ex.setLocator(this);
					throw ex;
				}
				// Parentless nodes, such as a document root, are silently dropped, so deleting one
				// is a no-op rather than an error.
				if (nodeInfo.getParent() == null)
				{
					continue;
				}
				try
				{
					// A node listed twice by the target yields two actions. The second one finds
					// the node already deleted when applied, so the duplicate is harmless.
					DeleteAction deleteAction = new DeleteAction(nodeInfo);
					deleteAction.setOriginator(this);
					((PendingUpdateListImpl)pul).add(deleteAction);
				}
				catch (XPathException ex2)
				{
					// Location and context are filled in only where the exception does not already
					// carry them, and the exception is then rethrown unchanged.
					ex2.maybeSetLocation(this);
					ex2.maybeSetContext(context);
					throw;
				}
			}
		}

		[LineNumberTable(243), MethodImpl(MethodImplOptions.NoInlining)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			return new InterpretedExpressionCompiler();
		}

		[HideFromJava]
		protected DeleteExpression(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

#pragma warning restore 1591

		private Expression targetExpression;
	}
}
