/*
 * Represents one state of a determinized automaton along with the set of state numbers it was
 * built from. It answers questions about that set by looking each number up in a given
 * FiniteStateMachine as a NonDeterminizedState. setProvenance must be called before originalTerms
 * or reachableStates, because both iterate the set without a null check. originalTerms gathers the
 * terms on edges leaving any source state. reachableStates gathers the targets of the edges
 * matching one term and particle pair, which is the target set of a determinized transition.
 */
using com.weldelia.schema;
using com.weldelia.serialize;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace com.weldelia.schema.fsa
{
	[System.Serializable]
	public class DeterminizedState : AutomatonState
	{
		/// <summary>
		/// Not serialized, so a state rebuilt by the serialization constructor has a null
		/// provenance.
		/// </summary>
		[System.NonSerialized]
		private IntSet provenance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void RunStaticInitializer()
		{
		}

		[LineNumberTable(new byte[] { 159, 167, 233, 55, 231, 74 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DeterminizedState(FiniteStateMachine machine)
			: base(machine)
		{
			provenance = null;
		}

		public virtual void setProvenance(IntSet provenance)
		{
			this.provenance = provenance;
		}

		public virtual IntSet getProvenance()
		{
			return provenance;
		}

		[LineNumberTable(new byte[]
		{
			9, 104, 116, 114, 111, 153, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/schema/fsa/FiniteStateMachine;)Ljava/util/Set<Lcom/weldelia/schema/Term;>;")]
		internal virtual Set originalTerms(FiniteStateMachine fsa)
		{
			// Duplicates collapse: if source state 3 has edges for terms a and b and state 7 has
			// edges for b and c, the result is {a, b, c}.
			HashSet hashSet = new HashSet(10);
			IntIterator intIterator = provenance.iterator();
			while (intIterator.hasNext())
			{
				NonDeterminizedState nonDeterminizedState = (NonDeterminizedState)(object)fsa.getState(intIterator.next());
				Iterator edges = nonDeterminizedState.getEdges();
				while (edges.hasNext())
				{
					Edge edge = (Edge)(object)edges.next();
					((Set)hashSet).add((object)edge.getTerm());
				}
			}
			return hashSet;
		}

		[LineNumberTable(new byte[]
		{
			30, 103, 119, 114, 109, 103, 99, 141,
			98, 109, 113, 173, 101
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/schema/fsa/FiniteStateMachine$TermParticlePair;Lcom/weldelia/schema/fsa/FiniteStateMachine;)Ljava/util/Set<Lcom/weldelia/schema/fsa/AutomatonState;>;")]
		internal virtual Set reachableStates(FiniteStateMachine.TermParticlePair tpp, FiniteStateMachine fsa)
		{
			HashSet hashSet = new HashSet(5);
			IntIterator intIterator = provenance.iterator();
			while (intIterator.hasNext())
			{
				NonDeterminizedState nonDeterminizedState = (NonDeterminizedState)(object)fsa.getState(intIterator.next());
				Edge edge;
				// The max-occurs marker term is resolved through each source state's max
				// transition rather than by looking up an edge for the term.
				if (tpp.term is Edge.MaxOccursTerm)
				{
					edge = nonDeterminizedState.getMaxTransition();
					if (edge != null)
					{
						((Set)hashSet).add((object)edge.getTargetState());
					}
				}
				else
				{
					edge = nonDeterminizedState.getEdge(tpp.term);
					// The particle is compared by reference, so an edge with the right term but a
					// different particle object adds no target.
					if (edge != null && (object)edge.getParticle() == (object)tpp.particle)
					{
						((Set)hashSet).add((object)edge.getTargetState());
					}
				}
			}
			return hashSet;
		}

		[HideFromJava]
		static DeterminizedState()
		{
			AutomatonState.InitializeStatics();
		}

		[HideFromJava]
		protected DeterminizedState(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
