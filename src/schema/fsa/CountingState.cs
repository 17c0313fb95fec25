/*
 * Wraps an AutomatonState with an occurrence count so a repeating particle's minOccurs and
 * maxOccurs can be enforced on top of one automaton state. Counting never changes an instance:
 * incrementCounter returns a new CountingState, and equality compares the wrapped state and the
 * count as values. Transition lookups go straight to the wrapped state, while edge queries are
 * filtered by how the count stands against the bounds.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using net.sf.saxon.type;
using java.lang;
using java.util;
namespace com.weldelia.schema.fsa
{
	[Serializable]
	public class CountingState : java.lang.Object, State, ISerializable, java.io.Serializable.__Interface
	{
		private AutomatonState automatonState;

		/// <summary>
		/// Occurrences counted so far, fixed at construction.
		/// </summary>
		private int counter;

		public CountingState(AutomatonState @as, int startFrom)
		{
			this.automatonState = @as;
			this.counter = startFrom;
		}

		/// <summary>
		/// Counts one more occurrence; a maxOccurs of -1 skips both bound checks. With maxOccurs 3,
		/// counter 2 reaches the limit and returns the max transition's target when there is one.
		/// Counter 3 throws cvc-particle 2.2 reporting 4 occurrences. Every other case returns a
		/// new state with counter + 1.
		/// </summary>
		public virtual State incrementCounter()
		{
			int maxOccurs = this.automatonState.getMaxOccurs();
			if (maxOccurs != -1 && this.counter + 1 == maxOccurs)
			{
				Edge maxTransition = this.automatonState.getMaxTransition();
				if (maxTransition != null)
				{
					return maxTransition.getTargetState();
				}
			}
			else if (maxOccurs != -1 && this.counter == maxOccurs)
			{
				ValidationException ex = new ValidationException("Too many occurrences of repeating element: found " + (this.counter + 1) + " occurrences but maxOccurs is " + maxOccurs);
				ex.setConstraintReference(1, "cvc-particle", "2.2");
				throw ex;
			}
			return new CountingState(this.automatonState, this.counter + 1);
		}

		/// <summary>
		/// Throws cvc-particle 2.1 when the count is below minOccurs, e.g. counter 1 against
		/// minOccurs 2; otherwise it returns without effect.
		/// </summary>
		public virtual void testMinimumReached()
		{
			int minOccurs = this.automatonState.getMinOccurs();
			if (this.counter < minOccurs)
			{
				ValidationException ex = new ValidationException("Too few occurrences of repeating element: found " + this.counter + " occurrences but minOccurs is " + minOccurs);
				ex.setConstraintReference(1, "cvc-particle", "2.1");
				throw ex;
			}
		}

		public virtual Edge getTransition(int token, UserComplexType type)
		{
			return this.automatonState.getTransition(token, type);
		}

		public virtual bool isFinalState()
		{
			// Final only when the wrapped state may end here and the minimum has been met.
			return this.automatonState.isConditionallyFinalState() && this.counter >= this.automatonState.getMinOccurs();
		}

		public virtual AutomatonState getUnderlyingState()
		{
			return this.automatonState;
		}

		public virtual CharSequence listAllowedElements()
		{
			return this.automatonState.listAllowedElements();
		}

		/// <summary>
		/// Below minOccurs only edges looping back to the wrapped state are kept. At or past a
		/// bounded maxOccurs only edges leaving it are kept. Between the bounds all edges pass.
		/// When a filter removes nothing, the wrapped state's own array is returned without
		/// copying.
		/// </summary>
		public virtual Edge[] getWildcardEdges()
		{
			Edge[] wildcardEdges = this.automatonState.getWildcardEdges();
			if (this.counter < this.automatonState.getMinOccurs())
			{
				int count = 0;
				foreach (Edge edge in wildcardEdges)
				{
					if (edge.getTargetState() == this.automatonState)
					{
						count++;
					}
				}
				if (count == wildcardEdges.Length)
				{
					return wildcardEdges;
				}
				Edge[] result = new Edge[count];
				int index = 0;
				foreach (Edge edge in wildcardEdges)
				{
					if (edge.getTargetState() == this.automatonState)
					{
						result[index++] = edge;
					}
				}
				return result;
			}
			else
			{
				if (this.automatonState.getMaxOccurs() != -1 && this.counter >= this.automatonState.getMaxOccurs())
				{
					int count = 0;
					foreach (Edge edge in wildcardEdges)
					{
						if (edge.getTargetState() != this.automatonState)
						{
							count++;
						}
					}
					if (count == wildcardEdges.Length)
					{
						return wildcardEdges;
					}
					Edge[] result = new Edge[count];
					int index = 0;
					foreach (Edge edge in wildcardEdges)
					{
						if (edge.getTargetState() != this.automatonState)
						{
							result[index++] = edge;
						}
					}
					return result;
				}
				return wildcardEdges;
			}
		}

		/// <summary>
		/// A self-loop is kept only while maxOccurs is bounded, below 1000 and not yet reached. Any
		/// other edge is kept once minOccurs is met. With minOccurs 2, maxOccurs 5 and counter 1,
		/// only self-loops survive.
		/// </summary>
		public virtual Iterator getEdges()
		{
			Iterator edges = this.automatonState.getEdges();
			ArrayList result = new ArrayList();
			while (edges.hasNext())
			{
				Edge edge = (Edge)edges.next();
				if (edge.getTargetState() == this.automatonState)
				{
					if (this.automatonState.getMaxOccurs() != -1 && this.automatonState.getMaxOccurs() < 1000 && this.counter < this.automatonState.getMaxOccurs())
					{
						result.add(edge);
					}
				}
				else if (this.counter >= this.automatonState.getMinOccurs())
				{
					result.add(edge);
				}
			}
			return result.iterator();
		}

		public override bool equals(object obj)
		{
			return obj is CountingState && ((CountingState)obj).automatonState == this.automatonState && ((CountingState)obj).counter == this.counter;
		}

		/// <summary>
		/// XORs the same two parts equals compares, so equal states hash alike.
		/// </summary>
		public override int hashCode()
		{
			return this.automatonState.hashCode() ^ this.counter;
		}

		/// <summary>
		/// Both directions hand the object to the ikvm.internal serialization helper; the
		/// ISerializable method and the protected constructor are the .NET entry points.
		/// </summary>
		[SecurityCritical]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			ikvm.@internal.Serialization.writeObject(this, info);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			this.GetObjectData(info, context);
		}

		protected CountingState(SerializationInfo info, StreamingContext context)
		{
			ikvm.@internal.Serialization.readObject(this, info);
		}
	}
}
