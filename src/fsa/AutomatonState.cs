/*
 * Represents one state of a finite-state automaton that checks element content. Each state holds
 * outgoing edges keyed by element fingerprint, wildcard edges, an optional edge for when a count
 * reaches its maximum, a final flag and occurrence limits. While a schema is compiled, addEdge
 * routes each new edge to addSpecificTransition, addWildcardTransition or setMaxTransition; the
 * first two throw SchemaException when the content model would become ambiguous. During validation
 * getTransition tries the element edges first and then the wildcards in the order they were added.
 * The remaining methods render the state for diagnostics, error messages or a serialized schema
 * model.
 */
using System;
using com.weldelia.schema;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.sort;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using IKVM.Attributes;
using ikvm.@internal;
namespace com.weldelia.fsa
{
	/// <summary>
	/// displayState calls the overridable displayLambdaTransitions before listing the edges; in
	/// this class it does nothing.
	/// </summary>
	[Implements(new System.String[] { "com.weldelia.fsa.State" })]
	[Serializable]
	
	public abstract class AutomatonState : java.lang.Object, java.io.Serializable.__Interface, System.Runtime.Serialization.ISerializable, State
	{
		// Changes shape as edges are added: null with no element edges, a single Edge for one, an
		// ArrayList for two to eight, and an IntHashMap keyed by fingerprint from the ninth edge
		// on. Every reader must handle all four shapes.
		private System.Object specificTransitions;
		
		// Combined with min in isFinalState, so a set flag alone does not make a counted state
		// unconditionally final.
		private bool isFinal;
		
		// A value of -1 means no occurrence counter applies; requiresCounter tests only this
		// field.
		private int min;
		
		// A value of -1 is written out as "unbounded" by serialize.
		private int max;
		
		// Not assigned in this class; the constructor hands the new instance to the machine's
		// allocateStateNumber.
		internal int stateNumber;
		
		// Null until the first wildcard edge arrives. Each later addition replaces it with a copy
		// one element longer, and getTransition matches against it in that order.
		protected internal Edge[] wildcardEdges;
		
		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static Edge[] EMPTY_EDGE_ARRAY;
		
		private Edge maxTransition;
		
		// Finds the edge whose ElementDecl fingerprint equals token, or returns null. A single
		// edge is compared directly, a list is scanned linearly, and a map is looked up by key.
		private Edge getSpecificTransition(int token)
		{
			if (this.specificTransitions != null)
			{
				if (this.specificTransitions is Edge)
				{
					if (((ElementDecl) ((Edge) this.specificTransitions).getTerm()).getFingerprint() == token)
					{
						return (Edge) this.specificTransitions;
					}
				}
				else if (this.specificTransitions is java.util.List)
				{
					java.util.List ts = (java.util.List) this.specificTransitions;
					for (int i = 0; i < ts.size(); i++)
					{
						if (((ElementDecl) ((Edge) ts.get(i)).getTerm()).getFingerprint() == token)
						{
							return (Edge) ts.get(i);
						}
					}
				}
				else
				{
					// Any shape that is neither an Edge nor a List is taken to be the IntHashMap
					// built by addSpecificTransition.
					Edge t = (Edge) ((IntHashMap) this.specificTransitions).get(token);
					if (t != null)
					{
						return t;
					}
				}
			}
			return null;
		}
		
		// Lists and single edges are yielded in insertion order; for a map, the order is whatever
		// its valueIterator produces.
		private java.util.Iterator iterateSpecificTransitions()
		{
			if (this.specificTransitions == null)
			{
				return Collections.EMPTY_LIST.iterator();
			}
			if (this.specificTransitions is Edge)
			{
				return new net.sf.saxon.expr.MonoIterator(this.specificTransitions);
			}
			if (this.specificTransitions is java.util.List)
			{
				return ((java.util.List) this.specificTransitions).iterator();
			}
			return ((IntHashMap) this.specificTransitions).valueIterator();
		}
		
		[Throws(new System.String[] { "net.sf.saxon.type.SchemaException" })]
		
		public virtual void addSpecificTransition(Edge edge, SchemaCompiler compiler)
		{
			ElementDecl decl = (ElementDecl) edge.getTerm();
			int nameCode = decl.getFingerprint();
			// If an edge with the same fingerprint already exists, adding the same declaration
			// again is a no-op. A different declaration with that name is rejected as ambiguous.
			Edge existingEdge = this.getSpecificTransition(nameCode);
			if (existingEdge != null)
			{
				if (existingEdge.getTerm() == decl)
				{
					return ;
				}
				throw new SchemaException("Ambiguous content model, element " + net.sf.saxon.trans.Err.wrap(decl.getDisplayName(), 1) + " appears more than once"
					);
			}
			// Under XSD 1.0 an element edge may not coexist with a wildcard that matches its
			// namespace. Under other language versions both are kept, and getTransition prefers
			// the element edge.
			if (this.wildcardEdges != null && compiler.getLanguageVersion() == Configuration.XSD10)
			{
				System.String ns = decl.getTargetNamespace();
				for (int i = 0; i < this.wildcardEdges.Length; i++)
				{
					Edge edge2 = this.wildcardEdges[i];
					if (((Wildcard) edge2.getTerm()).matches(ns))
					{
						throw new SchemaException("Ambiguous content model, element " + net.sf.saxon.trans.Err.wrap(decl.getDisplayName(), 1) + " appears in its own right, and also matches an <xs:any> wildcard"
							);
					}
				}
			}
			
			if (this.specificTransitions == null)
			{
				this.specificTransitions = edge;
			}
			else if (this.specificTransitions is Edge)
			{
				java.util.ArrayList edges = new java.util.ArrayList(4);
				edges.add(this.specificTransitions);
				edges.add(edge);
				this.specificTransitions = edges;
			}
			else if (this.specificTransitions is java.util.List)
			{
				java.util.List edges = (java.util.List) this.specificTransitions;
				// Example: the list holds eight edges, so a ninth is added by copying all eight
				// into a new map with capacity 8 and then putting the new one.
				if (edges.size() < 8)
				{
					edges.add(edge);
				}
				else
				{
					IntHashMap hash = new IntHashMap(8);
					for (int i = 0; i < edges.size(); i++)
					{
						Edge pair = (Edge) edges.get(i);
						ElementDecl eDecl = (ElementDecl) pair.getTerm();
						hash.put(eDecl.getFingerprint(), pair);
					}
					
					hash.put(nameCode, edge);
					this.specificTransitions = hash;
				}
			}
			else
			{
				((IntHashMap) this.specificTransitions).put(nameCode, edge);
			}
		}
		
		[Throws(new System.String[] { "net.sf.saxon.type.SchemaException" })]
		
		public virtual void addWildcardTransition(SchemaCompiler compiler, Edge transition)
		{
			// For the first wildcard, the array is only initialised to empty, so the overlap check
			// below runs only when a wildcard is already present.
			if (this.wildcardEdges == null)
			{
				this.wildcardEdges = EMPTY_EDGE_ARRAY;
			}
			else
			{
				Wildcard wc = (Wildcard) transition.getTerm();
				for (int i = 0; i < this.wildcardEdges.Length; i++)
				{
					Edge edge = this.wildcardEdges[i];
					// Overlapping wildcards are rejected whatever the language version, unlike the
					// element-versus-wildcard check that follows.
					if (wc.overlaps((Wildcard) edge.getTerm()))
					{
						throw new SchemaException("Ambiguous content model, there are two <xs:any> wildcards that match overlapping sets of namespaces"
							);
					}
				}
			}
			Wildcard wc2 = (Wildcard) transition.getTerm();
			if (this.specificTransitions != null && compiler.getLanguageVersion() == Configuration.XSD10)
			{
				for (java.util.Iterator i = this.iterateSpecificTransitions(); i.hasNext(); )
				{
					Edge edge = (Edge) i.next();
					if (wc2.matches(((ElementDecl) edge.getTerm()).getTargetNamespace()))
					{
						throw new SchemaException("Ambiguous content model, element " + net.sf.saxon.trans.Err.wrap(((ElementDecl) edge.getTerm()).getDisplayName(), 1) + " appears in its own right, and also matches an <xs:any> wildcard"
							);
					}
				}
			}
			// Grows the array by copying, so adding n wildcards costs O(n²). Edges already shared
			// through getWildcardEdges keep the old array.
			Edge[] newtrans = new Edge[this.wildcardEdges.Length + 1];
			java.lang.System.arraycopy(this.wildcardEdges, 0, newtrans, 0, this.wildcardEdges.Length);
			newtrans[newtrans.Length - 1] = transition;
			this.wildcardEdges = newtrans;
		}
		
		public virtual void setMaxTransition(Edge edge)
		{
			this.maxTransition = edge;
		}
		
		// Appends each element edge as a Clark name built from the name pool, then each wildcard's
		// string form. The order matches getEdges.
		private void  getAllowedElements(java.util.List v)
		{
			if (this.specificTransitions != null)
			{
				for (java.util.Iterator i = this.iterateSpecificTransitions(); i.hasNext(); )
				{
					Edge edge = (Edge) i.next();
					ElementDecl decl = (ElementDecl) edge.getTerm();
					System.String clarkName = decl.getConfiguration().getNamePool().getClarkName(decl.getFingerprint());
					v.add(clarkName);
				}
			}
			if (this.wildcardEdges != null)
			{
				for (int i = 0; i < this.wildcardEdges.Length; i++)
				{
					Wildcard wc = (Wildcard) this.wildcardEdges[i].getTerm();
					v.add(wc.toString());
				}
			}
		}
		
		[Signature("()Ljava/util/Iterator<Lcom/weldelia/fsa/Edge;>;")]
		
		public virtual java.util.Iterator getEdges()
		{
			if (this.specificTransitions == null)
			{
				if (this.wildcardEdges == null)
				{
					return Collections.EMPTY_LIST.iterator();
				}
				return Arrays.asList((System.Object[]) this.wildcardEdges).iterator();
			}
			if (this.wildcardEdges == null)
			{
				return this.iterateSpecificTransitions();
			}
			return new AutomatonState.EdgeIterator(this.iterateSpecificTransitions(), Arrays.asList((System.Object[]) this.wildcardEdges).iterator());
		}
		
		// Returns "(F)" for an unconditionally final state, "(F?)" for one that is final only once
		// its counter is satisfied, and an empty string otherwise.
		private static System.String finalMarker(AutomatonState state)
		{
			System.String marker = "";
			if (state.isFinalState())
			{
				marker = "(F)";
			}
			else if (state.isConditionallyFinalState())
			{
				marker = "(F?)";
			}
			return marker;
		}
		
		// Walks the automaton depth-first and prints each edge to standard error. The map numbers
		// states in the order they are first visited, which also stops cycles from recursing
		// forever.
		public virtual void  display(HashMap map)
		{
			if (map.isEmpty())
			{
				// An empty map means this is the top-level call, so the header is printed once.
				java.lang.System.err.println("====== FINITE STATE MACHINE ======");
			}
			// The number is the map size before insertion: the first state gets 0, the next new
			// state 1, and so on.
			int thisState = map.size();
			map.put(this, new java.lang.Integer(thisState));
			for (java.util.Iterator e = this.getEdges(); e.hasNext(); )
			{
				Edge edge = (Edge) e.next();
				System.String edgename;
				if (edge.getTerm() is ElementDecl)
				{
					ElementDecl decl = (ElementDecl) edge.getTerm();
					edgename = decl.getConfiguration().getNamePool().getDisplayName(decl.getFingerprint());
				}
				else
				{
					Wildcard wc = (Wildcard) edge.getTerm();
					edgename = wc.toString();
				}
				AutomatonState dest = (AutomatonState) edge.getTargetState();
				java.lang.Integer destnum = (java.lang.Integer) map.get(dest);
				if (destnum == null)
				{
					// The predicted number equals the map size that the recursive call will use
					// when it registers dest, so the printed number and the stored one agree.
					destnum = new java.lang.Integer(map.size());
					java.lang.System.err.println(thisState + " " + edgename + " -> " + destnum + finalMarker(dest));
					dest.display(map);
				}
				else
				{
					java.lang.System.err.println(thisState + " " + edgename + " -> " + destnum + finalMarker(dest));
				}
			}
		}
		
		// A counted state is only unconditionally final when its minimum is at most 1 (entering it
		// counts one occurrence) or no count applies; a minimum of 2 or more makes it final only
		// once the count is reached.
		public virtual bool isFinalState()
		{
			return this.isFinal && this.min < 2;
		}
		
		// True whenever the flag is set, regardless of min; isFinalState adds the count condition.
		public virtual bool isConditionallyFinalState()
		{
			return this.isFinal;
		}
		
		public virtual void  displayLambdaTransitions()
		{
		}
		
		public virtual bool requiresCounter()
		{
			return this.min != - 1;
		}
		
		internal virtual int getMinOccurs()
		{
			return this.min;
		}
		
		internal virtual int getMaxOccurs()
		{
			return this.max;
		}
		
		public virtual int getStateNumber()
		{
			return this.stateNumber;
		}
		
		// Both limits start at -1, so a new state needs no counter until setLimits is called.
		public AutomatonState(FiniteStateMachine machine)
		{
			this.specificTransitions = null;
			this.isFinal = false;
			this.min = - 1;
			this.max = - 1;
			machine.allocateStateNumber(this);
		}
		
		public virtual void  setFinalState(bool finalState)
		{
			this.isFinal = finalState;
		}
		
		// Passing min = -1 turns counting off again, because requiresCounter checks only min.
		public virtual void  setLimits(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
		
		// Returns null when neither an element edge nor any wildcard accepts token, meaning the
		// element is not allowed here. The first matching wildcard wins.
		public virtual Edge getTransition(int token, Configuration config)
		{
			Edge se = this.getSpecificTransition(token);
			if (se != null)
			{
				return se;
			}
			if (this.wildcardEdges != null)
			{
				for (int i = 0; i < this.wildcardEdges.Length; i++)
				{
					Edge edge = this.wildcardEdges[i];
					if (((Wildcard) edge.getTerm()).matches(token, true, config))
					{
						return edge;
					}
				}
			}
			return null;
		}
		
		internal virtual Edge getEdge(Term term)
		{
			// Matches on the identical declaration object, not just the fingerprint. A different
			// declaration with the same name gives null.
			if (term is ElementDecl && this.specificTransitions != null)
			{
				Edge se = this.getSpecificTransition(((ElementDecl) term).getFingerprint());
				if (se != null && se.getTerm() == term)
				{
					return se;
				}
				return null;
			}
			else if (term is Wildcard && this.wildcardEdges != null)
			{
				// Wildcards are also compared by identity. Any other term kind, including a
				// max-occurs term, falls through to null.
				for (int i = 0; i < this.wildcardEdges.Length; i++)
				{
					if (this.wildcardEdges[i].getTerm() == term)
					{
						return this.wildcardEdges[i];
					}
				}
			}
			return null;
		}
		
		[Throws(new System.String[] { "net.sf.saxon.type.SchemaException" })]
		
		internal virtual void  addEdge(SchemaCompiler compiler, Term term, AutomatonState state)
		{
			// Builds the edge before dispatching on the term kind. A SchemaException from the add
			// methods leaves this state unchanged, because the checks run before any store.
			Edge edge = new Edge();
			edge.setTerm(term);
			edge.setTargetState(state);
			if (term is ElementDecl)
			{
				this.addSpecificTransition(edge, compiler);
			}
			else if (term is Wildcard)
			{
				this.addWildcardTransition(compiler, edge);
			}
			else if (term is Edge.MaxOccursTerm)
			{
				this.setMaxTransition(edge);
			}
			else
			{
				// Reached only for terms that are none of the three accepted kinds.
				throw new java.lang.IllegalArgumentException("Term must be an ElementDecl or Wildcard");
			}
		}
		
		// Formats the allowed names for an error message. Example: one entry gives "Expected: a";
		// two give "Expected one of: a, b".
		public virtual java.lang.CharSequence listAllowedElements()
		{
			java.util.ArrayList v = new java.util.ArrayList(10);
			this.getAllowedElements(v);
			if (v.isEmpty())
			{
				return "No further elements are allowed at this position";
			}
			else
			{
				// The initial capacity is a guess of 30 characters per name. The buffer itself is
				// returned as the CharSequence.
				StringBuffer sb = new StringBuffer(v.size() * 30);
				sb.append("Expected");
				if (v.size() > 1)
				{
					sb.append(" one of");
				}
				sb.append(": ");
				for (java.util.Iterator i = v.iterator(); i.hasNext(); )
				{
					System.String s = (System.String) i.next();
					sb.append(s);
					if (i.hasNext())
					{
						sb.append(", ");
					}
				}
				return sb;
			}
		}
		
		public virtual Edge[] getWildcardEdges()
		{
			// Returns the live field rather than a copy, so changes by the caller alter this
			// state.
			return this.wildcardEdges != null?this.wildcardEdges:EMPTY_EDGE_ARRAY;
		}
		
		public virtual void  displayState()
		{
			java.lang.System.err.println("State " + this.stateNumber + finalMarker(this));
			this.displayLambdaTransitions();
			for (java.util.Iterator i = this.getEdges(); i.hasNext(); )
			{
				Edge edge = (Edge) i.next();
				System.String termS;
				if (edge.getTerm() is ElementDecl)
				{
					ElementDecl decl = (ElementDecl) edge.getTerm();
					termS = decl.getConfiguration().getNamePool().getDisplayName(decl.getFingerprint());
				}
				else
				{
					Wildcard wc = (Wildcard) edge.getTerm();
					termS = wc.toString();
				}
				AutomatonState dest = (AutomatonState) edge.getTargetState();
				// Limits are shown only on self-loop edges of a counted state, since those edges
				// carry the repetition being counted.
				System.String sc = (this.requiresCounter() && dest == this ? " (min=" + this.getMinOccurs() + ", max=" + this.getMaxOccurs() + ")": "");
				java.lang.System.err.println("    " + termS + sc + " -> " + dest.stateNumber + finalMarker(dest));
			}
			
			if (this.maxTransition != null)
			{
				AutomatonState state = (AutomatonState) this.maxTransition.getTargetState();
				java.lang.System.err.println("    onMax -> " + state.getStateNumber() + finalMarker(state));
			}
		}
		
		public virtual Edge getMaxTransition()
		{
			return this.maxTransition;
		}
		
		// Writes a "state" element: the final attribute uses the raw flag, count attributes and
		// afterMax appear only when a counter is required, and element edges come before wildcard
		// edges.
		[Throws(new System.String[] { "net.sf.saxon.trans.XPathException" })]
		
		public virtual void  serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("state");
			serializer.emitAttribute("nr", this.stateNumber + "");
			if (this.isFinal)
			{
				serializer.emitAttribute("final", "true");
			}
			if (this.requiresCounter())
			{
				serializer.emitAttribute("minOccurs", "" + this.getMinOccurs());
				serializer.emitAttribute("maxOccurs", this.getMaxOccurs() != - 1?"" + this.getMaxOccurs():"unbounded");
				if (this.maxTransition != null)
				{
					serializer.emitAttribute("afterMax", this.maxTransition.getTargetState().getStateNumber() + "");
				}
			}
			for (java.util.Iterator i = this.iterateSpecificTransitions(); i.hasNext(); )
			{
				Edge edge = (Edge) i.next();
				edge.serialize(serializer);
			}
			if (this.wildcardEdges != null)
			{
				for (int i = 0; i < this.wildcardEdges.Length; i++)
				{
					Edge edge = this.wildcardEdges[i];
					edge.serialize(serializer);
				}
			}
			serializer.endElement();
		}
		
		static AutomatonState()
		{
			// Shared zero-length array used as the initial wildcard array and as the empty result
			// of getWildcardEdges.
			EMPTY_EDGE_ARRAY = new Edge[0];
		}
		
		[HideFromJava]
		protected virtual void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			Serialization.writeObject(this, info);
		}
		
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			this.GetObjectData(info, context);
		}
		
		[HideFromJava]
		protected AutomatonState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			Serialization.readObject(this, info);
		}
		
		// Joins the element-edge iterator and the wildcard iterator into one sequence for
		// getEdges.
		[SourceFile("AutomatonState.java")]
		[Implements(new System.String[] { "java.util.Iterator" })]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		sealed internal class EdgeIterator : java.lang.Object, java.util.Iterator
		{
			internal java.util.Iterator[] iter;
			// Index of the iterator currently being read. hasNext moves it past exhausted
			// iterators, so next must follow a hasNext call, as every loop here does.
			internal int which;
			
			public EdgeIterator(java.util.Iterator iter1, java.util.Iterator iter2)
			{
				this.iter = new java.util.Iterator[]{iter1, iter2};
				this.which = 0;
			}
			
			public bool hasNext()
			{
				while (this.which < this.iter.Length)
				{
					if (this.iter[this.which].hasNext())
						return true;
					this.which++;
				}
				return false;
			}
			
			public System.Object next()
			{
				return this.iter[this.which].next();
			}
			
			// Removal is refused because the underlying collections belong to the state.
			public void  remove()
			{
				throw new java.lang.UnsupportedOperationException("remove() not supported on EdgeIterator");
			}
		}
	}
}
