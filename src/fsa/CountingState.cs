/*
 * Wraps an automaton state with an occurrence counter so that repeated elements can be checked
 * against minOccurs and maxOccurs, where a maxOccurs of -1 is treated as unbounded. Transition
 * lookup and element listing go straight to the wrapped state, while finality and edge lists also
 * depend on the counter. incrementCounter never changes this instance: it returns a fresh
 * CountingState, the target of the wrapped state's max transition, or throws a
 * ValidationException.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.type;

namespace com.weldelia.fsa
{
	[Serializable]
	[Implements(new string[] { "com.weldelia.fsa.State" })]
	public class CountingState : java.lang.Object, java.io.Serializable.__Interface, ISerializable, State
	{
		// Compared by reference in equals and in the edge filters, so a target equal to this field
		// marks a self-loop.
		private AutomatonState automatonState;

		private int counter;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 161, 104, 103, 103 })]
		public CountingState(AutomatonState automatonState, int startFrom)
		{
			this.automatonState = automatonState;
			counter = startFrom;
		}

		[LineNumberTable(new byte[]
		{
			159, 167, 108, 117, 108, 134, 137, 120, 159, 24,
			113, 135
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		public virtual State incrementCounter()
		{
			int max = automatonState.getMaxOccurs();
			// With max 3 and counter 2, the next occurrence is the third, so control moves to the
			// max transition's target if one exists; otherwise a CountingState with counter 3 is
			// returned, and a further increment hits the next branch and reports 4 occurrences.
			if (max != -1 && counter + 1 == max)
			{
				Edge edge = automatonState.getMaxTransition();
				if (edge != null)
				{
					return edge.getTargetState();
				}
			}
			else if (max != -1 && counter == max)
			{
				ValidationException ex = new ValidationException("Too many occurrences of repeating element: found " + (counter + 1) + " occurrences but maxOccurs is " + max);
				ex.setConstraintReference(1, "cvc-particle", "2.2");
				throw ex;
			}
			return new CountingState(automatonState, counter + 1);
		}

		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		[LineNumberTable(new byte[] { 159, 184, 108, 108, 159, 22, 113, 135 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void testMinimumReached()
		{
			int min = automatonState.getMinOccurs();
			// A counter of 0 with minOccurs 1 fails here, with the constraint reference
			// cvc-particle 2.1.
			if (counter < min)
			{
				ValidationException ex = new ValidationException("Too few occurrences of repeating element: found " + counter + " occurrences but minOccurs is " + min);
				ex.setConstraintReference(1, "cvc-particle", "2.1");
				throw ex;
			}
		}

		[LineNumberTable(53)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Edge getTransition(int token, Configuration config)
		{
			return automatonState.getTransition(token, config);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(58)]
		public virtual bool isFinalState()
		{
			// Reaching a conditionally final state is not enough; the minimum count must also be
			// met.
			return automatonState.isConditionallyFinalState() && counter >= automatonState.getMinOccurs();
		}

		public virtual AutomatonState getUnderlyingState()
		{
			return automatonState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(66)]
		public virtual CharSequence listAllowedElements()
		{
			return automatonState.listAllowedElements();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			26, 108, 182, 98, 106, 115, 4, 230, 69, 104,
			130, 103, 99, 108, 116, 14, 232, 69, 162, 191,
			8, 98, 106, 115, 4, 230, 69, 104, 130, 103,
			99, 108, 116, 14, 232, 69, 162
		})]
		public virtual Edge[] getWildcardEdges()
		{
			Edge[] ws = automatonState.getWildcardEdges();
			// Below the minimum, only wildcard edges that loop back to this state are offered,
			// since leaving would skip required occurrences. The array is counted first and then
			// copied, and when every edge qualifies the original array is returned unchanged.
			if (counter < automatonState.getMinOccurs())
			{
				int mEs = 0;
				for (int i = 0; i < ws.Length; i++)
				{
					if (ws[i].getTargetState() == automatonState)
					{
						mEs++;
					}
				}
				if (mEs == ws.Length)
				{
					return ws;
				}
				Edge[] wsFiltered = new Edge[mEs];
				int kept = 0;
				for (int j = 0; j < ws.Length; j++)
				{
					if (ws[j].getTargetState() == automatonState)
					{
						wsFiltered[kept++] = ws[j];
					}
				}
				return wsFiltered;
			}
			// Once the maximum is reached, self-loops are dropped so that no further occurrence
			// can be matched.
			if (automatonState.getMaxOccurs() != -1 && counter >= automatonState.getMaxOccurs())
			{
				int mEs2 = 0;
				for (int i2 = 0; i2 < ws.Length; i2++)
				{
					if (ws[i2].getTargetState() != automatonState)
					{
						mEs2++;
					}
				}
				if (mEs2 == ws.Length)
				{
					return ws;
				}
				Edge[] wsFiltered2 = new Edge[mEs2];
				int kept2 = 0;
				for (int k = 0; k < ws.Length; k++)
				{
					if (ws[k].getTargetState() != automatonState)
					{
						wsFiltered2[kept2++] = ws[k];
					}
				}
				return wsFiltered2;
			}
			return ws;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 81, 108, 102, 107, 108, 241, 69, 159, 29, 205, 118, 168, 101 })]
		[Signature("()Ljava/util/Iterator<Lcom/weldelia/fsa/Edge;>;")]
		public virtual Iterator getEdges()
		{
			Iterator edges = automatonState.getEdges();
			java.util.List filtered = new java.util.ArrayList();
			while (edges.hasNext())
			{
				Edge edge = (Edge)edges.next();
				if (edge.getTargetState() == automatonState)
				{
					// A self-loop is kept only when maxOccurs is bounded, below 1000, and not yet
					// reached, so with max -1 self-loops never appear here.
					if (automatonState.getMaxOccurs() != -1 && automatonState.getMaxOccurs() < 1000 && counter < automatonState.getMaxOccurs())
					{
						filtered.add(edge);
					}
					continue;
				}
				// Edges to other states appear only once the minimum count has been met.
				if (counter >= automatonState.getMinOccurs())
				{
					filtered.add(edge);
				}
			}
			return filtered.iterator();
		}

		[LineNumberTable(155)]
		public override bool equals(object obj)
		{
			// Two instances are equal when they wrap the same state object and hold the same
			// count.
			return obj is CountingState && ((CountingState)obj).automatonState == automatonState && ((CountingState)obj).counter == counter;
		}

		[HideFromJava]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Serialization.writeObject(this, info);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		[HideFromJava]
		protected CountingState(SerializationInfo info, StreamingContext context)
		{
			Serialization.readObject(this, info);
		}
	}
}
