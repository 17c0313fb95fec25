/*
 * Builds finite-state automata for the content models of complex types, and checks whether one
 * content model restricts another. Particles are compiled backwards into a nondeterministic
 * machine: each compile call is given the state reached after the particle and returns a new entry
 * state. States are joined by element, wildcard, counting and lambda edges, and each term/particle
 * pair used is recorded in the machine's alphabet. determinize applies a subset construction over
 * that alphabet, and subsumesMachine walks a base and a derived machine in step.
 * allocateStateNumber stores each state at the array index equal to its number, and getState,
 * closures, provenance sets and serialization all look states up by that number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using com.weldelia.schema;
using java.io;
using java.lang;
using java.util;
using Console = System.Console;
using IKVM.Attributes;
using IKVM.Runtime;
using Runtime = java.lang.Runtime;
using Thread = java.lang.Thread;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions.hof;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using ikvm.@internal;

namespace com.weldelia.schema.fsa
{
	[Implements(new string[] { "java.io.Serializable" })]
	[System.Serializable]
	public class FiniteStateMachine : java.lang.Object, ISerializable, Serializable.__Interface
	{
		// The lookup works only because allocateStateNumber stores each state at the index equal
		// to the number it assigns.
		[LineNumberTable(103)]
		public virtual AutomatonState getState(int number)
		{
			return states[number];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 131, 99, 232, 49, 135, 109, 141,
			103, 231, 74, 103, 99, 142, 140
		})]
		public FiniteStateMachine(UserComplexType type, bool determinized)
		{
			// These fields are set before the initial state is built, because that state is given
			// this machine while construction is still under way.
			statesUsed = 0;
			states = new AutomatonState[20];
			alphabet = new HashSet(20);
			openContentWildcard = null;
			openContentInterleaved = false;
			complexType = type;
			// The flag only chooses the class of the initial state; determinize passes true for
			// the machine it builds.
			if (determinized)
			{
				initialState = new DeterminizedState(this);
				return;
			}
			initialState = new NonDeterminizedState(this);
		}

		public virtual AutomatonState getInitialState()
		{
			return initialState;
		}

		public virtual void setOpenContentWildcard(Wildcard wildcard, bool interleaved)
		{
			openContentWildcard = wildcard;
			openContentInterleaved = interleaved;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			87, 98, 103, 199, 191, 24, 104, 109,
			228, 69, 103, 108, 104, 104, 108, 124,
			98, 135, 109, 99, 136, 227, 79, 104,
			103, 127, 12, 130, 103, 127, 21, 197,
			100, 104, 109, 104, 104, 99, 241, 76,
			101, 105, 109, 104, 227, 61, 232, 70,
			99, 105, 44, 168
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		public static NonDeterminizedState compileParticle(SchemaCompiler compiler, Particle particle, NonDeterminizedState endState, UserComplexType subjectType, FiniteStateMachine machine)
		{
			// Compilation runs backwards: the returned state is the entry point, and every path
			// from it eventually reaches the given end state. Example: for a sequence (a, b), b is
			// compiled first against the end state, and a is then compiled against b's entry
			// state.
			NonDeterminizedState nonDeterminizedState = endState;
			int maxOccurs = particle.getMaxOccurs();
			int minOccurs = particle.getMinOccurs();
			// A counting state is used for an element or wildcard that may occur more than once,
			// when the bounds are fixed or the particle is not vulnerable. One self-looping state
			// with limits then replaces a chain of copies. Example: minOccurs=3 and maxOccurs=3
			// becomes one counting state, not three states.
			if ((particle.getTerm() is ElementDecl || particle.getTerm() is Wildcard) && (minOccurs > 1 || maxOccurs > 1) && (minOccurs == maxOccurs || !particle.isVulnerable()))
			{
				NonDeterminizedState nonDeterminizedState2 = new NonDeterminizedState(machine);
				FiniteStateMachine.compileCountingTerm(particle, nonDeterminizedState2, minOccurs, maxOccurs, subjectType, compiler, machine);
				// With fixed bounds the way out of the counting loop is the max-occurs edge, which
				// is added to the alphabet so that determinize also follows it. With unequal
				// bounds a plain lambda edge leads out.
				if (minOccurs == maxOccurs)
				{
					Edge edge = new Edge();
					edge.setTerm(Edge.MaxOccursTerm.getInstance());
					edge.setTargetState(nonDeterminizedState);
					nonDeterminizedState2.setMaxTransition(edge);
					nonDeterminizedState2.setFinalState(nonDeterminizedState.isFinalState());
					machine.alphabet.add(new FiniteStateMachine.TermParticlePair(Edge.MaxOccursTerm.getInstance(), Edge.MAX_OCCURS_PARTICLE));
				}
				else
				{
					nonDeterminizedState2.addLambdaTransition(nonDeterminizedState);
				}
				// The entry state consumes the first occurrence and moves into the counting state.
				// If minOccurs is 0, an extra lambda edge lets the whole particle be skipped.
				NonDeterminizedState nonDeterminizedState3 = FiniteStateMachine.compileTerm(compiler, particle, nonDeterminizedState2, subjectType, machine);
				if (minOccurs == 0)
				{
					nonDeterminizedState3.addLambdaTransition(nonDeterminizedState);
				}
				return nonDeterminizedState3;
			}
			// Index 0 caps minOccurs and index 1 caps maxOccurs. A maxOccurs above its cap becomes
			// unbounded (-1), while a minOccurs above its cap is reduced to the cap.
			int[] occurrenceLimits = compiler.getOccurrenceLimits();
			if (maxOccurs > occurrenceLimits[1])
			{
				compiler.warning("maxOccurs value of " + maxOccurs + " treated as unbounded", subjectType);
				maxOccurs = -1;
			}
			if (minOccurs > occurrenceLimits[0])
			{
				compiler.warning("minOccurs value of " + minOccurs + " treated as " + occurrenceLimits[0], subjectType);
				minOccurs = occurrenceLimits[0];
			}
			// Unbounded: the term leads from the new entry state into a loop state, and the loop
			// state has a lambda edge back to the entry state. The entry state also has a lambda
			// edge to the end, so it allows zero or more occurrences. Any minOccurs copies are
			// placed in front of it below.
			if (maxOccurs == -1)
			{
				NonDeterminizedState nonDeterminizedState2 = new NonDeterminizedState(machine);
				NonDeterminizedState nonDeterminizedState3 = FiniteStateMachine.compileTerm(compiler, particle, nonDeterminizedState2, subjectType, machine);
				nonDeterminizedState3.addLambdaTransition(nonDeterminizedState);
				nonDeterminizedState2.addLambdaTransition(nonDeterminizedState3);
				nonDeterminizedState = nonDeterminizedState3;
			}
			else if (!(particle.getTerm() is AllModelGroup))
			{
				// Each optional copy also has a lambda edge to the original end state, so matching
				// can stop after any of them. Example: minOccurs=1 and maxOccurs=3 builds two
				// optional copies here, then one mandatory copy below. For an all group no
				// optional copies are built.
				int num = maxOccurs - minOccurs;
				for (int i = 0; i < num; i++)
				{
					nonDeterminizedState = FiniteStateMachine.compileTerm(compiler, particle, nonDeterminizedState, subjectType, machine);
					nonDeterminizedState.addLambdaTransition(endState);
				}
			}
			// The mandatory copies are placed in front of whatever has been built so far, so each
			// of them has to be matched before the optional part begins.
			int num2 = minOccurs;
			for (int j = 0; j < num2; j++)
			{
				nonDeterminizedState = FiniteStateMachine.compileTerm(compiler, particle, nonDeterminizedState, subjectType, machine);
			}
			return nonDeterminizedState;
		}

		public virtual void setInitialState(AutomatonState initialState)
		{
			this.initialState = initialState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 7, 127, 11, 141, 14, 198
		})]
		public virtual void display(PrintStream err)
		{
			// States are printed from the highest number down to 0.
			err.println("Initial state: " + initialState.stateNumber);
			for (int i = statesUsed - 1; i >= 0; i += -1)
			{
				states[i].displayState(err);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 204, 109, 114, 104, 200, 108, 118,
			114, 124, 104, 174, 107, 146, 137, 127,
			8, 105, 137, 140, 140, 142, 143, 100,
			104, 105, 111, 106, 143, 105, 171, 142,
			101, 133, 111, 51, 168
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public static FiniteStateMachine determinize(SchemaCompiler compiler, FiniteStateMachine nfsa)
		{
			// The new machine copies the complex type and open-content settings from the
			// nondeterministic machine.
			FiniteStateMachine finiteStateMachine = new FiniteStateMachine(nfsa.complexType, true);
			finiteStateMachine.setOpenContentWildcard(nfsa.openContentWildcard, nfsa.openContentInterleaved);
			// hashSet holds deterministic states whose outgoing edges are not yet built. hashMap
			// finds an existing state by its set of source state numbers, so each distinct subset
			// gets only one state.
			HashSet hashSet = new HashSet(20);
			HashMap hashMap = new HashMap(20);
			DeterminizedState determinizedState = (DeterminizedState)finiteStateMachine.getInitialState();
			// The start state stands for every state reachable from the source initial state
			// through lambda edges only.
			determinizedState.setProvenance(FiniteStateMachine.lambdaClosure(new MonoIterator(nfsa.getInitialState())));
			determinizedState.setFinalState(FiniteStateMachine.containsFinalState(nfsa, determinizedState.getProvenance()));
			// The start state takes its limits from the source initial state directly, and not
			// from the closure as later states do.
			determinizedState.setLimits(nfsa.getInitialState().getMinOccurs(), nfsa.getInitialState().getMaxOccurs());
			hashSet.add(determinizedState);
			hashMap.put(determinizedState.getProvenance(), determinizedState);
			while (!hashSet.isEmpty())
			{
				// Any pending state may be taken next; the result does not depend on the order,
				// because every state is looked up by its subset.
				DeterminizedState determinizedState2 = (DeterminizedState)hashSet.iterator().next();
				hashSet.remove(determinizedState2);
				java.util.Iterator iterator = nfsa.alphabet.iterator();
				while (iterator.hasNext())
				{
					FiniteStateMachine.TermParticlePair termParticlePair = (FiniteStateMachine.TermParticlePair)iterator.next();
					Particle particle = termParticlePair.particle;
					Term term = termParticlePair.term;
					// Each alphabet entry is tried in turn as an input symbol; an empty result
					// means this state has no edge for that symbol.
					Set set = determinizedState2.reachableStates(termParticlePair, nfsa);
					if (!set.isEmpty())
					{
						IntSet intSet = FiniteStateMachine.lambdaClosure(set.iterator());
						DeterminizedState determinizedState3 = (DeterminizedState)hashMap.get(intSet);
						if (determinizedState3 == null)
						{
							determinizedState3 = new DeterminizedState(finiteStateMachine);
							determinizedState3.setProvenance(intSet);
							// A subset is final if any of its members is conditionally final, and
							// it takes its limits from the first member that has limits.
							determinizedState3.setFinalState(FiniteStateMachine.containsFinalState(nfsa, intSet));
							int[] occurrenceLimits = FiniteStateMachine.getOccurrenceLimits(nfsa, intSet);
							determinizedState3.setLimits(occurrenceLimits[0], occurrenceLimits[1]);
							hashSet.add(determinizedState3);
							hashMap.put(intSet, determinizedState3);
						}
						determinizedState2.addEdge(compiler, term, particle, determinizedState3);
					}
				}
			}
			// Provenance sets are needed only while states are being matched up, so they are
			// cleared once every state is built.
			for (int i = finiteStateMachine.getNumberOfStates() - 1; i >= 0; i += -1)
			{
				((DeterminizedState)finiteStateMachine.getState(i)).setProvenance(null);
			}
			return finiteStateMachine;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 41, 104, 104, 136, 123, 141, 123,
			230, 72, 121, 200, 107, 142, 102, 230,
			69, 233, 69, 108, 174, 182, 2, 97,
			144, 105, 137, 99, 113, 159, 1, 103,
			100, 140, 169, 110, 191, 33, 110, 223,
			33, 255, 40, 69, 133, 105, 99, 99,
			121, 100, 108, 100, 99, 226, 59, 232,
			72, 100, 252, 69, 163, 191, 5, 2,
			97, 134, 127, 0, 126, 99, 130, 98,
			127, 0, 126, 99, 130, 98, 100, 137,
			197, 104, 105, 229, 69, 127, 3, 136,
			99, 105, 243, 69, 120, 99, 130, 98,
			100, 134, 101
		})]
		public static string subsumesMachine(FiniteStateMachine @base, FiniteStateMachine sub, SchemaCompiler compiler)
		{
			// arrayList holds state pairs still to visit, with the base state at index 0 and the
			// derived state at index 1. arrayList2 holds pairs already visited. hashSet collects
			// the derived states reached that are final.
			ArrayList arrayList = new ArrayList(30);
			ArrayList arrayList2 = new ArrayList(30);
			HashSet hashSet = new HashSet(30);
			// Empty content: if the derived type can end before any element, the base type must
			// allow this as well.
			if (sub.initialState.isFinalState() && sub.initialState.getMinOccurs() <= 0)
			{
				hashSet.add(sub.initialState);
				if (!@base.initialState.isFinalState() || @base.initialState.getMinOccurs() > 0)
				{
					return "The derived type permits empty content, but the base type does not";
				}
			}
			State[] array = new State[]
			{
				@base.getInitialState(),
				sub.getInitialState()
			};
			arrayList.add(array);
			while (!arrayList.isEmpty())
			{
				State[] array2 = (State[])arrayList.get(0);
				State state = array2[0];
				State state2 = array2[1];
				java.util.Iterator edges = state2.getEdges();
				while (edges.hasNext())
				{
					Edge edge = (Edge)edges.next();
					State state3;
					try
					{
						// A transition that fails inside the derived machine's own edge is raised
						// as an assertion error and not reported as a message.
						state3 = edge.makeTransition(state2);
					}
					catch (ValidationException)
					{
						string message = "Invalid derived transition";
						throw new AssertionError(message);
					}
					if (state3.isFinalState())
					{
						hashSet.add(state3);
					}
					Edge edge2 = null;
					// For an element edge, the base state must have a transition for the same
					// element fingerprint. A null result from matches means the two agree, and the
					// texts "No match" and "Not final" pick the messages below.
					if (edge.getTerm() is ElementDecl)
					{
						edge2 = state.getTransition(((ElementDecl)edge.getTerm()).getFingerprint(), @base.complexType);
						string text = "No match";
						if (edge2 != null)
						{
							text = edge2.matches(edge, compiler);
						}
						if (text != null)
						{
							if (text.Equals("No match"))
							{
								return "Restricted type allows element " + compiler.getNamePool().getDisplayName(((ElementDecl)edge.getTerm()).getFingerprint()) + " where the base type does not";
							}
							if (text.Equals("Not final"))
							{
								return "Restricted type allows the content to finish after element " + compiler.getNamePool().getDisplayName(((ElementDecl)edge.getTerm()).getFingerprint()) + " where the base type does not";
							}
							return "Definition of element " + compiler.getNamePool().getDisplayName(((ElementDecl)edge.getTerm()).getFingerprint()) + " differs between the restricted type and the base type. " + text;
						}
					}
					else
					{
						// For a wildcard edge, any base wildcard edge that accepts it will do, and
						// the first one that does is used. If none accepts it, the message from
						// the last one tried is reported.
						Edge[] wildcardEdges = state.getWildcardEdges();
						bool flag = false;
						string text2 = null;
						Edge[] array3 = wildcardEdges;
						int num = array3.Length;
						int i = 0;
						while (i < num)
						{
							Edge edge3 = array3[i];
							edge2 = edge3;
							text2 = edge2.matches(edge, compiler);
							if (text2 == null)
							{
								flag = true;
								break;
							}
							i++;
						}
						if (!flag)
						{
							return "Restricted type allows xs:any content that is not allowed by the base type. " + text2;
						}
					}
					State[] state4;
					try
					{
						// The base side advances along the matched edge. A ValidationException
						// here means the derived type allows more occurrences than the base
						// counting state permits.
						state4 = new State[]
						{
							edge2.makeTransition(state),
							state3
						};
					}
					catch (ValidationException)
					{
						return "Occurrence limits on restricted type exceed those on base type";
					}
					// The new pair is queued only if it is neither pending nor already visited;
					// both checks scan their lists in order.
					bool flag2 = false;
					java.util.Iterator iterator = arrayList.iterator();
					while (iterator.hasNext())
					{
						State[] array4 = (State[])iterator.next();
						if (array4[0].Equals(state4[0]) && array4[1].Equals(state4[1]))
						{
							flag2 = true;
							break;
						}
					}
					iterator = arrayList2.iterator();
					while (iterator.hasNext())
					{
						State[] array4 = (State[])iterator.next();
						if (array4[0].Equals(state4[0]) && array4[1].Equals(state4[1]))
						{
							flag2 = true;
							break;
						}
					}
					if (!flag2)
					{
						arrayList.add(state4);
					}
				}
				// The pair at the head of the queue is moved to the visited list only after all of
				// its edges have been expanded.
				arrayList.remove(0);
				arrayList2.add(array2);
			}
			// Final check: every derived state that can end the content must never be paired with
			// a base state where the content cannot end. A null result means no difference was
			// found.
			java.util.Iterator iterator3 = hashSet.iterator();
			while (iterator3.hasNext())
			{
				State state2 = (State)iterator3.next();
				java.util.Iterator iterator2 = arrayList2.iterator();
				bool flag3 = false;
				while (iterator2.hasNext())
				{
					State[] array5 = (State[])iterator2.next();
					if (array5[1].Equals(state2) && !array5[0].isFinalState())
					{
						flag3 = true;
						break;
					}
				}
				if (flag3)
				{
					return "Restricted type allows a final state that is not allowed by the base type";
				}
			}
			return null;
		}

		// Returns the open-content wildcard set by setOpenContentWildcard; determinize copies it
		// from the nondeterministic machine.
		public virtual Wildcard getOpenContentWildcard()
		{
			return openContentWildcard;
		}

		public virtual bool isOpenContentInterleaved()
		{
			return openContentInterleaved;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 89, 107, 127, 16, 107, 46, 166,
			102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("finiteStateMachine");
			// The initial state is written as its number. States are written in number order so
			// the numbers can be used to find them.
			serializer.emitAttribute("initialState", initialState.getStateNumber() + "");
			for (int i = 0; i < statesUsed; i++)
			{
				states[i].serialize(serializer);
			}
			serializer.endElement();
		}

		[LineNumberTable(new byte[]
		{
			10, 113, 110, 116, 135, 110, 121
		})]
		public virtual void allocateStateNumber(AutomatonState state)
		{
			// When the array is full it doubles in size. Example: with 20 slots, the twenty-first
			// state (statesUsed 20) causes a copy into 40 slots.
			if (statesUsed > states.Length - 1)
			{
				AutomatonState[] array = new AutomatonState[statesUsed * 2];
				ByteCodeHelper.arraycopy(states, 0, array, 0, statesUsed);
				states = array;
			}
			// The state is stored at index statesUsed, takes the old count as its number, and the
			// count then goes up by one.
			states[statesUsed] = state;
			AutomatonState automatonState = state;
			FiniteStateMachine finiteStateMachine = this;
			int num = finiteStateMachine.statesUsed;
			FiniteStateMachine finiteStateMachine2 = finiteStateMachine;
			int num2 = num;
			finiteStateMachine2.statesUsed = num + 1;
			automatonState.stateNumber = num2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 224, 103, 244, 69, 102, 103, 103,
			103, 136, 107, 105, 140, 127, 10, 106,
			117, 102, 103, 104, 103, 137, 105, 101,
			98, 137
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		private static void compileCountingTerm(Particle particle, NonDeterminizedState state, int min, int max, UserComplexType complexType, SchemaCompiler compiler, FiniteStateMachine machine)
		{
			Term term = particle.getTerm();
			// The term is recorded in the alphabet so that determinize tries it as an input
			// symbol.
			machine.alphabet.add(new FiniteStateMachine.TermParticlePair(term, particle));
			Edge edge = new Edge();
			edge.setTerm(term);
			edge.setParticle(particle);
			// The edge leads back to the counting state itself, so every further occurrence stays
			// in the same state while the limits set here bound the count.
			edge.setTargetState(state);
			state.setLimits(min, max);
			if (term is ElementDecl)
			{
				state.addSpecificTransition(edge, compiler);
				int fingerprint = ((ElementDecl)term).getFingerprint();
				// Each member of the substitution group whose fingerprint differs from the
				// declared element gets its own self-loop for the same particle. Every member,
				// including one with the same fingerprint, is registered against the complex type.
				java.util.Iterator iterator = ((ElementDecl)term).getSubstitutionGroup().iterator();
				while (iterator.hasNext())
				{
					ElementDecl elementDecl = (ElementDecl)iterator.next();
					if (elementDecl.getFingerprint() != fingerprint)
					{
						machine.alphabet.add(new FiniteStateMachine.TermParticlePair(elementDecl, particle));
						edge = new Edge();
						edge.setParticle(particle);
						edge.setTerm(elementDecl);
						edge.setTargetState(state);
						state.addSpecificTransition(edge, compiler);
					}
					elementDecl.registerComplexTypeUsingThisElement(complexType);
				}
				return;
			}
			// Any term that is not an element declaration is added here as a wildcard transition.
			state.addWildcardTransition(compiler, edge);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 130, 103, 104, 116, 104, 102, 103,
			103, 103, 104, 98, 107, 116, 232, 69,
			102, 103, 103, 103, 136, 140, 127, 13,
			106, 102, 104, 117, 103, 103, 136, 104,
			101, 98, 112, 104, 127, 10, 110, 104,
			98, 130, 115, 98, 105, 159, 10, 106,
			98, 127, 1, 109, 98, 130
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		private static NonDeterminizedState compileTerm(SchemaCompiler compiler, Particle particle, NonDeterminizedState endState, UserComplexType complexType, FiniteStateMachine machine)
		{
			Term term = particle.getTerm();
			// A wildcard takes one wildcard edge from a new entry state to the end state.
			if (term is Wildcard)
			{
				machine.alphabet.add(new FiniteStateMachine.TermParticlePair(term, particle));
				NonDeterminizedState nonDeterminizedState = new NonDeterminizedState(machine);
				Edge edge = new Edge();
				edge.setTerm(term);
				edge.setParticle(particle);
				edge.setTargetState(endState);
				nonDeterminizedState.addWildcardTransition(compiler, edge);
				return nonDeterminizedState;
			}
			// An element takes one edge for itself, plus one edge for each member of its
			// substitution group with a different fingerprint, all from a new entry state to the
			// end state.
			if (term is ElementDecl)
			{
				machine.alphabet.add(new FiniteStateMachine.TermParticlePair(term, particle));
				NonDeterminizedState nonDeterminizedState = new NonDeterminizedState(machine);
				Edge edge = new Edge();
				edge.setTerm(term);
				edge.setParticle(particle);
				edge.setTargetState(endState);
				nonDeterminizedState.addSpecificTransition(edge, compiler);
				int fingerprint = ((ElementDecl)term).getFingerprint();
				java.util.Iterator iterator = ((ElementDecl)term).getSubstitutionGroup().iterator();
				while (iterator.hasNext())
				{
					ElementDecl elementDecl = (ElementDecl)iterator.next();
					if (elementDecl.getFingerprint() != fingerprint)
					{
						edge = new Edge();
						edge.setTerm(elementDecl);
						machine.alphabet.add(new FiniteStateMachine.TermParticlePair(elementDecl, particle));
						edge.setParticle(particle);
						edge.setTargetState(endState);
						nonDeterminizedState.addSpecificTransition(edge, compiler);
					}
					elementDecl.registerComplexTypeUsingThisElement(complexType);
				}
				return nonDeterminizedState;
			}
			// Choice and all groups share one entry state with a lambda edge to each branch; each
			// branch is compiled against the same end state.
			if (term is ChoiceModelGroup || term is AllModelGroup)
			{
				NonDeterminizedState nonDeterminizedState = new NonDeterminizedState(machine);
				java.util.Iterator iterator = ((ModelGroup)term).getParticles().iterator();
				while (iterator.hasNext())
				{
					Particle particle2 = (Particle)iterator.next();
					NonDeterminizedState state = FiniteStateMachine.compileParticle(compiler, particle2, endState, complexType, machine);
					nonDeterminizedState.addLambdaTransition(state);
				}
				return nonDeterminizedState;
			}
			// Any term that is not a model group, element declaration or wildcard ends compilation
			// with an IllegalStateException.
			if (!(term is SequenceModelGroup) && !(term is ModelGroupDefinition))
			{
				string message = "Unknown type of term " + java.lang.Object.instancehelper_getClass(term);
				throw new IllegalStateException(message);
			}
			NonDeterminizedState nonDeterminizedState2 = endState;
			// The particles are put in reverse order, so the last particle is compiled first and
			// each earlier one ends in the entry state of the one after it.
			ArrayList arrayList = new ArrayList(10);
			java.util.Iterator iterator2 = ((ModelGroup)term).getParticles().iterator();
			while (iterator2.hasNext())
			{
				Particle particle3 = (Particle)iterator2.next();
				arrayList.add(0, particle3);
			}
			iterator2 = arrayList.iterator();
			while (iterator2.hasNext())
			{
				Particle particle3 = (Particle)iterator2.next();
				nonDeterminizedState2 = FiniteStateMachine.compileParticle(compiler, particle3, nonDeterminizedState2, complexType, machine);
			}
			return nonDeterminizedState2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Ljava/util/Iterator<Lcom/weldelia/schema/fsa/AutomatonState;>;)Lnet/sf/saxon/z/IntSet;")]
		[LineNumberTable(new byte[]
		{
			162, 60, 102, 102, 104, 108, 109, 104,
			98, 107, 108, 103, 99, 127, 0, 111,
			137, 130, 101
		})]
		private static IntSet lambdaClosure(java.util.Iterator states)
		{
			// Depth-first search: a state is pushed only when its number is newly added to the
			// set, so each state is expanded once even when lambda edges form loops.
			Stack stack = new Stack();
			IntRangeSet intRangeSet = new IntRangeSet();
			while (states.hasNext())
			{
				// Every seed state and every lambda target is cast to NonDeterminizedState, so
				// this method applies only to states of the nondeterministic machine.
				NonDeterminizedState nonDeterminizedState = (NonDeterminizedState)states.next();
				intRangeSet.add(nonDeterminizedState.stateNumber);
				stack.push(nonDeterminizedState);
			}
			while (!stack.isEmpty())
			{
				NonDeterminizedState nonDeterminizedState = (NonDeterminizedState)stack.pop();
				java.util.List lambdaTransitions = nonDeterminizedState.getLambdaTransitions();
				if (lambdaTransitions != null)
				{
					java.util.Iterator iterator = lambdaTransitions.iterator();
					while (iterator.hasNext())
					{
						AutomatonState automatonState = (AutomatonState)iterator.next();
						if (intRangeSet.add(automatonState.stateNumber))
						{
							stack.push(automatonState);
						}
					}
				}
			}
			return intRangeSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 10, 111, 103, 110, 130, 98
		})]
		private static bool containsFinalState(FiniteStateMachine fsa, IntSet states)
		{
			IntIterator intIterator = states.iterator();
			while (intIterator.hasNext())
			{
				int num = intIterator.next();
				// Conditional finality is used here, and not isFinalState.
				if (fsa.getState(num).isConditionallyFinalState())
				{
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 20, 111, 103, 104, 105, 153, 98
		})]
		private static int[] getOccurrenceLimits(FiniteStateMachine fsa, IntSet states)
		{
			// Returns the limits of the first state in the set whose minOccurs is not -1, or {-1,
			// -1} if none has limits.
			IntIterator intIterator = states.iterator();
			while (intIterator.hasNext())
			{
				int i = intIterator.next();
				AutomatonState state = fsa.getState(i);
				if (state.getMinOccurs() != -1)
				{
					return new int[]
					{
						state.getMinOccurs(),
						state.getMaxOccurs()
					};
				}
			}
			return new int[]
			{
				-1,
				-1
			};
		}

		public virtual int getNumberOfStates()
		{
			return statesUsed;
		}

		[SecurityCritical]
		[HideFromJava]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialization through the .NET interface is delegated to the runtime helper, which
			// writes this object's Java fields.
			Serialization.writeObject(this, info);
		}

		[HideFromJava]
		protected FiniteStateMachine(SerializationInfo info, StreamingContext context)
		{
			Serialization.readObject(this, info);
		}

		void ISerializable.GetObjectData(SerializationInfo p0, StreamingContext p1)
		{
			GetObjectData(p0, p1);
		}

		// Number of states registered, which is also the number the next state will be given.
		private int statesUsed;

		private AutomatonState initialState;

		// Indexed by state number; slots from statesUsed onward are unused.
		private AutomatonState[] states;

		// Every term/particle pair used by an edge. determinize uses these pairs as its input
		// symbols.
		[Signature("Ljava/util/Set<Lcom/weldelia/schema/fsa/FiniteStateMachine$TermParticlePair;>;")]
		private Set alphabet;

		private Wildcard openContentWildcard;

		private bool openContentInterleaved;

		// Used as context when subsumesMachine looks up element transitions in the base machine.
		private UserComplexType complexType;

		[InnerClass(null, Modifiers.Protected | Modifiers.Static)]
		[SourceFile("FiniteStateMachine.java")]
		public class TermParticlePair : java.lang.Object
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				162, 101, 104, 103, 103
			})]
			public TermParticlePair(Term t, Particle p)
			{
				this.term = t;
				particle = p;
			}

			[LineNumberTable(734)]
			public override bool equals(object obj)
			{
				// Two pairs are equal only if they hold the very same term and particle objects;
				// equal content in different objects does not count.
				return obj is FiniteStateMachine.TermParticlePair && term == ((FiniteStateMachine.TermParticlePair)obj).term && particle == ((FiniteStateMachine.TermParticlePair)obj).particle;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(741)]
			public override int hashCode()
			{
				// Combines the two objects' hash codes, which keeps it consistent with equals.
				return java.lang.Object.instancehelper_hashCode(term) ^ java.lang.Object.instancehelper_hashCode(particle);
			}

			public Term term;

			public Particle particle;
		}
	}
}
