using System;
using java.util;
using com.weldelia.config;
using com.weldelia.ee.schema;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.jiter;
using net.sf.saxon.type;
using net.sf.saxon.z;
namespace com.weldelia.ee.schema.fsa
{

	/// <summary>A state in the schema automaton</summary>

	public abstract class AutomatonState : java.lang.Object, State
	{
		public virtual void setMaxTransition(Edge edge)
		{
			maxTransition = edge;
		}

		/// <exception cref="SchemaException"></exception>
		public virtual void addSpecificTransition(Edge edge, SchemaCompiler compiler)
		{
			ElementDecl elemDecl = (ElementDecl)edge.getTerm();
			int fp = elemDecl.getFingerprint();
			Edge existing = getSpecificTransition(fp);
			// A fingerprint already present is an error only if it comes from a different
			// declaration, or from the same declaration through two distinct particles. If either
			// particle is null, no error is raised and the edge is added again.
			if ((existing != null)) {
				if ((existing.getTerm() == elemDecl)) {
					if (((existing.getParticle() != null) && (edge.getParticle() != null) && existing.getParticle() != edge.getParticle())) {
						String msg = "Ambiguous content model: element particle " + Err.wrap(elemDecl.getDisplayName(), Err.ELEMENT) + " appears in more than one place in the content model";
						String p1 = termParticleMessage(elemDecl, existing.getParticle());
						String p2 = termParticleMessage(elemDecl, edge.getParticle());
						// Both particles can give the same text, for example when each is a member
						// of the same substitution group. The detail is left out then, because it
						// would say nothing new.
						if ((!(p1.Equals(p2)))) {
							msg += ", once " + p1 + ", and once " + p2;
						}

						throw new SchemaException(msg);
					}

				} else {
					String msg = "Ambiguous content model, element " + Err.wrap(elemDecl.getDisplayName(), Err.ELEMENT) + " appears more than once";
					throw new SchemaException(msg);
				}
			}

			// A named element that a wildcard also matches is rejected only when the language
			// version is 10. Under other versions both edges are kept, and getTransition tries
			// specific edges before wildcards, so the named element is chosen.
			if ((wildcardEdges != null) && compiler.getLanguageVersion() == 10) {
				String uri = elemDecl.getTargetNamespace();
				foreach (Edge e in wildcardEdges) {
					if ((((Wildcard)e.getTerm()).matches(uri))) {
						String msg = "Ambiguous content model, element " + Err.wrap(elemDecl.getDisplayName(), Err.ELEMENT) + " appears in its own right, " + "and also matches an <xs:any> wildcard";
						throw new SchemaException(msg);
					}

				}
			}

			// The specific transitions change form as they grow: null, then one Edge, then an
			// ArrayList, then an IntHashMap. Every reader must handle all four forms.
			if ((specificTransitions == null)) {
				specificTransitions = edge;
			} else {
				if ((specificTransitions is Edge)) {
					ArrayList list = new ArrayList(4);
					list.add((Edge)specificTransitions);
					list.add(edge);
					specificTransitions = list;
				} else {
					if ((specificTransitions is List)) {
						List list = (List)specificTransitions;
						// The list grows to at most 8 edges. The 9th edge moves all of them into
						// an IntHashMap keyed by fingerprint, so a state with 9 names does 1 hash
						// lookup instead of scanning 9 entries.
						if ((list.size() < 8)) {
							list.add(edge);
						} else {
							IntHashMap map = new IntHashMap(8);
							Iterator i = list.iterator();
							while (i.hasNext()) {
								Object o = i.next();
								Edge e = (Edge)o;
								ElementDecl ed = (ElementDecl)e.getTerm();
								map.put(ed.getFingerprint(), e);
							}

							map.put(fp, edge);
							specificTransitions = map;
						}

					} else {
						((IntHashMap)specificTransitions).put(fp, edge);
					}

				}

			}

		}

		/// <exception cref="SchemaException"></exception>
		public virtual void addWildcardTransition(SchemaCompiler compiler, Edge transition)
		{
			// The first wildcard has nothing to overlap with. The array starts empty and grows by
			// one below.
			if ((wildcardEdges == null)) {
				wildcardEdges = EMPTY_EDGE_ARRAY;
			} else {
				Wildcard wc = (Wildcard)transition.getTerm();
				foreach (Edge e in wildcardEdges) {
					if ((wc.overlaps((Wildcard)e.getTerm()))) {
						String msg = "Ambiguous content model, there are two <xs:any> wildcards that match overlapping sets of namespaces";
						throw new SchemaException(msg);
					}

				}
			}

			Wildcard wcTerm = (Wildcard)transition.getTerm();
			if ((specificTransitions != null && compiler.getLanguageVersion() == 10)) {
				Iterator i = iterateSpecificTransitions();
				while (i.hasNext()) {
					Edge e = (Edge)i.next();
					if ((wcTerm.matches(((ElementDecl)e.getTerm()).getTargetNamespace()))) {
						String msg = "Ambiguous content model, element " + Err.wrap(((ElementDecl)e.getTerm()).getDisplayName(), Err.ELEMENT) + " appears in its own right, " + "and also matches an <xs:any> wildcard";
						throw new SchemaException(msg);
					}

				}
			}

			// A new, longer array replaces the old one on every add. Callers of getWildcardEdges
			// that already hold the old array do not see the new edge.
			wildcardEdges = Arrays.copyOf(wildcardEdges, wildcardEdges.Length + 1);
			wildcardEdges[wildcardEdges.Length - 1] = transition;
		}

		/// <summary>Get the index number of this state (which is unique within a state machine)</summary>
		/// <returns>the state number</returns>
		public virtual int getStateNumber()
		{
			return stateNumber;
		}

		/// <summary>Indicate whether this state is a final state</summary>
		/// <param name="finalState">true if this is a final state</param>
		public virtual void setFinalState(bool finalState)
		{
			this.finalState = finalState;
		}

		public virtual void setLimits(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		public virtual bool requiresCounter()
		{
			// Both min and max start at -1 in the constructor, so a state counts occurrences only
			// after setLimits gives min another value.
			return (min != -1);
		}

		/// <param name="token">the integer fingerprint of the element name</param>
		/// <returns>the edge triggered by this element name, if there is one, otherwise null</returns>
		private Edge getSpecificTransition(int token)
		{
			if ((specificTransitions != null)) {
				if ((specificTransitions is Edge)) {
					if ((((ElementDecl)((Edge)specificTransitions).getTerm()).getFingerprint() == token)) {
						return (Edge)specificTransitions;
					}
				} else {
					if ((specificTransitions is List)) {
						List list = (List)specificTransitions;
						Iterator i = list.iterator();
						while (i.hasNext()) {
							Object o = i.next();
							if ((((ElementDecl)((Edge)o).getTerm()).getFingerprint() == token)) {
								return (Edge)o;
							}

						}

					} else {
						Edge edge = (Edge)((IntHashMap)specificTransitions).get(token);
						if ((edge != null)) {
							return edge;
						}

					}

				}

			}

			return null;
		}

		private String termParticleMessage(ElementDecl element, Particle particle)
		{
			try {
				// Resolving the particle's term can throw MissingComponentException. The message
				// then reports the cause instead of failing the ambiguity report.
				if (((ElementDecl)particle.getTerm()).getFingerprint() == element.getFingerprint()) {
					return "in its own right";
				}

				return "as a member of the substitution group of element " + Err.wrap(((ElementDecl)particle.getTerm()).getDisplayName(), Err.ELEMENT);
			} catch (MissingComponentException err) {
				return "indeterminably (" + err.getMessage() + ")";
			}
		}

		/// <returns>an iterator over all the specific transitions</returns>
		private Iterator iterateSpecificTransitions()
		{
			if ((specificTransitions == null)) {
				List emptyList = Collections.emptyList();
				return emptyList.iterator();
			} else {
				if ((specificTransitions is Edge)) {
					return new MonoIterator((Edge)specificTransitions);
				} else {
					if ((specificTransitions is List)) {
						return ((List)specificTransitions).iterator();
					} else {
						return ((IntHashMap)specificTransitions).valueIterator();
					}

				}

			}

		}

		/// <param name="list">list to be populated with the set of allowable element names for this state</param>
		private void getAllowedElements(List list)
		{
			if ((specificTransitions != null)) {
				Iterator iter = iterateSpecificTransitions();
				while (iter.hasNext()) {
					Edge edge = (Edge)iter.next();
					ElementDecl decl = (ElementDecl)edge.getTerm();
					// Clark names have the form {uri}local, so names from different namespaces
					// stay distinct in the list.
					String name = decl.getComponentName().getClarkName();
					list.add(name);
				}
			}

			if ((wildcardEdges != null)) {
				foreach (Edge anEdge in wildcardEdges) {
					Wildcard wild = (Wildcard)anEdge.getTerm();
					list.add(wild.ToString());
				}
			}

		}

		/// <returns>an iterator over all the outgoing edges</returns>
		public virtual Iterator getEdges()
		{
			if ((specificTransitions == null)) {
				if ((wildcardEdges == null)) {
					List emptyList = Collections.emptyList();
					return emptyList.iterator();
				} else {
					return Arrays.asList(wildcardEdges).iterator();
				}

			}

			if ((wildcardEdges == null)) {
				return iterateSpecificTransitions();
			}

			return new AutomatonState.EdgeIterator(iterateSpecificTransitions(), Arrays.asList(wildcardEdges).iterator());
		}

		/// <param name="s">the state</param>
		private static String finalMarker(AutomatonState s)
		{
			String marker = "";
			if (s.isFinalState()) {
				marker = "(F)";
			} else {
				if (s.isConditionallyFinalState()) {
					marker = "(F?)";
				}

			}

			return marker;
		}

		/// <param name="map">map of states already seen</param>
		public virtual void display(HashMap map)
		{
			// The header prints only on the top-level call, while the map is still empty.
			// Recursive calls always find this state already in the map.
			if (map.isEmpty()) {
				java.lang.System.err.println("====== FINITE STATE MACHINE ======");
			}

			// States are numbered in the order they are first visited. An unseen target gets
			// map.size() as its number, which is the number it takes when its own display call
			// adds it to the map. For example, with 3 states already seen, the target becomes
			// state 3.
			int stateNr = map.size();
			map.put(this, java.lang.Integer.valueOf(stateNr));
			Iterator iterEdges = getEdges();
			while (iterEdges.hasNext()) {
				Edge theEdge = (Edge)iterEdges.next();
				ElementDecl elem;
				String name;
				if ((theEdge.getTerm() is ElementDecl)) {
					elem = (ElementDecl)theEdge.getTerm();
					name = elem.getDisplayName();
				} else {
					Wildcard wild = (Wildcard)theEdge.getTerm();
					name = wild.ToString();
				}

				AutomatonState dest = theEdge.getTargetState();
				java.lang.Integer destNr = (java.lang.Integer)map.get(dest);
				if ((destNr == null)) {
					destNr = java.lang.Integer.valueOf(map.size());
					java.lang.System.err.println(stateNr + " " + name + " -> " + destNr + finalMarker(dest));
					dest.display(map);
				} else {
					java.lang.System.err.println(stateNr + " " + name + " -> " + destNr + finalMarker(dest));
				}

			}

		}

		/// <summary>Indicate whether this is a final state</summary>
		/// <returns>true if this is a final state (including cases where it acts as a final state based on its min and max counters)</returns>
		public virtual bool isFinalState()
		{
			// A counting state with min of 2 or more is never fully final here, even if finalState
			// is set. It then shows as conditionally final, "(F?)", because
			// isConditionallyFinalState ignores min.
			return finalState && min < 2;
		}

		/// <summary>Indicate whether this is a "conditional final state", that is, a state that is
		/// made into a final state by virtue of its occurrence count</summary>
		/// <returns>true if this is a "conditional final state"</returns>
		public virtual bool isConditionallyFinalState()
		{
			return finalState;
		}

		/// <summary>For debugging: show the lambda transitions (if any) leaving this state</summary>
		public virtual void displayLambdaTransitions()
		{
		}

		internal virtual int getMinOccurs()
		{
			return min;
		}

		internal virtual int getMaxOccurs()
		{
			return max;
		}

		/// <param name="machine">the finite state machine to which this state belongs</param>
		public AutomatonState(FiniteStateMachine machine)
		{
			specificTransitions = null;
			finalState = false;
			min = -1;
			max = -1;
			// The machine gives this state its number, which is unique within that machine.
			machine.allocateStateNumber(this);
		}

		/// <param name="token">the integer fingerprint of an element name</param>
		/// <param name="type">the type</param>
		/// <returns>the edge leaving this state that is triggered by that name, or null if there is no such state</returns>
		public virtual Edge getTransition(int token, UserComplexType type)
		{
			Edge edge1 = getSpecificTransition(token);
			if ((edge1 != null)) {
				return edge1;
			}

			EnterpriseConfiguration config = type.getConfiguration();
			if ((wildcardEdges != null) && wildcardEdges.Length > 0) {
				CodedName name = new CodedName(token, "", config.getNamePool());
				foreach (Edge anEdge in wildcardEdges) {
					if ((((Wildcard)anEdge.getTerm()).matches(name, true, config, type))) {
						return anEdge;
					}

				}
			}

			return null;
		}

		/// <param name="term">the term labelling the edge (an ElementDecl or a Wildcard)</param>
		/// <returns>the edge labelled with this term</returns>
		internal virtual Edge getEdge(Term term)
		{
			if (term is ElementDecl && specificTransitions != null) {
				Edge edge = getSpecificTransition(((ElementDecl)term).getFingerprint());
				// Two different declarations can share a fingerprint. The declaration is compared
				// by identity, so a name match from another declaration returns null.
				if ((edge != null) && edge.getTerm() == term) {
					return edge;
				} else {
					return null;
				}

			} else {
				if (term is Wildcard && wildcardEdges != null) {
					foreach (Edge edge in wildcardEdges) {
						if ((edge.getTerm() == term)) {
							return edge;
						}

					}

				}

			}

			return null;
		}

		/// <summary>Add an edge leaving this state</summary>
		/// <param name="compiler">for diagnostics</param>
		/// <param name="term">an XSElementDeclaration or a Wildcard</param>
		/// <param name="particle">the particle within the content model associated with the transition</param>
		/// <param name="dest">the destination state</param>
		/// <exception cref="SchemaException"></exception>
		internal virtual void addEdge(SchemaCompiler compiler, Term term, Particle particle, AutomatonState dest)
		{
			Edge edge = new Edge();
			edge.setTerm(term);
			edge.setParticle(particle);
			edge.setTargetState(dest);
			if ((term is ElementDecl)) {
				addSpecificTransition(edge, compiler);
			} else {
				if ((term is Wildcard)) {
					addWildcardTransition(compiler, edge);
				} else {
					if ((term is Edge.MaxOccursTerm)) {
						// Only one max transition is kept, so a second MaxOccursTerm edge replaces
						// the first.
						setMaxTransition(edge);
					} else {
						throw new java.lang.IllegalArgumentException("Term must be an ElementDecl or Wildcard");
					}

				}

			}

		}

		/// <returns>list of permitted element names, or the message "No further elements are allowed at this position"</returns>
		public virtual java.lang.CharSequence listAllowedElements()
		{
			ArrayList list = new ArrayList(10);
			getAllowedElements(list);
			if (list.isEmpty()) {
				return "No further elements are allowed at this position";
			}

			// This sizes the buffer at about 30 characters per name. For example, 3 names reserve
			// 90.
			java.lang.StringBuffer message = new java.lang.StringBuffer(list.size() * 30);
			message.append("Expected");
			if (list.size() > 1) {
				message.append(" one of");
			}

			message.append(": ");
			Iterator names = list.iterator();
			while (names.hasNext()) {
				String name = (String)names.next();
				message.append(name);
				if (names.hasNext()) {
					message.append(", ");
				}

			}

			return java.lang.CharSequence.Cast(message);
		}

		public virtual Edge[] getWildcardEdges()
		{
			return wildcardEdges != null ? wildcardEdges : EMPTY_EDGE_ARRAY;
		}

		/// <param name="err">the diagnostic logger</param>
		public virtual void displayState(Logger err)
		{
			err.info("State " + stateNumber + finalMarker(this));
			displayLambdaTransitions();
			Iterator edgeIter = getEdges();
			while (edgeIter.hasNext()) {
				Edge theEdge = (Edge)edgeIter.next();
				ElementDecl elem;
				String name;
				if ((theEdge.getTerm() is ElementDecl)) {
					elem = (ElementDecl)theEdge.getTerm();
					name = elem.getDisplayName();
				} else {
					Wildcard wild = (Wildcard)theEdge.getTerm();
					name = wild.ToString();
				}

				AutomatonState dest = theEdge.getTargetState();
				// Counts are shown only on the self-loop of a counting state, which is the edge
				// the counter applies to.
				String show = (requiresCounter() && dest == this ? " (min=" + getMinOccurs() + ", max=" + getMaxOccurs() + ")" : "");
				err.info("    " + name + show + " -> " + dest.stateNumber + finalMarker(dest));
			}

			if ((maxTransition != null)) {
				AutomatonState dest = maxTransition.getTargetState();
				err.info("    onMax -> " + dest.getStateNumber() + finalMarker(dest));
			}

		}

		public virtual Edge getMaxTransition()
		{
			return maxTransition;
		}

		/// <summary>Serialize this state</summary>
		/// <param name="serializer">the serializer</param>
		/// <exception cref="XPathException">if serialization fails</exception>
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("state");
			serializer.emitAttribute("nr", stateNumber + "");
			// This writes the raw flag, not isFinalState(). The min and max emitted below let a
			// reader work out whether the state is really final.
			if (finalState) {
				serializer.emitAttribute("final", "true");
			}

			if (requiresCounter()) {
				serializer.emitAttribute("minOccurs", "" + getMinOccurs());
				// A max of -1 means no upper limit and is written as "unbounded".
				serializer.emitAttribute("maxOccurs", (getMaxOccurs() != -1 ? ("" + getMaxOccurs()) : "unbounded"));
				if ((maxTransition != null)) {
					serializer.emitAttribute("afterMax", "" + maxTransition.getTargetState().getStateNumber());
				}

			}

			Iterator iter = iterateSpecificTransitions();
			while (iter.hasNext()) {
				Edge edge = (Edge)iter.next();
				edge.serialize(serializer);
			}

			if ((wildcardEdges != null)) {
				foreach (Edge edge in wildcardEdges) {
					edge.serialize(serializer);
				}
			}

			serializer.endElement();
		}

		internal class EdgeIterator : java.lang.Object, Iterator
		{
			internal Iterator[] iter;

			internal int which;

			public EdgeIterator(Iterator enumerator, Iterator enumerator1)
			{
				iter = new Iterator[] {enumerator, enumerator1};
				which = 0;
			}

			/// <summary>
			/// This does not move on to the second iterator. Call hasNext before each next, because
			/// hasNext is what advances past an exhausted iterator.
			/// </summary>
			public virtual Edge next()
			{
				return (Edge)iter[which].next();
			}

			object Iterator.next()
			{
				return next();
			}

			public virtual bool hasNext()
			{
				// The loop skips an empty first iterator, so an empty specific list followed by
				// wildcards still yields the wildcards.
				while (true) {
					if (iter[which].hasNext()) {
						return true;
					}

					which++;
					if ((which >= iter.Length)) {
						return false;
					}

				}

			}

			public virtual void remove()
			{
				throw new java.lang.UnsupportedOperationException("remove() not supported on EdgeIterator");
			}

			public virtual void forEachRemaining(java.util.function.Consumer action)
			{
				Iterator.__DefaultMethods.forEachRemaining(this, action);
			}
		}

		internal int stateNumber;

		/// <summary>In cut-down compiled form of the automaton, many states don't need a map entry</summary>
		private Object specificTransitions;

		/// <summary>List of possible wildcard transitions, as an array</summary>
		protected internal Edge[] wildcardEdges;

		/// <summary>The edge to follow on maxOccurs exceeded</summary>
		private Edge maxTransition;

		private bool finalState;

		private int min;

		private int max;

		/// <summary>
		/// The array has length 0, so it can be shared by every state. Adding a wildcard always
		/// copies it into a new array and never writes into it.
		/// </summary>
		public static readonly Edge[] EMPTY_EDGE_ARRAY = new Edge[0];
	}
}
