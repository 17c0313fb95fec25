/*
 * A nondeterministic automaton state that holds a list of lambda transitions to other states.
 * Adding a transition to a final state also marks this state final. The list is created on first
 * use and ignores repeated targets. displayLambdaTransitions prints the target state numbers to
 * standard error.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
namespace com.weldelia.fsa {
[Serializable]
public class NonDeterminizedState : AutomatonState {

	[NonSerialized]
	private java.util.List lambdaTransitions = null;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public NonDeterminizedState(FiniteStateMachine machine) : base(machine) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void addLambdaTransition(AutomatonState newState) {
		// Finality is copied from the target only when the transition is added.
		if (newState.isFinalState()) {
			setFinalState(true);
		}
		// The list stays null until the first add, so getLambdaTransitions returns null for a
		// state without lambda transitions.
		if (lambdaTransitions == null) {
			lambdaTransitions = new java.util.ArrayList(3);
		}

		if (!lambdaTransitions.contains(newState)) {
			lambdaTransitions.add((object)newState);
		}

	}

	public virtual java.util.List getLambdaTransitions() {
		return lambdaTransitions;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void displayLambdaTransitions() {
		if (lambdaTransitions != null) {
			net.sf.saxon.om.FastStringBuffer sb = new net.sf.saxon.om.FastStringBuffer(64);
			sb.append("   lambda transitions -> ");
			for (int i = 0; i < lambdaTransitions.size(); i++) {
				// A separator follows every entry but the last, so targets 4 and 7 print as "4,
				// 7".
				sb.append("" + ((AutomatonState)lambdaTransitions.get(i)).stateNumber + ((i >= lambdaTransitions.size() - 1) ? "" : ", "));
			}
			java.lang.System.err.println((object)sb);
		}
	}

	/// <summary>
	/// SerializationInfo Constructor
	/// </summary>
	/// <remarks>Generated for ISerializable Implementation</remarks>
	protected NonDeterminizedState(SerializationInfo info, StreamingContext context) : base(info, context) {
	}
}
}
