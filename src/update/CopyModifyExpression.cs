/*
 * Evaluates a copy-modify expression. It collects the updates from the modify clause into a new
 * pending update list and applies them at once. It then checks that only trees reached through the
 * copy bindings were changed, and finally evaluates the return clause against the modified copies.
 * The four evaluation entry points all call doUpdates first, so the updates are applied again on
 * every evaluation, before any result is produced. The compile-time passes rewrite the three child
 * expressions in place and always return this object. The copy bindings arrive separately through
 * setCopyBindings, which must be called before the expression is evaluated, copied or explained.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.bytecode;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.evpull;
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
	public class CopyModifyExpression : Expression
	{
		/// <summary>
		/// copyBindings stays null here; the caller supplies it afterwards through setCopyBindings.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 184, 104, 103, 103, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public CopyModifyExpression(Expression updateExp, Expression returnExp, int validationMode)
		{
			this.updateExp = updateExp;
			this.returnExp = returnExp;
			this.validationMode = validationMode;
		}

		public virtual void setCopyBindings(Expression copyBindings)
		{
			this.copyBindings = copyBindings;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			161,
			24,
			108,
			109,
			141,
			102,
			141,
			108,
			99,
			130,
			104,
			98,
			238,
			75,
			140,
			108,
			104,
			104,
			136
		}), MethodImpl(MethodImplOptions.NoInlining)]
		private void doUpdates(XPathContext context)
		{
			// Each call starts with an empty list, so the list holds only the updates produced by
			// this evaluation of the modify clause.
			PendingUpdateList pendingUpdateList = context.getConfiguration().newPendingUpdateList();
			updateExp.evaluatePendingUpdates(context, pendingUpdateList);
			// The updates are applied before the affected-tree check below runs; validationMode is
			// passed through unchanged to the list.
			pendingUpdateList.apply(context, validationMode);
			// The nodes produced by the copy bindings are gathered into a set so they can be
			// compared, by equality, with the roots of the trees that were changed.
			HashSet hashSet = new HashSet();
			SequenceIterator sequenceIterator = copyBindings.iterate(context);
			for (;;)
			{
				NodeInfo nodeInfo = (NodeInfo)sequenceIterator.next();
				if (nodeInfo == null)
				{
					break;
				}
				hashSet.add(nodeInfo);
			}
			// Every affected tree reported by the list must equal one of the bound nodes. For
			// example, with copies A and B bound, an update inside A gives affected {A}, which is
			// contained, so the check passes. An update to a node in some other document adds that
			// document's root, which is not in the set, so XUDY0014 is raised. An empty modify
			// clause leaves the affected set empty, and that always passes.
			if (!hashSet.containsAll(pendingUpdateList.getAffectedTrees()))
			{
				XPathException ex = new XPathException("A node that was not created during the copy phase has been updated during the modify phase");
				ex.setErrorCode("XUDY0014");
				ex.setLocator(this);
				ex.setXPathContext(context);
				throw ex;
			}
		}

		[LineNumberTable(72), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeCardinality()
		{
			// The expression's result is whatever the return clause yields, so its cardinality is
			// taken from it.
			return returnExp.getCardinality();
		}

		[LineNumberTable(91), MethodImpl(MethodImplOptions.NoInlining)]
		public override ItemType getItemType(TypeHierarchy th)
		{
			return returnExp.getItemType(th);
		}

		public override bool isUpdatingExpression()
		{
			// Reports itself as non-updating: its updates are applied inside doUpdates, and no
			// pending updates are handed back to the caller.
			return false;
		}

		[LineNumberTable(new byte[] { 64, 127, 3 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Iterator iterateSubExpressions()
		{
			// Lists the children in the order modify, return, copy bindings; copyBindings must
			// already be set, or a null element is iterated.
			Expression[] args = new Expression[]
			{
				updateExp,
				returnExp,
				copyBindings
			};
			return Arrays.asList(args).iterator();
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			77,
			109,
			181,
			109,
			181
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void checkForUpdatingSubexpressions()
		{
			// The modify clause must be an updating expression, or one the tool accepts in an
			// updating context; the return clause, checked next, must not be updating.
			if (!ExpressionTool.isAllowedInUpdatingContext(updateExp))
			{
				string message = "Expression in modify clause must be an updating expression (or () or error())";
				string errorCode = "XUST0002";
				throw new XPathException(message, errorCode);
			}
			if (returnExp.isUpdatingExpression())
			{
				string message2 = "Expression in return clause must not be an updating expression";
				string errorCode2 = "XUST0001";
				throw new XPathException(message2, errorCode2);
			}
		}

		public override bool replaceSubExpression(Expression original, Expression replacement)
		{
			// Children are matched by reference, and only the first matching slot is replaced.
			if (original == updateExp)
			{
				updateExp = replacement;
				return true;
			}
			if (original == returnExp)
			{
				returnExp = replacement;
				return true;
			}
			if (original == copyBindings)
			{
				copyBindings = replacement;
				return true;
			}
			return false;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			120,
			114,
			114,
			114
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			// Each child is replaced by the visitor's result; the node itself is never replaced,
			// so this is returned.
			copyBindings = visitor.simplify(copyBindings);
			updateExp = visitor.simplify(updateExp);
			returnExp = visitor.simplify(returnExp);
			return this;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			160,
			94,
			115,
			115,
			115
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			// The children are type-checked in the same order as in simplify, with the same
			// context item type.
			copyBindings = visitor.typeCheck(copyBindings, contextItemType);
			updateExp = visitor.typeCheck(updateExp, contextItemType);
			returnExp = visitor.typeCheck(returnExp, contextItemType);
			return this;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			160,
			121,
			115,
			115,
			115
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			copyBindings = visitor.optimize(copyBindings, contextItemType);
			updateExp = visitor.optimize(updateExp, contextItemType);
			returnExp = visitor.optimize(returnExp, contextItemType);
			return this;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			160,
			147,
			105,
			99,
			130,
			115,
			115,
			115
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression promote(PromotionOffer offer, Expression parent)
		{
			// If the offer accepts this expression as a whole, its replacement is returned;
			// otherwise the offer is pushed down into each child.
			Expression expression = offer.accept(parent, this);
			if (expression != null)
			{
				return expression;
			}
			updateExp = doPromotion(updateExp, offer);
			returnExp = doPromotion(returnExp, offer);
			copyBindings = doPromotion(copyBindings, offer);
			return this;
		}

		[LineNumberTable(new byte[]
		{
			160,
			167,
			159,
			3,
			113
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			// This is a deep copy: every child is copied, and the copied bindings are set on the
			// new node, because the constructor does not take them.
			CopyModifyExpression copyModifyExpression = new CopyModifyExpression(updateExp.copy(), returnExp.copy(), validationMode);
			copyModifyExpression.setCopyBindings(copyBindings.copy());
			return copyModifyExpression;
		}

		[LineNumberTable(new byte[]
		{
			160,
			181,
			108,
			108,
			108,
			103,
			108,
			108,
			103,
			108,
			108,
			103,
			103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void explain(ExpressionPresenter @out)
		{
			// Writes a copyModify element with copyBindings, modify and return child elements, in
			// that order.
			@out.startElement("copyModify");
			@out.startElement("copyBindings");
			copyBindings.explain(@out);
			@out.endElement();
			@out.startElement("modify");
			updateExp.explain(@out);
			@out.endElement();
			@out.startElement("return");
			returnExp.explain(@out);
			@out.endElement();
			@out.endElement();
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			160,
			211,
			103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(XPathContext context)
		{
			// The updates are applied first, so the return clause sees the modified copies.
			doUpdates(context);
			return returnExp.iterate(context);
		}

		[LineNumberTable(new byte[]
		{
			160,
			233,
			103
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override Item evaluateItem(XPathContext context)
		{
			doUpdates(context);
			return returnExp.evaluateItem(context);
		}

		[LineNumberTable(new byte[]
		{
			161,
			6,
			103
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override EventIterator iterateEvents(XPathContext context)
		{
			doUpdates(context);
			return returnExp.iterateEvents(context);
		}

		[LineNumberTable(new byte[]
		{
			161,
			19,
			103,
			108
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void process(XPathContext context)
		{
			// Same order as the other entry points: apply the updates, then push the return
			// clause's output to the context.
			doUpdates(context);
			returnExp.process(context);
		}

		[LineNumberTable(434), MethodImpl(MethodImplOptions.NoInlining)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			return new InterpretedExpressionCompiler();
		}

		[HideFromJava]
		protected CopyModifyExpression(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

#pragma warning restore 1591

		/// <summary>
		/// The modify clause, evaluated for pending updates only.
		/// </summary>
		private Expression updateExp;

		/// <summary>
		/// The return clause, which supplies the value and type of the whole expression.
		/// </summary>
		private Expression returnExp;

		private Expression copyBindings;

		/// <summary>
		/// Passed to PendingUpdateList.apply when the updates are applied.
		/// </summary>
		private int validationMode;
	}
}
