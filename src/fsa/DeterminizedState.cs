/*
 * A state of a determinized automaton that records which states of the source nondeterministic
 * machine it stands for, as an integer set of their state numbers. originalTerms and
 * reachableStates both walk that set, look each number up in the given machine, and collect either
 * every term on those states' edges or the target states reached by one term. The provenance must
 * be set before either method is called, and the field is marked NonSerialized.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
namespace com.weldelia.fsa {
[Serializable]
public class DeterminizedState : AutomatonState {

	[NonSerialized]
	private net.sf.saxon.sort.IntSet provenance = null;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public DeterminizedState(FiniteStateMachine machine) : base(machine) {}

	public virtual void setProvenance(net.sf.saxon.sort.IntSet provenance) {
		this.provenance = provenance;
	}

	public virtual net.sf.saxon.sort.IntSet getProvenance() {
		return provenance;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal virtual java.util.Set originalTerms(FiniteStateMachine machine) {
		java.util.Set terms = new java.util.HashSet(10);
		net.sf.saxon.sort.IntIterator stateSub = provenance.iterator();
		while (stateSub.hasNext()) {
			int subState = stateSub.next();
			// The cast requires every provenance number to name a NonDeterminizedState in this
			// machine.
			NonDeterminizedState s = (NonDeterminizedState)machine.getState(subState);
			java.util.Iterator edges = s.getEdges();
			while (edges.hasNext()) {
				Edge e = (Edge)edges.next();
				// Collecting into a set means a term found on several substates' edges is kept
				// once.
				terms.add((object)e.getTerm());
			}
		}
		return terms;
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	internal virtual java.util.Set reachableStates(com.weldelia.schema.Term consume, FiniteStateMachine machine) {
		java.util.Set reachable = new java.util.HashSet(5);
		net.sf.saxon.sort.IntIterator stateSub = provenance.iterator();
		while (stateSub.hasNext()) {
			int subState = stateSub.next();
			NonDeterminizedState s = (NonDeterminizedState)machine.getState(subState);
			Edge e;
			// A MaxOccursTerm is followed through each substate's max transition instead of being
			// looked up by term.
			if (consume is Edge.MaxOccursTerm) {
				e = s.getMaxTransition();
				if (e != null) {
					reachable.add((object)e.getTargetState());
				}
			} else {
				e = s.getEdge(consume);
				// Substates without a matching edge add nothing, so the result can be empty.
				if (e != null) {
					reachable.add((object)e.getTargetState());
				}
			}
		}
		return reachable;
	}



	/// <summary>
	/// SerializationInfo Constructor
	/// </summary>
	/// <remarks>Generated for ISerializable Implementation</remarks>
	protected DeterminizedState(SerializationInfo info, StreamingContext context) : base(info, context) {
	}
}
}
