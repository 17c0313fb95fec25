/*
 * Builds, determinizes and compares finite state machines for schema content models.
 * compileParticle and compileTerm work backwards from an end state, returning the state where a
 * particle's matching starts. Lambda transitions express choices, optional copies and loops, and a
 * single looping counting state with min/max limits can stand in for repeated element or wildcard
 * terms. allocateStateNumber records states in a shared numbered array that getState, display,
 * serialize and the closure helpers read. determinize applies subset construction over the
 * alphabet gathered during compilation, and subsumesMachine walks pairs of base and derived states
 * to decide whether one machine's content is allowed by the other's.
 */
using System;
using com.weldelia.schema;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.sort;
using net.sf.saxon.type;
using java.util;

namespace com.weldelia.fsa
{

    /// <summary>
    /// Owns the numbered states, the alphabet of terms met during compilation, and the open content
    /// settings that determinize copies into the new machine.
    /// </summary>
    [System.Serializable]
    public class FiniteStateMachine : java.io.Serializable.__Interface
    {
        
        /// <summary>
        /// Count of numbers handed out, which is also the next number to assign; array slots at or
        /// above it are unused.
        /// </summary>
        private int statesUsed;
        
        /// <summary>
        /// Indexed by state number; allocateStateNumber replaces it with a larger copy when it is
        /// full.
        /// </summary>
        private AutomatonState[] states;
        
        /// <summary>
        /// Holds element declarations, wildcards and the max-occurs marker added by the compile
        /// methods; determinize tries every member from every state, and being a set it keeps each
        /// term once.
        /// </summary>
        private Set alphabet;
        
        /// <summary>
        /// Set together with openContentInterleaved only through setOpenContentWildcard.
        /// </summary>
        private Wildcard openContentWildcard = null;
        
        private bool openContentInterleaved = false;
        
        private AutomatonState initialState;
        
		/// <summary>
		/// Create an empty finite state machine
		/// </summary>
		/// <param name="determinized">True if the states in this machine are to be deterministic.
		/// A deterministic machine has at most one transition from state S that can be matched by
		/// a given simpleTypeName; it also has no lambda (epsilon) transitions.</param>
		
        public FiniteStateMachine(bool determinized) : base()
        {
            statesUsed = 0;
            // Room for 20 states at first.
            states = new AutomatonState[20];
            alphabet = new HashSet(20);
            openContentWildcard = null;
            openContentInterleaved = false;
            // The kind of initial state decides whether this machine is the nondeterministic
            // result of compilation or the target of determinize.
            if (determinized)
            {
                initialState = new DeterminizedState(this);
            }
            else
            {
                initialState = new NonDeterminizedState(this);
            }
        }
        
        /// <summary>
        /// Stores the state at the next free number and writes that number back into it, so numbers
        /// run 0, 1, 2 in allocation order. Example: with 20 slots full, statesUsed is 20, so a
        /// 40-slot array receives the first 20 entries and the state gets number 20.
        /// </summary>
        public virtual void allocateStateNumber(AutomatonState state)
        {
            if (statesUsed > states.Length - 1)
            {
                AutomatonState[] newStates = new AutomatonState[statesUsed * 2];
                Array.Copy(states, 0, newStates, 0, statesUsed);
                states = newStates;
            }
            states[statesUsed] = state;
            state.stateNumber = statesUsed++;
        }

        /// <summary>
        /// The number must be one that allocateStateNumber assigned; other indexes give an empty
        /// slot or an index error.
        /// </summary>
        public virtual AutomatonState getState(int number)
        {
            return states[number];
        }
        
        /// <summary>
        /// Compiles a particle so that matching it from the returned state ends in endState. The
        /// cases are, in order: a counting loop for repeated elements or wildcards, an unbounded
        /// loop, unrolled optional copies, then the required copies placed in front.
        /// </summary>
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
        public static NonDeterminizedState compileParticle(
            SchemaCompiler compiler, 
            Particle particle, 
            NonDeterminizedState endState, 
            UserComplexType subjectType, 
            FiniteStateMachine machine)
        {
            NonDeterminizedState target = endState;
            int max = particle.getMaxOccurs();
            int min = particle.getMinOccurs();
            if (particle.getTerm() is ElementDecl || particle.getTerm() is Wildcard)
            {
                // then we can do counting optimization
                if (min > 1 || max > 1)
                {
                    // Counting is used only when min equals max or the particle is not vulnerable;
                    // otherwise the term is unrolled below.
                    if (min == max || !particle.isVulnerable())
                    {
                        // then we can do counting optimization
                        NonDeterminizedState terminalState = new NonDeterminizedState(machine);
                        // terminalState gets self-loop edges for the term and carries the limits,
                        // so every further occurrence stays in that one state.
                        compileCountingTerm(
                            particle.getTerm(), terminalState, min, max, subjectType,
                            compiler, machine);
                        // With a fixed count, leaving takes the max-occurs edge, and terminalState
                        // is final exactly when target is. The marker joins the alphabet so that
                        // determinize follows that edge.
                        if (min == max)
                        {
                            Edge maxEdge = new Edge();
                            maxEdge.setTerm(Edge.MaxOccursTerm.getInstance());
                            maxEdge.setTargetState(target);
                            terminalState.setMaxTransition(maxEdge);
                            terminalState.setFinalState(target.isFinalState());
                            machine.alphabet.add(Edge.MaxOccursTerm.getInstance());
                        }
                        else
                        {
                            // With a range, the content may leave the loop at any time, so a
                            // lambda transition goes to target.
                            terminalState.addLambdaTransition(target);
                        }
                        // One ordinary copy of the term leads into the counting state, so at least
                        // one occurrence is read before looping. Example: element e with 3..3
                        // gives start --e--> terminal, where terminal has an e self-loop and a max
                        // edge to target.
                        NonDeterminizedState initialState = compileTerm(
                            compiler, particle.getTerm(), terminalState, subjectType, machine);
                        // When min is 0, a lambda transition skips the particle entirely.
                        if (min == 0)
                        {
                            initialState.addLambdaTransition(target);
                        }
                        return initialState;
                    }
                }
            }
            // The max occurs and min occurs must not exceed the limits in the configuration:
            // larger values are reduced to those limits, a larger max occurs being treated as unbounded.
            var limits = compiler.getOccurrenceLimits();
            if (max > limits[1])
            {
                compiler.warning(
                    "maxOccurs value of " + max + " treated as unbounded", subjectType);
                max = Particle.UNBOUNDED;
            }
            if (min > limits[0]) {
                compiler.warning("minOccurs value of " + min + " treated as " + limits[0], subjectType);
                min = limits[0];
            }
            // Loop construction: starC reads the term into star, star returns to starC by lambda,
            // and starC may exit to target. The required copies added below then come before this
            // loop.
            if (max == Particle.UNBOUNDED)
            {
                NonDeterminizedState star = new NonDeterminizedState(machine);
                NonDeterminizedState starC = compileTerm(
                    compiler, particle.getTerm(), star, subjectType, machine);
                starC.addLambdaTransition(target);
                star.addLambdaTransition(starC);
                target = starC;
            }
            else
            {
                //but not if it's an <xs:all>
                if(!(particle.getTerm() is AllModelGroup)){
                    // Example: min 1 and max 3 give two optional copies, each with a lambda to
                    // endState so the content may stop after any of them.
                    int optional = (max - min);
                    for (int i = 0; i < optional; i++)
                    {
                        NonDeterminizedState optState = compileTerm(
                            compiler, particle.getTerm(), target, subjectType, machine);
                        // The lambda goes to endState, not to the current target, so choosing to
                        // stop skips the remaining optional copies as well.
                        optState.addLambdaTransition(endState);
                        target = optState;
                    }
                }
            }
            // Required copies are prepended one by one, and the last one built is the start state
            // returned.
            int repeats = min;
            for (int i = 0; i < repeats; i++)
            {
                // With min 0 and a bounded max, target can still be endState or the first optional
                // copy at this point.
                target = compileTerm(compiler, particle.getTerm(), target, subjectType, machine);
            }
            return target;
        }
        
        public virtual AutomatonState getInitialState()
        {
            return initialState;
        }

        /// <summary>
        /// Returns the numbers of the given states plus every state reachable from them through
        /// lambda transitions only. Both the input and the lambda targets are cast to
        /// NonDeterminizedState.
        /// </summary>
        private static IntSet lambdaClosure(Iterator states)
        {

            // This is an implementation of the well-known algorithm of depth-first-search
            // for the transitive closure of a relationship.

            var stack = new Stack();
            IntSet result = new IntRangeSet();
            while (states.hasNext())
            {
                NonDeterminizedState s = (NonDeterminizedState) states.next();
                // Seeds are both in the result and on the stack, so their own lambda transitions
                // are followed.
                result.add(s.getStateNumber());
                stack.push(s);
            }
            while (!stack.isEmpty())
            {

                object item = stack.pop();
                NonDeterminizedState s = (NonDeterminizedState) item;
                Iterator transitions = null;
                if (s.getLambdaTransitions() != null) {
                    transitions = s.getLambdaTransitions().iterator();
                }
                if (transitions != null)
                {
                    while (transitions.hasNext())
                    {
                        AutomatonState target = (AutomatonState) transitions.next();

                        // visit each successor node unless it has already been visited

                        if (result.add(target.getStateNumber()))
                        {
                            stack.push(target);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when any state in the set is conditionally final; determinize uses it to mark a
        /// determinized state final.
        /// </summary>
        private static bool containsFinalState(FiniteStateMachine fsa, IntSet set)
        {
            IntIterator iterator = set.iterator();

            while (iterator.hasNext())
            {
                int state = iterator.next();
                AutomatonState astate = fsa.getState(state);

                if (astate.isConditionallyFinalState())
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Returns the limits of the first state, in the set's iteration order, whose minOccurs is
        /// not -1, that is a counting state. {-1, -1} means the set holds none.
        /// </summary>
        private static int[] getOccurrenceLimits(FiniteStateMachine fsa, IntSet set)
        {
            IntIterator iterator = set.iterator();

            while (iterator.hasNext())
            {
                int state = iterator.next();


                AutomatonState astate = fsa.getState(state);

                if ((astate.getMinOccurs()!= -1))
                {
                    return new int[]{astate.getMinOccurs(), astate.getMaxOccurs()};
                }
            }

            return new int[]{-1, -1};
        }
        
        public virtual int getNumberOfStates()
        {
            return statesUsed;
        }
        
        public virtual void setInitialState(AutomatonState initialState)
        {
            this.initialState = initialState;
        }
        
        /// <summary>
        /// Prints to the standard error stream, highest state number first.
        /// </summary>
        public virtual void display()
        {
            java.lang.System.err.println("Initial state: " + initialState.stateNumber);
            for (int s = statesUsed - 1; s >= 0; s += -1)
            {
                states[s].displayState();
            }
        }

        public virtual com.weldelia.schema.Wildcard getOpenContentWildcard() {
            return openContentWildcard;
        }

        public virtual bool isOpenContentInterleaved() {
            return openContentInterleaved;
        }
        
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
        public static string subsumesMachine(
            FiniteStateMachine @base, FiniteStateMachine sub, SchemaCompiler compiler)
        {
            // Pending transitions to be analysed...

            var pending = new ArrayList(30);

            // Transitions that have been analysed, and found to be satisfactory.

            var complete = new ArrayList(30);

            // The set of all final states reached in the derived type;

            var derivedFinalStates = new HashSet(30);

            // Empty content is checked first: a derived initial state that is final with minOccurs
            // at most 0 must face a base initial state of the same kind.
            if (sub.initialState.isFinalState() && sub.initialState.getMinOccurs() <= 0)
            {
                derivedFinalStates.add(sub.initialState);
                if (!@base.initialState.isFinalState() || @base.initialState.getMinOccurs() > 0)
                {
                    return "The derived type permits empty content, but the base type does not";
                }
            }

            var pair = new State [] {@base.getInitialState(), sub.getInitialState()};

            pending.add(pair);
        
            while (!pending.isEmpty()) {
            
                // The pair at the head is removed only after all its edges are handled, so the
                // duplicate check below still sees it in pending.
                State[] source = (State[]) pending.get(0);
            
                State baseState = (State) source[0];
            
                State derivedState = (State) source[1];
            
                // As we process each transition in the derived type, we verify that it subsumes the corresponding
                // transition in the base type. We don't examine paths that can't be followed in the derived type,
                // because we know that only conformant instances are permitted according to the definition of
                // the derived type, so no non-conformant instances will be tested arising from these paths.

                Iterator edges = derivedState.getEdges();
                while (edges.hasNext()) {

                    Edge t = (Edge) edges.next();

                    State transitionRange;

                    try { 
                        // The edge belongs to derivedState, so a failure here is treated as an
                        // internal error, not as a restriction problem.
                        transitionRange = t.makeTransition(derivedState);
                    } catch (ValidationException) {
                        throw new java.lang.AssertionError("Invalid derived transition");
                    }
                    if (transitionRange.isFinalState()) {
                        derivedFinalStates.add(transitionRange);
                    }

                    // we may want to test online whether the transition being analysed is itself reachable; but
                    // in these FSAs (unlike the WXS particle training algorithm) we believe all transitions in the
                    // FSA are reachable.

                    Edge baseTransition = null;

                    // matches returns null for agreement, "No match", "Not final" or other detail
                    // text, and each case becomes its own message. "No match" is also the default
                    // when the base has no edge for the element's fingerprint.
                    if (t.getTerm() is ElementDecl) {
                        baseTransition = baseState.getTransition(((ElementDecl) t.getTerm()).getFingerprint(), compiler.getConfiguration());
                        // no test for the base edge itself; the test is inherent in the call on baseState.getTransition(), which searches
                        // for an edge subsuming the transition (that's to saying, there is no edge that matches the same transition).

                        String problem = "No match";
                        if (baseTransition != null) {
                            problem = baseTransition.matches(t, compiler);
                        }
                        if (problem == null) {
                            // no problem - all well!
                        } else if (java.lang.String.instancehelper_equals(problem, "No match")) {
                            return "Restricted type allows element " + compiler.getNamePool().getDisplayName(((ElementDecl) t.getTerm()).getFingerprint()) + " where the base type does not";
                        } else if (java.lang.String.instancehelper_equals(problem, "Not final")) {
                            return "Restricted type allows the content to finish after element " + compiler.getNamePool().getDisplayName(((ElementDecl) t.getTerm()).getFingerprint()) + " where the base type does not";
                        } else {
                            return "Definition of element " + compiler.getNamePool().getDisplayName(((ElementDecl) t.getTerm()).getFingerprint()) + " differs between the restricted type and the base type. " + problem;
                        }
                    } else {
                        // Any other term must be matched by some base wildcard edge, and the first
                        // one that matches is kept. If the base has no wildcard edges, problem
                        // stays null and the message carries no detail.
                        Edge [] wildcardTransitions = baseState.getWildcardEdges();
                        int testable = 0;
                        string problem = null;
                        for (int i = 0; i < wildcardTransitions.Length; i++) {
                            baseTransition = wildcardTransitions[i];
                            problem = baseTransition.matches(t, compiler);
                            if (problem == null) {
                                testable = 1;
                                break;
                            }
                        }
                        if (testable == 0) {
                            return "Restricted type allows xs:any content that is not allowed by the base type. " + problem;
                        }
                    }

                    State [] targetPair;
                    try {
                        // The base side advances along the matching edge; a ValidationException
                        // here means the derived counts go past the base's occurrence limits.
                        targetPair = new State [] {baseTransition.makeTransition(baseState), transitionRange};
                    } catch (ValidationException){
                        return "Occurrence limits on restricted type exceed those on base type";
                    }
                
                    // only process the new transition if we haven't already seen it..
                    
                    int alreadySubsumed = 0;

                    // A pair is queued only if no pending or completed pair has equal base and
                    // derived states, which ends the loop on cyclic machines.
                    for (int k = 0; k < pending.size(); k++) {
                    
                        State[] pend = (State[]) pending.get(k);
                    
                        if ((java.lang.Object.instancehelper_equals(pend[0], targetPair[0])) && (java.lang.Object.instancehelper_equals(pend[1], targetPair[1]))) {
                        
                            alreadySubsumed = 1;
                        
                            break;
                        } 
                    
                    }
                
                    for (int k = 0; k < complete.size(); k++) {
                    
                        State[] pend = (State[]) complete.get(k);
                    
                        if ((java.lang.Object.instancehelper_equals(pend[0], targetPair[0])) && (java.lang.Object.instancehelper_equals(pend[1], targetPair[1]))) {
                        
                            alreadySubsumed = 1;
                        
                            break;
                        } 
                    
                    }
                    
                    if (alreadySubsumed == 0) {
                    
                        pending.add(targetPair);
                    
                    } 

                }

                // remove this processed transition from pending transitions
                
                pending.remove(0);

                // add this processed transition to the set of complete (i.e. analysed) transitions
           
                complete.add(source);
            
            }
            // Every derived final state reached is checked: if some analysed pair joins it with a
            // non-final base state, the derived type could end where the base cannot.
            Iterator finalStates = derivedFinalStates.iterator();
            while (finalStates.hasNext())
            {
                State end = (State) finalStates.next();

                var  ci = complete.iterator();

                int found = 0;

                while (ci.hasNext()) {

                    var pend = (State []) ci.next();
                
                    if ((java.lang.Object.instancehelper_equals(pend[1], end)) && !pend[0].isFinalState()) {

                        found = 1;
                        break;
                    }           
                
                }

                if (found != 0) {

                    return "Restricted type allows a final state that is not allowed by "  + "the base type";
                
                }
            }
            
            return null;
        }
        
        /// <summary>
        /// Determinize the NonDeterminized finite state machine
        /// </summary>
        /// <exception cref="net.sf.saxon.type.SchemaException">if the grammar is ambiguous</exception>
        
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public static FiniteStateMachine determinize(
            SchemaCompiler compiler, FiniteStateMachine nfsa)
        {
            var dfsa = new FiniteStateMachine(true);
            // Open content settings are carried over unchanged.
            dfsa.setOpenContentWildcard(nfsa.openContentWildcard, nfsa.openContentInterleaved);
            var unmarkedStates = new HashSet(20);
            var provenances = new HashMap(20);
            var initialState = (DeterminizedState)(dfsa.getInitialState());
            IntSet initialSet = lambdaClosure(new MonoIterator((object)nfsa.getInitialState()));
            initialState.setProvenance(initialSet);
            initialState.setFinalState(containsFinalState(nfsa, initialState.getProvenance()));
            // The initial limits come from nfsa's initial state itself, whereas other states take
            // them from the first counting state in their set.
            initialState.setLimits(nfsa.getInitialState().getMinOccurs(), nfsa.getInitialState().getMaxOccurs());
            unmarkedStates.add(initialState);
            provenances.put(initialState.getProvenance(), initialState);
            while (!unmarkedStates.isEmpty()) {

                // Any unmarked state may be taken next, since each one is processed once and new
                // sets only add unmarked states.
                DeterminizedState q = (DeterminizedState)unmarkedStates.iterator().next();
                unmarkedStates.remove(q);
                var alpha = nfsa.alphabet.iterator();
                while (alpha.hasNext()) {
                    com.weldelia.schema.Term t = (com.weldelia.schema.Term) alpha.next();
                    // A term that leads nowhere from q's provenance adds no edge.
                    Set relevantNonDeterminizedStates = q.reachableStates(t, nfsa);
                    if (!relevantNonDeterminizedStates.isEmpty()) {
                        IntSet set = lambdaClosure(relevantNonDeterminizedStates.iterator());
                        // An equal set found earlier reuses its state, so this loop ends once no
                        // new sets appear.
                        var r = (DeterminizedState)provenances.get(set);
                        if (r == null) {
                            r = new DeterminizedState(dfsa);
                            r.setProvenance(set);
                            r.setFinalState(containsFinalState(nfsa, set));
                            var limits = getOccurrenceLimits(nfsa, set);
                            r.setLimits(limits[0], limits[1]);
                            unmarkedStates.add(r);
                            provenances.put(set, r);
                        }
                        q.addEdge(compiler, t, r);
                    }
                }
            }
            // Provenance sets are only needed while building, so they are cleared from every
            // state.
            for (int i = dfsa.getNumberOfStates() - 1; i >= 0; i += -1)
            {
                ((DeterminizedState)dfsa.getState(i)).setProvenance(null);
            }
            return dfsa;
        }
        
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
        private static void compileCountingTerm(
            Term term, 
            NonDeterminizedState source, 
            int minOccurs, 
            int maxOccurs, 
            UserComplexType subjectType, 
            SchemaCompiler compiler, 
            FiniteStateMachine machine)
        {
            Edge edge;
            int fp;
            Iterator subs;
            ElementDecl e;
            machine.alphabet.add(term);
            edge = new Edge();
            edge.setTerm(term);
            edge.setTargetState(source);
            source.setLimits(minOccurs, maxOccurs);
            if (term is ElementDecl)
            {
                source.addSpecificTransition(edge, compiler);
                fp = ((ElementDecl)term).getFingerprint();
                subs = ((ElementDecl)term).iterateSubstitutionGroup();
                while (subs.hasNext())
                {     
                    e = (ElementDecl)subs.next();              
                    // A member with the term's own fingerprint gets no second edge, but is still
                    // registered with subjectType below like every other member.
                    if ((((ElementDecl)e).getFingerprint() != fp))
                    {
                        machine.alphabet.add(e);
                        edge = new Edge();
                        edge.setTerm((ElementDecl)e);
                        edge.setTargetState(source);
                        source.addSpecificTransition(edge, compiler);
                    }
                    e.registerComplexTypeUsingThisElement(subjectType);
                }
            }
            else
            {
                // Any term that is not an element declaration is added as a wildcard edge.
                source.addWildcardTransition(compiler, edge);
            }
        }
        
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
        private static NonDeterminizedState compileTerm(
            SchemaCompiler compiler, 
            Term term, 
            NonDeterminizedState target, 
            UserComplexType subjectType, 
            FiniteStateMachine machine)
        {
            // Wildcard: a single wildcard edge from a new state to target.
            if (term is Wildcard)
            {
                NonDeterminizedState wildcardState;
                Edge wildcardEdge;
                machine.alphabet.add(term);
                wildcardState = new NonDeterminizedState(machine);
                wildcardEdge = new Edge();
                wildcardEdge.setTerm((Wildcard)term);
                wildcardEdge.setTargetState(target);
                wildcardState.addWildcardTransition(compiler, wildcardEdge);
                return wildcardState;
            }
            else if (term is ElementDecl)
            {
                NonDeterminizedState result;
                Edge elementEdge;
                machine.alphabet.add(term);
                result = new NonDeterminizedState(machine);
                elementEdge = new Edge();
                elementEdge.setTerm((ElementDecl)term);
                elementEdge.setTargetState(target);
                result.addSpecificTransition(elementEdge, compiler);
                var fp = (((ElementDecl)term).getFingerprint());
                var  elementSub = ((ElementDecl)term).iterateSubstitutionGroup();
                while (elementSub.hasNext())
                {
                    ElementDecl e = (ElementDecl)elementSub.next();
                    if ((e.getFingerprint() != fp))
                    {
                        machine.alphabet.add(e);
                        Edge edge = new Edge();
                        edge.setTerm((ElementDecl)e);
                        edge.setTargetState(target);
                        result.addSpecificTransition(edge, compiler);
                    }
                    e.registerComplexTypeUsingThisElement(subjectType);
                }
                return result;
            }
            else if (term is ChoiceModelGroup || term is AllModelGroup)
            {
                NonDeterminizedState choiceState;
                Iterator i;
                choiceState = new NonDeterminizedState(machine);
                
                i = ((ModelGroup)term).iterateParticles();
                
                while (i.hasNext())
                {
                    NonDeterminizedState nextState = 
                        compileParticle(compiler, (Particle)i.next(), target, subjectType, machine);
                    choiceState.addLambdaTransition(nextState);
                }
                return choiceState;
            }
            else if (term is SequenceModelGroup || term is ModelGroupDefinition)
            {
                NonDeterminizedState sourceState = target;
                Iterator i = ((ModelGroup)term).iterateParticles();
                var reversedParticles = new ArrayList(10);
                while (i.hasNext())
                {
                    reversedParticles.add(0, i.next());
                }
                i = reversedParticles.iterator();
                while (i.hasNext())
                {
                    sourceState = compileParticle(compiler, (Particle)i.next(), sourceState, subjectType, machine);
                }
                return sourceState;
            }
            // Any other kind of term cannot be compiled.
            throw new java.lang.IllegalStateException("Unknown type of term " + java.lang.Object.instancehelper_getClass(term));
        }
        
        public virtual void setOpenContentWildcard(Wildcard wildcard, bool interleaved) {
            this.openContentWildcard = wildcard;
            this.openContentInterleaved = interleaved;
        }
        
        /// <summary>
        /// Writes a finiteStateMachine element with the initial state's number, then each state in
        /// ascending number order.
        /// </summary>
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual void serialize(SchemaModelSerializer serializer)
        {
            serializer.startElement("finiteStateMachine");
            serializer.emitAttribute(
                "initialState", initialState.getStateNumber() + "");
            for (int s = 0; s < statesUsed; s++)
            {
                states[s].serialize(serializer);
            }
            serializer.endElement();
        }

    }
}
