/*
 * Models an automaton state that can also hold lambda transitions to other states. Adding one
 * marks this state final when the target is final. The target list is kept free of duplicates and
 * can be printed to standard error.
 */
using System;
using java.util;
using net.sf.saxon.tree.util;

namespace com.weldelia.ee.schema.fsa
{
	public class NonDeterminizedState : AutomatonState
	{
		[NonSerialized]
		private List lambdaTransitions;

		public NonDeterminizedState(FiniteStateMachine machine)
			: base(machine)
		{
			lambdaTransitions = null;
		}

		/// <summary>
		/// Finality is copied from the target at the time of the call, so a target that becomes
		/// final later does not update this state.
		/// </summary>
		public virtual void addLambdaTransition(AutomatonState newState)
		{
			if (newState.isFinalState())
			{
				setFinalState(true);
			}
			if (lambdaTransitions == null)
			{
				lambdaTransitions = new ArrayList(3);
			}
			if (!lambdaTransitions.contains(newState))
			{
				lambdaTransitions.add(newState);
			}
		}

		public virtual List getLambdaTransitions()
		{
			return lambdaTransitions;
		}

		public override void displayLambdaTransitions()
		{
			if (lambdaTransitions == null)
			{
				return;
			}
			FastStringBuffer fastStringBuffer = new FastStringBuffer(64);
			fastStringBuffer.append("   lambda transitions -> ");
			for (int i = 0; i < lambdaTransitions.size(); i++)
			{
				fastStringBuffer.append(new java.lang.StringBuilder().append(((AutomatonState)lambdaTransitions.get(i)).stateNumber).append(i >= lambdaTransitions.size() - 1 ? "" : ", ").toString());
			}
			java.lang.System.err.println(fastStringBuffer);
		}
	}
}
