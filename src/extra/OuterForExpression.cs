/*
 * Evaluates a for-expression whose body still runs once when the input sequence is empty: the
 * range variable is bound to the empty sequence and any position variable to zero. Every
 * evaluation path (iterate, iterateEvents, process, evaluatePendingUpdates) wraps the input in a
 * lookahead iterator and checks hasNext. If there are items, it maps the body over each one; if
 * not, it takes the single empty-input branch. Variables are passed to the body through local
 * slots in the XPathContext, so the body reads whatever was last written to those slots.
 */
using System;
using net.sf.saxon.evpull;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.@value;
using System.Runtime.Serialization;

namespace com.weldelia.extra
{

[Serializable()]
public class OuterForExpression : ForExpression
{
	internal bool allowEmpty;


	/// <summary>
	/// Optimizes the sequence first, then the action. When either child is replaced, the new child
	/// is adopted, cached static properties are reset and optimization restarts, so this is
	/// returned only after a pass in which neither child changes.
	/// </summary>
	public override Expression optimize(ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
	{
		Expression exp;
		exp = visitor.optimize(sequence, contextItemType);
		if ((object)exp != (object)sequence)
		{
			sequence = exp;
			adoptChildExpression(sequence);
			visitor.resetStaticProperties();
			return optimize(visitor, contextItemType);
		}
		exp = visitor.optimize(action, contextItemType);
		if ((object)exp != (object)action)
		{
			action = exp;
			adoptChildExpression(action);
			visitor.resetStaticProperties();
			return optimize(visitor, contextItemType);
		}
		return this;
	}



	public OuterForExpression()
	{
		allowEmpty = true;
	}

	/// <summary>
	/// The range variable may be empty or a single item, because the empty-input branch binds it to
	/// the empty sequence.
	/// </summary>
	protected internal override int getRangeVariableCardinality()
	{
		return StaticProperty.ALLOWS_ZERO_OR_ONE;
	}



	public override Expression copy()
	{
		OuterForExpression f = new OuterForExpression();
		f.setRequiredType(requiredType);
		f.setVariableQName(variableName);
		f.setSequence(sequence.copy());
		// The copied action still refers to this expression's variables until the rebinding calls
		// below redirect those references to the new binding objects.
		Expression r = action.copy();
		f.setAction(r);

		f.variableName = variableName;
		ExpressionTool.rebindVariableReferences(r, this, f);
		if ((object)positionVariable != null)
		{
			// A fresh position variable with the same name is created so that the copy does not
			// share slots with the original.
			PositionVariable p = new PositionVariable();
			p.setVariableQName(positionVariable.getVariableQName());
			f.setPositionVariable(p);
			ExpressionTool.rebindVariableReferences(r, positionVariable, p);
		}
		return f;
	}



	public override SequenceIterator iterate(XPathContext context)
	{
		SequenceIterator forValues = sequence.iterate(context);
		// Lookahead lets hasNext test for emptiness without consuming the first item, so the
		// mapping iterator still receives it.
		LookaheadIterator look = LookaheadIteratorImpl.makeLookaheadIterator(forValues);
		if (look.hasNext())
		{
			// A slot of -1 tells MappingAction there is no position variable.
			int posslot = (object)positionVariable == null ? -1 : positionVariable.getLocalSlotNumber();
			MappingAction map = new MappingAction(context, getLocalSlotNumber(), posslot, action);
			return new MappingIterator(look, map);
		}
		else
		{
			// Empty input: the body is evaluated once with the variable set to the empty sequence.
			// For example, "at $i" over () gives $i = 0.
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if ((object)positionVariable != null)
			{
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			return action.iterate(context);
		}
	}




	public override EventIterator iterateEvents(XPathContext context)
	{
		SequenceIterator forValues = sequence.iterate(context);
		LookaheadIterator look = LookaheadIteratorImpl.makeLookaheadIterator(forValues);
		if (look.hasNext())
		{
			// Unlike MappingAction, the event version receives the PositionVariable object itself
			// rather than a slot number.
			EventMappingAction map = new EventMappingAction(context, getLocalSlotNumber(), positionVariable, action);
			return new EventMappingIterator(look, map);
		}
		else
		{
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if ((object)positionVariable != null)
			{
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			return action.iterateEvents(context);
		}
	}



	public override void process(XPathContext context)
	{
		SequenceIterator forValues = sequence.iterate(context);
		// Positions are 1-based and the counter is incremented after each use, so items a, b, c
		// get 1, 2, 3.
		int index = 1;
		int slotnum = getLocalSlotNumber();

		int posslot = -1;
		if ((object)positionVariable != null)
		{
			posslot = positionVariable.getLocalSlotNumber();
		}
		LookaheadIterator look = LookaheadIteratorImpl.makeLookaheadIterator(forValues);
		if (look.hasNext())
		{
			for (;;)
			{
				Item nextVal = look.next();
				// A null item marks the end of the input.
				if (nextVal == null)
				{
					break;
				}
				context.setLocalVariable(slotnum, nextVal);
				if (posslot >= 0)
				{
					context.setLocalVariable(posslot, Int64Value.makeIntegerValue(index++));
				}
				action.process(context);
			}
		}
		else
		{
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if ((object)positionVariable != null)
			{
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			action.process(context);
		}
	}

	/// <summary>
	/// Follows the same binding steps as process, but each evaluation of the body adds its updates
	/// to pul instead of producing output.
	/// </summary>
	public override void evaluatePendingUpdates(XPathContext context, net.sf.saxon.expr.PendingUpdateList pul)
	{
		SequenceIterator forValues = sequence.iterate(context);
		int index = 1;
		int slotnum = getLocalSlotNumber();

		int posslot = -1;
		if ((object)positionVariable != null)
		{
			posslot = positionVariable.getLocalSlotNumber();
		}
		LookaheadIterator look = LookaheadIteratorImpl.makeLookaheadIterator(forValues);
		if (look.hasNext())
		{
			for (;;)
			{
				Item nextVal = look.next();
				if (nextVal == null)
				{
					break;
				}
				context.setLocalVariable(slotnum, nextVal);
				if (posslot >= 0)
				{
					context.setLocalVariable(posslot, Int64Value.makeIntegerValue(index++));
				}
				action.evaluatePendingUpdates(context, pul);
			}
		}
		else
		{
			context.setLocalVariable(getLocalSlotNumber(), EmptySequence.getInstance());
			if ((object)positionVariable != null)
			{
				context.setLocalVariable(positionVariable.getLocalSlotNumber(), IntegerValue.ZERO);
			}
			action.evaluatePendingUpdates(context, pul);
		}
	}



	protected internal override void explainSpecializedAttributes(ExpressionPresenter @out)
	{
		// Marks the expression as an outer for in explain output.
		@out.emitAttribute("outer", "true");
	}

	/// <summary>
	/// Deserialization constructor; all state is restored by the base class.
	/// </summary>
	protected OuterForExpression(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
}
