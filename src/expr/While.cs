using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Sequence = net.sf.saxon.om.Sequence;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using Item = net.sf.saxon.om.Item;

namespace com.weldelia.expr
{
	/// <summary>
	/// Runs its action repeatedly while the test holds, producing output only through the action.
	/// </summary>
	[Serializable]
	public class While : Instruction
	{

		/// <summary>
		/// We have:  saxon:while(test, block).  A block can contain any sequence constructor (e.g. text and xsl:elements) except variable declarations. The implementation enables this incrementally.
		/// </summary>
		private Expression test;
		private Expression action;
        [LineNumberTable(new byte[]
		{
			159, 173, 104, 103, 103, 103, 103
		})]
		public While(Expression test, Expression action)
		{
			this.test = test;
			this.action = action;
			// Adopting both children at construction sets their parent links before any visitor
			// pass runs.
			adoptChildExpression(test);
			adoptChildExpression(action);
		}

		/// <summary>
		///  Get the name code of this instruction.
		/// </summary>
		///  <returns> The name code </returns>
		public override int getInstructionNameCode()
		{
			return 271;
		}

		/// <summary>
		/// Get the repeated action
		/// </summary>
		/// <returns> the action. </returns>
		public virtual Expression getActionExpression()
		{
			return action;
		}

		/// <summary>
		/// Simplify an expression
		/// </summary>
		/// <returns> the simplified expression </returns>
		/// <exception cref="XPathException"> if any error is found in simplifying the expression </exception>
        [LineNumberTable(new byte[]
		{
			17, 114, 114
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			test = visitor.simplify(test);
			action = visitor.simplify(action);
			return this;
		}

		/// <summary>
		/// Type-check the expression
		/// </summary>
		/// <exception cref="XPathException"> if any error is found during type checking </exception>
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			24, 115, 108, 115, 108
		})]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			test = visitor.typeCheck(test, contextItemType);
			adoptChildExpression(test);
			// The visitor may return a different expression object, so each result is re-adopted
			// to keep its parent link pointing at this instruction.
			action = visitor.typeCheck(action, contextItemType);
			adoptChildExpression(action);
			return this;
		}

		/// <summary>
		/// Perform optimisation of an expression and its subexpressions.
		/// </summary>
		/// <param name="visitor">  an expression visitor </param>
		/// <returns> the original expression, rewritten to perform the necessary
		/// optimizations </returns>
		/// <exception cref="XPathException"> if an error is discovered during this phase
		/// (typically a type error) </exception>
		[LineNumberTable(new byte[]
		{
			33, 115, 108, 115, 108
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			test = visitor.optimize(test, contextItemType);
			adoptChildExpression(test);
			action = visitor.optimize(action, contextItemType);
			adoptChildExpression(action);
			return this;
		}

		/// <summary>
		/// Copy an expression. This makes a deep copy.
		/// </summary>
		/// <returns> the copy of the original expression </returns>
        [LineNumberTable(99)]
		public override Expression copy()
		{
			// Both children are copied, so the new instruction adopts fresh subtrees and the
			// originals keep their parent.
			return new While(test.copy(), action.copy());
		}

		/// <summary>
		/// Get the item type of the items returned, which is that of the action
		/// </summary>
        [LineNumberTable(111)]
		public override ItemType getItemType(TypeHierarchy th)
		{
			// Only the action contributes items to the result. The test's value is used solely as
			// a condition.
			return action.getItemType(th);
		}

        /// <summary>
        /// Pass a promotion offer to a subexpression
        /// </summary>
        /// <exception cref="XPathException">if any error is found during promotion.</exception>
        [LineNumberTable(new byte[]
		{
			71, 106, 147, 115
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void promoteInst(PromotionOffer offer)
		{
			// The action always receives the offer. The test is skipped for offers whose action is
			// 15.
			if (offer.action != 15)
			{
				test = doPromotion(test, offer);
			}
			action = doPromotion(action, offer);
		}

		/// <summary>
		/// Determine whether the while statement creates new nodes.
		/// This is useful when checking whether it can be influenced by a node-id or document-order request.
		/// It isn't entirely accurate, for example (saxon:while(false, <a/>)) creates no new nodes.
		/// </summary>
		/// <returns>true if the expression creates new nodes (other than to return one
		/// of the nodes that forms part of its input).</returns>
        [LineNumberTable(new byte[]
		{
			84, 108
		})]
		public sealed override bool createsNewNodes()
		{
			// Only the action's special properties are consulted. The test is never asked whether
			// it creates nodes.
			int props = action.getSpecialProperties();
			return (props & 4194304) == 0;
		}

		/// <summary>
		/// Iterate over the subexpressions within this expression
		/// </summary>
		/// <returns> the subexpressions, as an iterator </returns>
        [LineNumberTable((ushort)146), Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
		public override java.util.Iterator iterateSubExpressions()
		{
			return new PairIterator(test, action);
		}

		/// <summary>
		/// Determine whether the given subexpression is evaluated repeatedly
		/// </summary>
		/// <param name="child"> the immediate subexpression that we are testing </param>
		/// <returns> true if the child is the repeated action </returns>
		public override bool hasLoopingSubexpression(Expression child)
		{
			return child == action;
		}

		/// <summary>
		/// Replace one subexpression with a replacement subexpression
		/// </summary>
		/// <param name="original"> the original subexpression </param>
		/// <param name="replacement"> the replacement subexpression </param>
		/// <returns> true if the original subexpression is found </returns>
		public override bool replaceSubExpression(Expression original, Expression replacement)
		{
			bool found = false;
			// Both children are compared by reference and checked independently, so if one object
			// is both test and action, both are replaced.
			if (test == original)
			{
				test = replacement;
				found = true;
			}
			if (action == original)
			{
				action = replacement;
				found = true;
			}
			return found;
		}

		/// <summary>
		/// Evaluate the instruction.
		/// </summary>
        [LineNumberTable(new byte[]
		{
			160, 69, 110, 142
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override TailCall processLeavingTail(XPathContext context)
		{
			// The test is re-evaluated before every pass against the same context, so the loop
			// ends only when something the action does changes the test's effective boolean value.
			// If the test starts false, the action never runs.
			while (test.effectiveBooleanValue(context))
			{
				action.process(context);
			}
			// All output has already been pushed by the action's process calls, so there is no
			// pending tail call to hand back.
			return null;
		}

		/// <summary>
		///Diagnostic print of expression structure. The abstract expression tree
		/// is written to the supplied output destination.
		/// </summary>
        [LineNumberTable(new byte[]
		{
			160, 82, 108, 108, 107, 108, 102, 103
		})]
		public override void explain(ExpressionPresenter @out)
		{
			@out.startElement("saxonWhile");
			test.explain(@out);
			// The test is written directly under saxonWhile, while the action is wrapped in a "do"
			// element, so readers can tell the two apart.
			@out.startSubsidiaryElement("do");
			action.explain(@out);
			@out.endSubsidiaryElement();
			@out.endElement();
		}

		[HideFromJava]
		static While()
		{
			Instruction.xz();
		}

		[HideFromJava]
		protected While(SerializationInfo arg_1, StreamingContext arg_2)
			: base(arg_1, arg_2)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new static void InitializeClass() { }
    }
}
