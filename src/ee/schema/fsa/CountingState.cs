/*
 * Tracks how many times a repeating particle has matched by pairing an automaton state with an
 * occurrence count, so that minOccurs and maxOccurs can be enforced. Each occurrence goes through
 * incrementCounter, which returns a new instance or the max transition's target instead of
 * changing this one. Edge and wildcard queries delegate to the underlying state but filter the
 * result by the count: loops are held back once the maximum is reached, and exits are held back
 * until the minimum is met.
 */
using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.z;
namespace com.weldelia.ee.schema.fsa{
public class CountingState
  : java.lang.Object, State  {
  /// <summary>
  /// Supplies the bounds and edges, and may be shared by several counting states that differ only
  /// in their count.
  /// </summary>
  private AutomatonState automatonState;
  /// <summary>
  /// Number of occurrences matched so far; it is set only in the constructor.
  /// </summary>
  private int counter;
  public CountingState(AutomatonState automatonState, int startFrom)
    : base()
  {
    this.automatonState = automatonState;
    this.counter = startFrom;
  }


  /// <summary>
  /// A maxOccurs of -1 skips both bound checks, so the count can grow without limit. With maxOccurs
  /// 3, counter 2 moves to the max transition's target if there is one and otherwise yields counter
  /// 3. A further call at counter 3 then throws, reporting 4 occurrences.
  /// </summary>
  public virtual State incrementCounter()
  {
    int maxOccurs = automatonState.getMaxOccurs();
    if (maxOccurs != -1 && counter + 1 == maxOccurs)
    {
      Edge maxTransition = automatonState.getMaxTransition();
      if ((object) maxTransition != null)
        return maxTransition.getTargetState();
    }
    else if (maxOccurs != -1 && counter == maxOccurs)
    {
      ValidationFailure validationFailure = new ValidationFailure(new java.lang.StringBuilder().append("Too many occurrences of repeating element: found ").append(counter + 1).append(" occurrences but maxOccurs is ").append(maxOccurs).toString());
      validationFailure.setConstraintReference(1, "cvc-particle", "2.2");
      throw validationFailure.makeException();
    }
    return new CountingState(automatonState, counter + 1);
  }

  public virtual void testMinimumReached()
  {
    int minOccurs = automatonState.getMinOccurs();
    if (counter >= minOccurs)
      return;
    ValidationFailure validationFailure = new ValidationFailure(new java.lang.StringBuilder().append("Too few occurrences of repeating element: found ").append(counter).append(" occurrences but minOccurs is ").append(minOccurs).toString());
    validationFailure.setConstraintReference(1, "cvc-particle", "2.1");
    throw validationFailure.makeException();
  }

  public virtual Edge getTransition(int token, UserComplexType type) => this.automatonState.getTransition(token, type);

  public virtual bool isFinalState() => this.automatonState.isConditionallyFinalState() && this.counter >= this.automatonState.getMinOccurs();

  public virtual AutomatonState getUnderlyingState() => this.automatonState;

  public virtual java.lang.CharSequence listAllowedElements()
  {
    return this.automatonState.listAllowedElements();
  }

  public virtual Edge[] getWildcardEdges()
  {
    Edge[] wildcardEdges = this.automatonState.getWildcardEdges();
    // Below minOccurs only edges that loop back to this state are offered. The original array is
    // returned when the filter would drop nothing.
    if (this.counter < this.automatonState.getMinOccurs())
    {
      int count = 0;
      foreach (Edge edge in wildcardEdges)
      {
        if ((object) edge.getTargetState() == (object) this.automatonState)
          ++count;
      }
      if (count == wildcardEdges.Length)
        return wildcardEdges;
      Edge[] edgeArray = new Edge[count];
      int next = 0;
      foreach (Edge edge in wildcardEdges)
      {
        if ((object) edge.getTargetState() == (object) this.automatonState)
          edgeArray[next++] = edge;
      }
      return edgeArray;
    }
    // Once a bounded maxOccurs is reached, looping edges are removed and only exits remain.
    if (this.automatonState.getMaxOccurs() != -1 && this.counter >= this.automatonState.getMaxOccurs())
    {
      int count = 0;
      foreach (Edge edge in wildcardEdges)
      {
        if ((object) edge.getTargetState() != (object) this.automatonState)
          ++count;
      }
      if (count == wildcardEdges.Length)
        return wildcardEdges;
      Edge[] edgeArray = new Edge[count];
      int next = 0;
      foreach (Edge edge in wildcardEdges)
      {
        if ((object) edge.getTargetState() != (object) this.automatonState)
          edgeArray[next++] = edge;
      }
      return edgeArray;
    }
    return wildcardEdges;
  }

  public virtual Iterator getEdges()
  {
    Iterator edges = this.automatonState.getEdges();
    ArrayList arrayList = new ArrayList();
    while (edges.hasNext())
    {
      Edge edge = (Edge) edges.next();
      if ((object) edge.getTargetState() == (object) this.automatonState)
      {
        // A looping edge is listed only while maxOccurs is bounded, below 1000 and not yet
        // reached. Any other edge is listed only once minOccurs has been met.
        if (this.automatonState.getMaxOccurs() != -1 && this.automatonState.getMaxOccurs() < 1000 && this.counter < this.automatonState.getMaxOccurs())
          arrayList.add(edge);
      }
      else if (this.counter >= this.automatonState.getMinOccurs())
        arrayList.add(edge);
    }
    return arrayList.iterator();
  }

  /// <summary>
  /// Two instances are equal when they refer to the same automaton state object and hold the same
  /// count, which matches hashCode.
  /// </summary>
  public override bool equals(object obj) => obj is CountingState && ((CountingState) obj).automatonState == this.automatonState && ((CountingState) obj).counter == this.counter;

  public override int hashCode() => java.lang.Object.instancehelper_hashCode(this.automatonState) ^ this.counter;
}
}
