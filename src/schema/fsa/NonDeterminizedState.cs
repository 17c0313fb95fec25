/*
 * An AutomatonState that also records lambda transitions to other states, passing finality back
 * from their targets and printing them for diagnostics.
 */
using System;
using System.Runtime.Serialization;
using net.sf.saxon.tree.util;
using java.util;
namespace com.weldelia.schema.fsa
{
	[Serializable]
	public class NonDeterminizedState : AutomatonState
	{
		/// <summary>
		/// Not serialized, so it is null after deserialization as well as before the first
		/// addLambdaTransition; getLambdaTransitions can return null.
		/// </summary>
		[NonSerialized]
		private List lambdaTransitions;

		public static void RunTypeInitNonDeterminizedState()
		{
		}

		public NonDeterminizedState(FiniteStateMachine machine) : base(machine)
		{
			this.lambdaTransitions = null;
		}

		/// <summary>
		/// A final target makes this state final too. The list is created on first use and skips a
		/// target that contains already finds.
		/// </summary>
		public virtual void addLambdaTransition(AutomatonState newState)
		{
			if (newState.isFinalState())
			{
				this.setFinalState(true);
			}
			if (this.lambdaTransitions == null)
			{
				this.lambdaTransitions = new ArrayList(3);
			}
			if (!this.lambdaTransitions.contains(newState))
			{
				this.lambdaTransitions.add(newState);
			}
		}

		public virtual List getLambdaTransitions()
		{
			return this.lambdaTransitions;
		}

		public override void displayLambdaTransitions()
		{
			if (this.lambdaTransitions != null)
			{
				FastStringBuffer buffer = new FastStringBuffer(64);
				buffer.append("   lambda transitions -> ");
				int i = 0;
				while (i < this.lambdaTransitions.size())
				{
					// Appends state numbers separated by ", ", with no separator after the last
					// one.
					buffer.append(((AutomatonState)this.lambdaTransitions.get(i)).stateNumber + ((i >= this.lambdaTransitions.size() - 1) ? "" : ", "));
					i++;
				}
				java.lang.System.err.println(buffer);
			}
		}

		/// <summary>
		/// Ensures AutomatonState's statics are initialized before this type is used.
		/// </summary>
		static NonDeterminizedState()
		{
			AutomatonState.InitializeStatics();
		}

		protected NonDeterminizedState(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
