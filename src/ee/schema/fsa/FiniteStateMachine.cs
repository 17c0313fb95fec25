/*
 * Builds finite-state automata for complex-type content models and compares them. compileParticle
 * and compileTerm turn a particle tree into a nondeterministic machine. They build it backwards
 * from an end state, using lambda transitions for choices, optional copies and unbounded loops,
 * and counting states for repeated elements and wildcards. Every term/particle pair placed on an
 * edge goes into the shared alphabet, and determinize runs the subset construction over that
 * alphabet, keying each deterministic state by the lambda closure of NFA state numbers.
 * subsumesMachine walks base and derived states in lockstep and returns an error message, or null
 * if the restriction holds.
 */
using System;
using System.Collections.Generic;
using com.weldelia.ee.schema.fsa;
using net.sf.saxon.lib;
using net.sf.saxon.tree.jiter;
using net.sf.saxon.type;
using net.sf.saxon.z;
using Logger = net.sf.saxon.lib.Logger;

namespace com.weldelia.ee.schema.fsa
{
    public class FiniteStateMachine
    {

        /// <summary>
        /// Count of numbered states and also the next number to hand out; only states[0] to
        /// states[statesUsed - 1] hold states.
        /// </summary>
        private int statesUsed = 0;
        private AutomatonState initialState;
        /// <summary>
        /// Indexed by stateNumber; starts with 20 slots and is doubled by allocateStateNumber when
        /// full.
        /// </summary>
        private AutomatonState[] states = new AutomatonState[20];

        /// <summary>
        /// Callers must pass a number below getNumberOfStates(); a number that was never allocated
        /// but is still within the array gives null.
        /// </summary>
        public virtual AutomatonState getState(int number) {
            return states[number];
        }
        /// <summary>
        /// Holds TermParticlePair entries, so a pair added twice is kept once. determinize tries
        /// each entry from every deterministic state, so any label missing here would never appear
        /// in the DFA.
        /// </summary>
        private java.util.Set alphabet = new java.util.HashSet(20);

        /// <summary>
        /// Copied unchanged onto the deterministic machine by determinize.
        /// </summary>
        private Wildcard openContentWildcard = null;
        private bool openContentInterleaved = false;

        private UserComplexType complexType;

        /// <summary>
        /// determinize passes true, so the machine it builds starts from a DeterminizedState.
        /// </summary>
        public FiniteStateMachine(UserComplexType type, bool determinized) {
            this.complexType = type;
            if (determinized) {
                initialState = new DeterminizedState(this);
            } else {
                initialState = new NonDeterminizedState(this);
            }
        }

        public virtual AutomatonState getInitialState() {
            return initialState;
        }

        public virtual void setOpenContentWildcard(Wildcard wildcard, bool interleaved) {
            this.openContentWildcard = wildcard;
            this.openContentInterleaved = interleaved;
        }

        /// <summary>
        /// Returns the start state of a fragment that accepts the particle with its occurrence
        /// limits and then continues into endState. An element or wildcard repeated more than once
        /// gets a single counting state instead of copies, provided the count is fixed or the
        /// particle is not vulnerable. Example: minOccurs 3, maxOccurs 3 gives start, then the term
        /// to the counting state, which loops on the term and leaves by a max-occurs edge.
        /// </summary>
        public static NonDeterminizedState compileParticle(SchemaCompiler compiler, Particle particle,
                                         NonDeterminizedState endState,
                                         UserComplexType subjectType, FiniteStateMachine machine) {
            NonDeterminizedState nextState = endState;
            int maxOccurs = particle.getMaxOccurs();
            int minOccurs = particle.getMinOccurs();

            if ((particle.getTerm() is ElementDecl || particle.getTerm() is Wildcard) &&
                                (minOccurs > 1 || maxOccurs > 1) &&
                                (minOccurs == maxOccurs || !particle.isVulnerable())) {
                NonDeterminizedState countingState = new NonDeterminizedState(machine);
                compileCountingTerm(particle, countingState, minOccurs, maxOccurs, subjectType, compiler, machine);
                // With a fixed count, the counting state can leave only through the MaxOccursTerm
                // edge and takes its final flag from nextState. The pseudo-term is added to the
                // alphabet so that determinize follows that edge.
                if (minOccurs == maxOccurs) {
                    Edge edge = new Edge();
                    edge.setTerm(Edge.MaxOccursTerm.getInstance());
                    edge.setTargetState(nextState);
                    countingState.setMaxTransition(edge);
                    countingState.setFinalState(nextState.isFinalState());
                    machine.alphabet.add(
                        new FiniteStateMachine.TermParticlePair(Edge.MaxOccursTerm.getInstance(), Edge.MAX_OCCURS_PARTICLE));
                } else {
                    // With a range, the state may leave at any time by lambda; the limits set in
                    // compileCountingTerm bound the repeats.
                    countingState.addLambdaTransition(nextState);
                }
                // The first occurrence leads into countingState, and further occurrences loop on
                // countingState through the edge added by compileCountingTerm.
                NonDeterminizedState start = compileTerm(compiler, particle, countingState, subjectType, machine);
                // A lambda from start lets minOccurs 0 skip the particle entirely.
                if (minOccurs == 0) {
                    start.addLambdaTransition(nextState);
                }
                return start;
            }

            // Otherwise we expand the occurrence constraints in-line.
            // This produces an incorrect result if the maxOccurs exceeds the permitted range.

            int[] limits = compiler.getOccurrenceLimits();
            // limits[1] caps maxOccurs and limits[0] caps minOccurs; -1 stands for unbounded
            // below.
            if (maxOccurs > limits[1]) {
                compiler.warning("maxOccurs value of " + maxOccurs + " treated as unbounded", subjectType);
                maxOccurs = -1;
            }
            if (minOccurs > limits[0]) {
                compiler.warning("minOccurs value of " + minOccurs + " treated as " + limits[0], subjectType);
                minOccurs = limits[0];
            }

            // Unbounded: start can take the term to loop, loop returns to start by lambda, and
            // start can leave to nextState by lambda, giving zero or more. The mandatory copies
            // are prepended at the final loop, so minOccurs 2 yields term, term, then the loop.
            if (maxOccurs == -1) {
                NonDeterminizedState loop = new NonDeterminizedState(machine);
                NonDeterminizedState start = compileTerm(compiler, particle, loop, subjectType, machine);
                start.addLambdaTransition(nextState);
                loop.addLambdaTransition(start);
                nextState = start;
            } else if (!(particle.getTerm() is AllModelGroup)) {
                // Each optional copy gets a lambda from its start straight to endState, so
                // matching stops after any copy. Example: minOccurs 1, maxOccurs 3 builds 2
                // optional copies here and 1 mandatory copy below. All groups skip this and get
                // only minOccurs copies.
                for (int i = maxOccurs - minOccurs; i > 0; i--) {
                    NonDeterminizedState s = compileTerm(compiler, particle, nextState, subjectType, machine);
                    s.addLambdaTransition(endState);
                    nextState = s;
                }
            }

            // Built backwards, so the mandatory copies end up before the optional or looping part.
            for (int i=minOccurs; i>0; i--) {
                nextState = compileTerm(compiler, particle, nextState, subjectType, machine);
            }
            return nextState;
        }

        public virtual void setInitialState(AutomatonState initialState) {
            this.initialState = initialState;
        }

        public virtual void display(Logger err) {
            // States are listed from the highest number down to 0.
            err.info("Initial state: " + initialState.stateNumber);
            for (int i=statesUsed-1; i >= 0; i--) {
                states[i].displayState(err);
            }
        }

        /// <summary>
        /// Subset construction: each DFA state stands for a lambda-closed set of NFA state numbers.
        /// marked maps each set seen so far to its DFA state, and unmarked is the worklist of DFA
        /// states whose edges are not yet built.
        /// </summary>
        public static FiniteStateMachine determinize(SchemaCompiler compiler, FiniteStateMachine nfsa) {
            FiniteStateMachine dfa = new FiniteStateMachine(nfsa.complexType, true);
            dfa.setOpenContentWildcard(nfsa.openContentWildcard, nfsa.openContentInterleaved);
            java.util.HashSet unmarked = new java.util.HashSet(20);
            java.util.HashMap marked = new java.util.HashMap(20);

            DeterminizedState initialStateD = (DeterminizedState) dfa.getInitialState();
            initialStateD.setProvenance(lambdaClosure(new MonoIterator(nfsa.getInitialState())));
            initialStateD.setFinalState(containsFinalState(nfsa, initialStateD.getProvenance()));
            // The initial state takes its limits from the NFA initial state; the other states take
            // them from the first counting state in their closure.
            initialStateD.setLimits(nfsa.getInitialState().getMinOccurs(), nfsa.getInitialState().getMaxOccurs());
            unmarked.add(initialStateD);
            marked.put(initialStateD.getProvenance(), initialStateD);

            while (!unmarked.isEmpty()) {
                DeterminizedState T = (DeterminizedState) unmarked.iterator().next();
                unmarked.remove(T);
                for (java.util.Iterator it = nfsa.alphabet.iterator(); it.hasNext();) {
                    FiniteStateMachine.TermParticlePair pair = (FiniteStateMachine.TermParticlePair) it.next();
                    Particle particle = pair.particle;
                    Term sigma = pair.term;
                    // The NFA states that T's provenance reaches by this term and particle; if
                    // there are none, no edge is added for this pair.
                    java.util.Set Tprime = T.reachableStates(pair, nfsa);
                    if (!Tprime.isEmpty()) {
                        IntSet closure = lambdaClosure(Tprime.iterator());
                        DeterminizedState setSprime;
                        // Reusing the DFA state already made for an equal closure keeps one state
                        // per distinct set, which is what ends the loop.
                        setSprime = (DeterminizedState) marked.get(closure);
                        if (setSprime == null) {
                            setSprime = new DeterminizedState(dfa);
                            setSprime.setProvenance(closure);
                            setSprime.setFinalState(containsFinalState(nfsa, closure));
                            var limits = getOccurrenceLimits(nfsa, closure);
                            setSprime.setLimits(limits[0], limits[1]);
                            unmarked.add(setSprime);
                            marked.put(closure, setSprime);
                        }
                        T.addEdge(compiler, sigma, particle, setSprime);
                    }
                }
            }
            // Provenance is needed only for the lookups above, so it is cleared once every state
            // is built.
            for (int i = dfa.getNumberOfStates() - 1; i >= 0; i--) {
                ((DeterminizedState) dfa.getState(i)).setProvenance(null);
            }
            return dfa;
        }

        /// <summary>
        /// Explores every pair (base state, derived state) reachable by walking both machines along
        /// the derived machine's edges. Each derived edge must be matched by a base edge with a
        /// compatible term and occurrence limits. Any derived final state must pair only with final
        /// base states. Returns null when all checks pass.
        /// </summary>
        public static String subsumesMachine(FiniteStateMachine @base, FiniteStateMachine sub, SchemaCompiler compiler) {

            List<State[]> unmarkedPairs = new List<State[]>(30);
            List<State[]> markedPairs = new List<State[]>(30);
            HashSet<State> finalStates = new HashSet<State>();
            // sub's initial state counts as final only when it needs no occurrences, so that empty
            // content is really allowed.
            if (sub.initialState.isFinalState() && sub.initialState.getMinOccurs() <= 0) {
                finalStates.Add(sub.initialState);
                // Inside this branch sub's minOccurs is already known to be at most 0, so base's
                // final flag and base's minOccurs decide the result.
                if (!@base.initialState.isFinalState() || @base.initialState.getMinOccurs() > 0) {
                    return "The derived type permits empty content, but the base type does not";
                }
            }
            // Each pair holds the base state at index 0 and the derived state at index 1.
            State[] initialPair = {@base.getInitialState(), sub.getInitialState()};
            unmarkedPairs.Add(initialPair);

            while (unmarkedPairs.Count != 0) {
                State[] stateSet = unmarkedPairs[0];
                State A1 = stateSet[0];
                State B1 = stateSet[1];
                java.util.Iterator bTransitions = B1.getEdges();
                while (bTransitions.hasNext()) {
                    Edge Tb = (Edge) bTransitions.next();
                    State B2;
                    try {
                        // Moving along the derived machine's own edge is expected to succeed; a
                        // ValidationException here is turned into an AssertionError.
                        B2 = Tb.makeTransition(B1);
                    } catch (ValidationException) {
                        throw new java.lang.AssertionError("Invalid derived transition");// can't happen
                    }
                    // Every derived final state reached is kept for the check after the loop.
                    if (B2.isFinalState()) {
                        finalStates.Add(B2);
                    }

                    Edge Ta = null;
                    if (Tb.getTerm() is ElementDecl) {
                        // Base transitions for elements are looked up by the element's fingerprint
                        // in the context of the base complex type.
                        Ta = A1.getTransition(((ElementDecl) Tb.getTerm()).getFingerprint(), @base.complexType);
                        String problem = "No match";
                        if (Ta != null) {
                            try {
                                problem = Ta.matches(Tb, compiler);
                            } catch (MissingComponentException ex) {
                                return "Cannot prove the restriction is valid, because there are missing schema components. " + ex.Message;
                            }
                        }
                        // matches returns null on success. "No match" comes from the missing
                        // transition, and the other strings come from matches.
                        if (problem != null) {
                            switch (problem) {
                                case "No match":
                                    return "The restricted type allows element " +
                                            ((ElementDecl) Tb.getTerm()).getDisplayName() +
                                            " where the base type does not";
                                case "Not final":
                                    return "The restricted type allows the content to finish after element " +
                                            ((ElementDecl) Tb.getTerm()).getDisplayName() +
                                            " where the base type does not";
                                default:
                                    return "The definition of element " + ((ElementDecl) Tb.getTerm()).getDisplayName() +
                                            " differs between the restricted type and the base type. " + problem;
                            }
                        }
                    } else {
                        // Tb is a wildcard transition (it may not have matched any wildcard transition on A1)
                        Edge[] wildcards = A1.getWildcardEdges();
                        // Only the first base wildcard edge that accepts Tb is used. If none does,
                        // problem holds the last message, or null when A1 has no wildcard edges.
                        var ok = 0; // fail
                        String problem = null;
                        foreach (Edge edge in wildcards) {
                            Ta = edge;
                            try {
                                problem = Ta.matches(Tb, compiler);
                            } catch (MissingComponentException ex) {
                                return "Cannot prove the restriction is valid, because there are missing schema components. " + ex.Message;
                            }
                            if (problem == null) {
                                ok = 1;
                                break; // ok
                            }
                        }
                        if (ok == 0) {
                            return "The restricted type allows xs:any content that is not allowed by the base type. " + problem;
                        }
                    }

                    State[] newPair;
                    try {
                        // Stepping the base state can exceed its counter limits, which is reported
                        // as an occurrence failure rather than a term mismatch.
                        newPair = new State[] {Ta.makeTransition(A1), B2};
                    } catch (ValidationException) {
                        return "Occurrence limits on the restricted type exceed those on base type";
                    }
                    // Both lists are scanned linearly so that each pair is explored once;
                    // otherwise loops in the automata would queue the same pair forever.
                    bool found = false;
                    foreach (State[] pair in unmarkedPairs) {
                        if (Equals(pair[0], newPair[0]) && Equals(pair[1], newPair[1])) {
                            found = true;
                            break;
                        }
                    }
                    foreach (State[] pair in markedPairs) {
                        if (Equals(pair[0], newPair[0]) && Equals(pair[1], newPair[1])) {
                            found = true;
                            break;
                        }
                    }
                    if (!found) {
                        unmarkedPairs.Add(newPair);
                    }
                }
                // New pairs are appended at the end, so index 0 is still stateSet when it is moved
                // to the visited list.
                unmarkedPairs.RemoveAt(0);
                markedPairs.Add(stateSet);
            }
            // A derived final state fails if it was reached in any visited pair whose base state
            // is not final. Example: if sub's final state Bf appears with base states A3 and A4,
            // both must be final.
            foreach (State finalState in finalStates) {
                bool found = false;
                foreach (State[] statePair in markedPairs) {
                    if (Equals(statePair[1], finalState)) {
                        if (!statePair[0].isFinalState()) {
                            found = true;
                            break;
                        }
                    }
                }
                if (found) {
                    return "The restricted type allows a final state that is not allowed by the base type";
                }
            }

            return null;
        }

        public virtual Wildcard getOpenContentWildcard() {
            return openContentWildcard;
        }

        public virtual bool isOpenContentInterleaved() {
            return openContentInterleaved;
        }

        public virtual void serialize(SchemaModelSerializer serializer) {
            serializer.startElement("finiteStateMachine");
            // The initial state's number is written as an attribute, followed by every state in
            // numeric order.
            serializer.emitAttribute("initialState", initialState.getStateNumber().ToString() + "");
            for (int i = 0; i < statesUsed; i++) {
                states[i].serialize(serializer);
            }
            serializer.endElement();
        }

        /// <summary>
        /// Container class for a pair of a particle and a term. An equals method is provided.
        /// </summary>

        public class TermParticlePair
        {
            public Term term;
            public Particle particle;

            /// <summary>
            /// Used as an alphabet entry; term may be an element, a wildcard or the MaxOccursTerm
            /// pseudo-term.
            /// </summary>
            public TermParticlePair(Term t, Particle p) {
                this.term = t;
                this.particle = p;
            }


            /// <summary>
            /// Equality is by reference on both term and particle, so the same element reached
            /// through two particles gives two distinct alphabet entries.
            /// </summary>
            public override bool Equals(Object obj) {
                return obj is FiniteStateMachine.TermParticlePair &&
                        term == ((FiniteStateMachine.TermParticlePair) obj).term &&
                        particle == ((FiniteStateMachine.TermParticlePair) obj).particle;
            }


            public override int GetHashCode() {
                // Consistent with Equals, because reference-equal fields give equal hash codes.
                return term.GetHashCode() ^ particle.GetHashCode();
            }
        }
        /**
     * Allocate a unique number within the machine to an automaton state
     */

        public virtual void allocateStateNumber(AutomatonState state) {
            // The check runs when the array is full; for example, 20 states used in 20 slots grows
            // the array to 40. The state's number always equals its index, which getState relies
            // on.
            if (statesUsed > states.Length - 1) {
                // Grow the vector. If another thread reads the old vector, it still sees valid data.
                // We multiply by 2 as a performance hack: the objective is to get to the point where
                // no further array copying is needed.
                states = java.util.Arrays.copyOf(states, statesUsed * 2);
            }
            states[statesUsed] = state;
            state.stateNumber = statesUsed++;
        }

        /**
     * Compile a term that can occur multiple times
     * @param particle  the particle that references the term: defines the occurrence counts
     * @param startState the target state of the finite state machine formed by this term
     * @param minOccurs minimum number of occurrences
     * @param maxOccurs maximum number of occurrences
     * @param machine  the FSM that owns the new state
     */

        private static void compileCountingTerm(Particle particle, NonDeterminizedState startState, int minOccurs, int maxOccurs,
                                         UserComplexType subjectType, SchemaCompiler compiler, FiniteStateMachine machine) {
            // Adds edges from startState back to itself, one for the term and one for each
            // distinct substitution-group member. The counter limits are stored on startState.
            Term term = particle.getTerm();
            machine.alphabet.add(new FiniteStateMachine.TermParticlePair(term, particle));
            Edge endEdge = new Edge();
            endEdge.setTerm(term);
            endEdge.setParticle(particle);
            endEdge.setTargetState(startState);
            startState.setLimits(minOccurs, maxOccurs);
            if (term is ElementDecl) {
                startState.addSpecificTransition(endEdge, compiler);
                int fingerprint = ((ElementDecl) term).getFingerprint();
                for (java.util.Iterator it = ((ElementDecl) term).getSubstitutionGroupMembers().iterator(); it.hasNext();) {
                    ElementDecl member = (ElementDecl) it.next();
                    // The member whose fingerprint equals the head's is skipped, because the head
                    // already has an edge. Every member, including that one, still records
                    // subjectType.
                    if (member.getFingerprint() != fingerprint) {
                        machine.alphabet.add(new FiniteStateMachine.TermParticlePair(member, particle));
                        endEdge = new Edge();
                        endEdge.setParticle(particle);
                        endEdge.setTerm(member);
                        endEdge.setTargetState(startState);
                        startState.addSpecificTransition(endEdge, compiler);
                    }
                    member.registerComplexTypeUsingThisElement(subjectType);
                }
            } else {
                startState.addWildcardTransition(compiler, endEdge);
            }
        }

        /**
     * Compile a single term (element declaration, model group, or wildcard)
     *
     * @param particle  the particle that references this term: defines the occurrence counts
     * @param nextState the target state of this term in the finite state machine
     * @param subjectType the complex type being validated
     * @param machine  the finite state machine
     * @return the first compiled state in the sequence.
     * @throws SchemaException
     */

        private static NonDeterminizedState compileTerm(
                SchemaCompiler compiler,
                Particle particle, NonDeterminizedState nextState, UserComplexType subjectType,
                FiniteStateMachine machine)  {
            // Handles each term kind; model groups recurse through compileParticle so that nested
            // occurrence limits are applied.
            Term term = particle.getTerm();
            if (term is Wildcard) {
                // A wildcard becomes one wildcard edge from a fresh start state to nextState.
                machine.alphabet.add(new FiniteStateMachine.TermParticlePair(term, particle));
                NonDeterminizedState start = new NonDeterminizedState(machine);
                Edge endEdge = new Edge();
                endEdge.setTerm(term);
                endEdge.setParticle(particle);
                endEdge.setTargetState(nextState);
                start.addWildcardTransition(compiler, endEdge);
                return start;
            } else if (term is ElementDecl) {
                // An element gets one edge for itself and one for each substitution-group member
                // with a different fingerprint, all going to nextState.
                machine.alphabet.add(new FiniteStateMachine.TermParticlePair(term, particle));
                NonDeterminizedState start = new NonDeterminizedState(machine);
                Edge endEdge = new Edge();
                endEdge.setTerm(term);
                endEdge.setParticle(particle);
                endEdge.setTargetState(nextState);
                start.addSpecificTransition(endEdge, compiler);
                int fingerprint = ((ElementDecl) term).getFingerprint();
                for (java.util.Iterator it = ((ElementDecl) term).getSubstitutionGroupMembers().iterator(); it.hasNext();) {
                    ElementDecl member = (ElementDecl) it.next();
                    if (member.getFingerprint() != fingerprint) {
                        endEdge = new Edge();
                        endEdge.setTerm(member);
                        machine.alphabet.add(new FiniteStateMachine.TermParticlePair(member, particle));
                        endEdge.setParticle(particle);
                        endEdge.setTargetState(nextState);
                        start.addSpecificTransition(endEdge, compiler);
                    }
                    member.registerComplexTypeUsingThisElement(subjectType);
                }
                return start;
            } else if (term is ChoiceModelGroup || term is AllModelGroup) {
                // Choice and all groups both become a fresh state with a lambda to the start of
                // each alternative. Each pass through the group therefore takes exactly one of its
                // particles.
                NonDeterminizedState start = new NonDeterminizedState(machine);
                for (java.util.Iterator it = ((ModelGroup) term).getParticles().iterator(); it.hasNext();) {
                    Particle t = (Particle) it.next();
                    NonDeterminizedState startState = compileParticle(compiler, t, nextState, subjectType, machine);
                    start.addLambdaTransition(startState);
                }
                return start;
            } else if (term is SequenceModelGroup || term is ModelGroupDefinition) {
                // Particles are compiled last to first so each one can target the start of its
                // successor. Example: for a, b, c, c is built against nextState, b against c's
                // start, and a against b's start; a's start is returned.
                NonDeterminizedState next = nextState;
                List<Particle> reverseOrderParticles = new List<Particle>(10);
                for (java.util.Iterator it = ((ModelGroup) term).getParticles().iterator(); it.hasNext();) {
                    Particle p = (Particle) it.next();
                    reverseOrderParticles.Insert(0, p);
                }
                foreach (Particle t in reverseOrderParticles) {
                    next = compileParticle(compiler, t, next, subjectType, machine);
                }
                return next;
            } else {
                throw new java.lang.IllegalStateException("Unknown type of term " + term.GetType());
            }
        }

        /**
     * Get the lambda closure of a set of states
     *
     * @param states the set of states, as an iterator
     * @return the closure - the set of all states reachable by zero or more lambda transitions
     * from the supplied states
     */
        private static IntSet lambdaClosure(java.util.Iterator states) {
            // Depth-first search on a stack. found.add gives true only for a number not yet
            // present, so each state is expanded once even when lambda transitions form cycles.
            java.util.Stack pending = new java.util.Stack();
            IntSet found = new IntRangeSet();
            while (states.hasNext()) {
                NonDeterminizedState state = (NonDeterminizedState) states.next();
                // The supplied states are part of their own closure (zero lambda steps).
                found.add(state.stateNumber);
                pending.push(state);
            }

            while (!pending.isEmpty()) {
                NonDeterminizedState state = (NonDeterminizedState) pending.pop();
                java.util.List lambdaTransitions = state.getLambdaTransitions();
                if (lambdaTransitions != null) {
                    for (java.util.Iterator it = lambdaTransitions.iterator(); it.hasNext();) {
                        AutomatonState s = (AutomatonState) it.next();
                        if (found.add(s.stateNumber)) {
                            pending.push(s);
                        }
                    }
                }
            }
            return found;
        }

        /**
     * Test whether a set of states contains any that are both final and nominally final
     * @param machine  the machine containing the states
     * @param states the set of states (identifed by their number)
     * @return true if any of the states is both final and nominally final
     */
        private static bool containsFinalState(FiniteStateMachine machine, IntSet states) {
            // Uses isConditionallyFinalState rather than isFinalState.
            for (IntIterator it = states.iterator(); it.hasNext();) {
                int n = it.next();
                AutomatonState state = machine.getState(n);
                if (state.isConditionallyFinalState()) {
                    return true;
                }
            }
            return false;
        }

        /**
     * Find any counter settings on a set of states
     * @param machine  the machine containing the states
     * @param states the set of states (identifed by their number)
     * @return a pair of integers; the counter settings of the first state found on the iteration
     * that has counter settings, or [-1, -1] if none is found
     */
        private static int[] getOccurrenceLimits(FiniteStateMachine machine, IntSet states) {
            // The result depends on the IntSet's iteration order when the closure holds more than
            // one counting state. A minOccurs of -1 marks a state with no counter.
            for (IntIterator it = states.iterator(); it.hasNext();) {
                int n = it.next();
                AutomatonState state = machine.getState(n);
                if (state.getMinOccurs() != -1) {
                    return new int[] {state.getMinOccurs(), state.getMaxOccurs()};
                }
            }
            return new int[] {-1, -1};
        }

        public virtual int getNumberOfStates() {
            return statesUsed;
        }
    }
}
