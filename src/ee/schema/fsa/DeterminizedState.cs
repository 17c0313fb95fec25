/*
 * Represents a state of a determinized automaton and records its provenance, the set of state
 * numbers in the nondeterministic machine it was built from. Both lookup methods walk those
 * original states through the machine passed in. setProvenance must therefore be called first,
 * since provenance starts as null, and each number must name a NonDeterminizedState or the cast
 * fails.
 */
using java.util;
using System;
using IntSet = net.sf.saxon.z.IntSet;
using IntIterator = net.sf.saxon.z.IntIterator;
namespace com.weldelia.ee.schema.fsa{


public class DeterminizedState : AutomatonState
{
  [NonSerialized]
  private IntSet provenance;
  public DeterminizedState(FiniteStateMachine machine)
    : base(machine)
  {
        this.provenance = null;
  }
  public virtual void setProvenance(IntSet provenance) => this.provenance = provenance;

  public virtual IntSet getProvenance() => this.provenance;

  /// <summary>
  /// Collects the terms on every edge leaving any of the original states; duplicates collapse in
  /// the set.
  /// </summary>
  internal virtual Set originalTerms(FiniteStateMachine fsm)
  {
    HashSet hashSet = new HashSet(10);
    IntIterator intIterator = this.provenance.iterator();
    while (intIterator.hasNext())
    {
      NonDeterminizedState state = (NonDeterminizedState) fsm.getState(intIterator.next());
      Iterator edges = state.getEdges();
      while (edges.hasNext())
      {
        Edge edge = (Edge) edges.next();
        hashSet.add(edge.getTerm());
      }
    }
    return hashSet;
  }

  /// <param name="fsm">the finite state machine being searched</param>
  /// <returns>states reachable via the identified term</returns>
  internal virtual Set reachableStates(FiniteStateMachine.TermParticlePair p, FiniteStateMachine fsm)
  {
    HashSet hashSet = new HashSet(5);
    IntIterator intIterator = this.provenance.iterator();
    while (intIterator.hasNext())
    {
      NonDeterminizedState state = (NonDeterminizedState) fsm.getState(intIterator.next());
      // The max-occurs pseudo-term is followed through each state's max transition. Any other term
      // needs an edge whose particle is the same object as the pair's particle.
      if (p.term is Edge.MaxOccursTerm)
      {
        Edge maxTransition = state.getMaxTransition();
        if ((object) maxTransition != null)
          hashSet.add(maxTransition.getTargetState());
      }
      else
      {
        Edge edge = state.getEdge(p.term);
        if ((object) edge != null && (object) edge.getParticle() == (object) p.particle)
          hashSet.add(edge.getTargetState());
      }
    }
    return hashSet;
  }

}
}
