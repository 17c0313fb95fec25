/*
 * Implements a "for" expression whose return clause still runs once when the input sequence is
 * empty. In that case the range variable is bound to the empty sequence and any position variable
 * to 0. Each evaluation mode (iterate, iterateEvents, process, evaluatePendingUpdates) first peeks
 * at the input through a lookahead iterator. A non-empty input is mapped item by item as in an
 * ordinary for; an empty input triggers the single fallback evaluation. optimize repeats until
 * neither child changes, and copy clones the children and rebinds variable references to the copy.
 */
using System;
using System.Runtime.Serialization;

using IKVM.Attributes;

using net.sf.saxon.evpull;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;

using com.weldelia.ee.bytecode;



namespace com.weldelia.expr {

	/**
	 * An outer "for" expression: "for $x allowing empty in expr return expr"
	 */

	[Serializable]
	public class OuterForExpression : ForExpression {
	
		[LineNumberTable(23)]
		public OuterForExpression() {
		}

		[LineNumberTable(new byte[]{159, 184, 110, 105, 103, 108, 102, 171, 110, 105, 103, 108, 134, 171})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.trans.XPathException"})]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType) {
			// Whenever either child changes, the method restarts from the top so both children are
			// re-optimised against the reset static properties. It returns this only when a full
			// pass changes nothing.
			Expression newSequence = visitor.optimize(sequence, contextItemType);
			if (newSequence != sequence) {
				sequence = newSequence;
				adoptChildExpression(sequence);
				visitor.resetStaticProperties();
				return optimize(visitor, contextItemType);
			}
			Expression newAction = visitor.optimize(action, contextItemType);
			if (newAction != action) {
				action = newAction;
				adoptChildExpression(action);
				visitor.resetStaticProperties();
				return optimize(visitor, contextItemType);
			}
			return this;
		}

		protected internal override int getRangeVariableCardinality() {
			// The range variable holds either one item or, in the empty case, the empty sequence,
			// hence zero-or-one.
			return StaticProperty.ALLOWS_ZERO_OR_ONE;
		}

		[LineNumberTable(19)]
		public override Expression copy() {
			OuterForExpression forExpression = new OuterForExpression();
			forExpression.setRequiredType(requiredType);
			forExpression.setVariableQName(variableName);
			forExpression.setSequence(sequence.copy());
			Expression expression = action.copy();
			forExpression.setAction(expression);
			forExpression.variableName = variableName;
			// References inside the copied action still point at this expression's binding. This
			// call redirects them to the new copy.
			ExpressionTool.rebindVariableReferences(expression, this, forExpression);
			if (positionVariable != null) {
				// The copy gets a fresh PositionVariable with the same name, and references to the
				// old one are rebound so the copies share no binding objects.
				PositionVariable positionVariable = new PositionVariable();
				positionVariable.setVariableQName(this.positionVariable.getVariableQName());
				forExpression.setPositionVariable(positionVariable);
				ExpressionTool.rebindVariableReferences(expression, this.positionVariable, positionVariable);
			}
			return forExpression;
		}
		
		[LineNumberTable(50)]
		[ThrowsAttribute(new string[]{"net.sf.saxon.trans.XPathException"})]
		public override SequenceIterator iterate(XPathContext context) {
			SequenceIterator @base = sequence.iterate(context);
			// The lookahead tests for emptiness without consuming the first item, and the same
			// iterator is handed to the mapper so no item is lost.
			LookaheadIterator lookaheadIterator = LookaheadIteratorImpl.makeLookaheadIterator(@base);
			if (lookaheadIterator.hasNext()) {
				// A slot of -1 tells the mapping action that there is no position variable.
				int positionSlot = positionVariable != null ? positionVariable.getLocalSlotNumber() : -1;
				ForExpression.MappingAction mappingAction = new ForExpression.MappingAction(context, getLocalSlotNumber(), positionSlot, action);
				return new MappingIterator(lookaheadIterator, mappingAction);
			}
			// In the empty case, `for $x allowing empty in () return 1` yields 1 rather than an
			// empty result, because action runs once with $x bound to ().
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if (positionVariable != null) {
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			return action.iterate(context);
		}

		[LineNumberTable(81)]
		[ThrowsAttribute(new string[]{"net.sf.saxon.trans.XPathException"})]		
		public override EventIterator iterateEvents(XPathContext context) {
			SequenceIterator @base = sequence.iterate(context);
			LookaheadIterator lookaheadIterator = LookaheadIteratorImpl.makeLookaheadIterator(@base);
			if (lookaheadIterator.hasNext()) {
				// Unlike iterate, the event form passes the PositionVariable object itself rather
				// than its slot number.
				ForExpression.EventMappingAction eventMappingAction = new ForExpression.EventMappingAction(context, getLocalSlotNumber(), positionVariable, action);
				return new EventMappingIterator(lookaheadIterator, eventMappingAction);
			}
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if (positionVariable != null) {
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			return action.iterateEvents(context);
		}
		
		[LineNumberTable(new byte[] {101, 109, 98, 103, 98, 104, 140, 104, 137, 105, 105, 105, 100, 146, 108, 130, 113, 104, 150, 140})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.trans.XPathException"})]
		public override void process(XPathContext context) {
			SequenceIterator @base = sequence.iterate(context);
			// Positions start at 1 and are incremented after each use, so items a, b, c get 1, 2,
			// 3.
			int positionVar = 1;
			int localSlotNumber = getLocalSlotNumber();
			int positionSlot = -1;
			if (positionVariable != null) {
				positionSlot = positionVariable.getLocalSlotNumber();
			}
			LookaheadIterator lookaheadIterator = LookaheadIteratorImpl.makeLookaheadIterator(@base);
			if (lookaheadIterator.hasNext()) {
				Item item;
				while ((item = lookaheadIterator.next()) != null) {
					context.setLocalVariable(localSlotNumber, item);
					if (positionSlot >= 0) {
						context.setLocalVariable(positionSlot, Int64Value.makeIntegerValue(positionVar++));
					}
					action.process(context);
				}
				// Returning here stops the empty-input bindings below from also running after a
				// non-empty loop.
				return;
			}
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if (positionVariable != null) {
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			action.process(context);
		}
		
		[LineNumberTable(new byte[]{160, 75, 109, 98, 103, 98, 104, 140, 104, 137, 105, 
			105, 105, 100, 146, 109, 130, 113, 104, 150, 141})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.trans.XPathException"})]
		public override void evaluatePendingUpdates(XPathContext context, PendingUpdateList pul) {
			// This follows the same logic as process, but each action evaluation adds its updates
			// to pul instead of writing output.
			SequenceIterator unordered = sequence.iterate(context);
			int position = 1;
			int localSlotNumber = getLocalSlotNumber();
			int positionSlot = -1;
			if (positionVariable != null) {
				positionSlot = positionVariable.getLocalSlotNumber();
			}
			LookaheadIterator lookaheadIterator = LookaheadIteratorImpl.makeLookaheadIterator(unordered);
			if (lookaheadIterator.hasNext()) {
				Item item;
				while ((item = lookaheadIterator.next()) != null) {
					context.setLocalVariable(localSlotNumber, item);
					if (positionSlot >= 0) {
						context.setLocalVariable(positionSlot, Int64Value.makeIntegerValue(position++));
					}
					action.evaluatePendingUpdates(context, pul);
				}
				return;
			}
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if (positionVariable != null) {
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			action.evaluatePendingUpdates(context, pul);
		}

		[LineNumberTable(223)]
		public override ExpressionCompiler getExpressionCompiler() {
			return new OuterForExpressionCompiler();
		}
		
		[LineNumberTable(new byte[]{160, 114, 112})]
		protected internal override void explainSpecializedAttributes(ExpressionPresenter @out) {
			// The explain output marks this for expression as the outer variant.
			@out.emitAttribute("outer", "true");
		}

		[HideFromJava]
		static OuterForExpression() {
			// Base class static initialisation is triggered before this type is used.
			ForExpression.__clinit();
		}

		[HideFromJava]
		protected OuterForExpression(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public static void InitializeStatics()
		{
		}
	}
}
