/*
 * Models one state of a finite-state automaton that checks element content against a schema
 * content model. The automaton is built by calling addEdge, which routes each edge to a transition
 * table for element declarations, a wildcard array or a single max-occurs edge. While transitions
 * are added, the state rejects ambiguous content models by throwing SchemaException. At validation
 * time, getTransition resolves an element fingerprint to an edge. The display, displayState,
 * listAllowedElements and serialize methods all walk the same tables in the same order: element
 * transitions first, then wildcards.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.z;
using ikvm.@internal;
using ikvm.runtime;
using java.io;
using java.lang;
using java.util;

namespace com.weldelia.schema.fsa
{
	/// <summary>
	/// Abstract base for automaton states; each state owns its outgoing edges, an optional
	/// occurrence counter (min/max) and a final flag.
	/// </summary>
	[Implements(new string[] { "com.weldelia.schema.fsa.State" })]
	[Serializable]
	public abstract class AutomatonState : java.lang.Object, ISerializable, java.io.Serializable.__Interface, State
	{
		internal int stateNumber;

		// Holds element transitions in one of four shapes as the count grows: null, a single Edge,
		// a List of up to 8 edges, or an IntHashMap keyed by fingerprint. Every reader must handle
		// all four shapes.
		private object specificTransitions;

		// Stays null until the first wildcard edge is added. After that it is never null, and each
		// added edge replaces it with a copy that is one element longer.
		protected internal Edge[] wildcardEdges;

		// Edge taken once the counter reaches its maximum. It is set through addEdge with a
		// MaxOccursTerm and is reported only when requiresCounter is true.
		private Edge maxTransition;

		private bool finalState;

		// A value of -1 in min means this state has no counter; requiresCounter and serialize test
		// this. For max, -1 is written out as "unbounded".
		private int min;

		private int max;

		// Shared zero-length array that is returned in place of a null wildcardEdges and used as
		// the seed when the first wildcard is added.
		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static Edge[] EMPTY_EDGE_ARRAY;

		static AutomatonState()
		{
			AutomatonState.EMPTY_EDGE_ARRAY = new Edge[0];
		}

		// Starts with no transitions, no counter and not final, then passes itself to the
		// machine's allocateStateNumber. The stateNumber field is not assigned in this class.
		public AutomatonState(FiniteStateMachine machine)
		{
			this.specificTransitions = null;
			this.finalState = false;
			this.min = -1;
			this.max = -1;
			machine.allocateStateNumber(this);
		}

		// Rebuilds the fields from serialized data through the runtime helper, so no machine is
		// involved and no state number is allocated.
		[HideFromJava]
		protected AutomatonState(SerializationInfo info, StreamingContext context)
		{
			ikvm.@internal.Serialization.readObject(this, info);
		}

		public virtual void setMaxTransition(Edge edge)
		{
			this.maxTransition = edge;
		}

		// Adds an element edge after checking for ambiguity. An existing edge with the same
		// fingerprint is an error, unless it has the same declaration and the same particle, or
		// either particle is null. Then the representation in specificTransitions is grown as
		// needed.
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void addSpecificTransition(Edge edge, SchemaCompiler compiler)
		{
			ElementDecl elementDecl = (ElementDecl)edge.getTerm();
			int fingerprint = elementDecl.getFingerprint();
			Edge specificTransition = this.getSpecificTransition(fingerprint);
			if (specificTransition != null)
			{
				// A matching fingerprint with the identical declaration is only rejected when both
				// edges come from different particles, for example the same element reached
				// through two substitution groups.
				if (specificTransition.getTerm() == elementDecl)
				{
					if (specificTransition.getParticle() != null && edge.getParticle() != null && specificTransition.getParticle() != edge.getParticle())
					{
						StringBuilder stringBuilder = new StringBuilder().append("Ambiguous content model: element particle ");
						string displayName = elementDecl.getDisplayName();
						int num = 1;
						object obj = displayName;
						CharSequence charSequence = CharSequence.Cast(obj);
						string text = stringBuilder.append(Err.wrap(charSequence, num)).append(" appears in more than one place in the content model").toString();
						// Explains each particle's role, such as "in its own right". The clause is
						// added only when the two explanations differ, so the message doesn't
						// repeat itself.
						string text2 = this.termParticleMessage(elementDecl, specificTransition.getParticle());
						string text3 = this.termParticleMessage(elementDecl, edge.getParticle());
						if (!java.lang.String.instancehelper_equals(text2, text3))
						{
							text = new StringBuilder().append(text).append(", once ").append(text2).append(", and once ").append(text3).toString();
						}
						string text4 = text;
						throw new SchemaException(text4);
					}
				}
				else
				{
					// Here two different declarations share one fingerprint, so the element name
					// alone can't pick an edge.
					StringBuilder stringBuilder2 = new StringBuilder().append("Ambiguous content model, element ");
					string displayName2 = elementDecl.getDisplayName();
					int num = 1;
					object obj = displayName2;
					CharSequence charSequence = CharSequence.Cast(obj);
					string text5 = stringBuilder2.append(Err.wrap(charSequence, num)).append(" appears more than once").toString();
					throw new SchemaException(text5);
				}
			}
			// Only when the compiler's language version is 10, an element whose target namespace
			// is matched by any existing wildcard counts as ambiguous.
			if (this.wildcardEdges != null && compiler.getLanguageVersion() == 10)
			{
				string targetNamespace = elementDecl.getTargetNamespace();
				Edge[] array = this.wildcardEdges;
				int num2 = array.Length;
				int num3 = 0;
				while (true)
				{
					if (num3 >= num2)
					{
						break;
					}
					Edge edge2 = array[num3];
					if (((Wildcard)edge2.getTerm()).matches(targetNamespace))
					{
						StringBuilder stringBuilder3 = new StringBuilder().append("Ambiguous content model, element ");
						string displayName3 = elementDecl.getDisplayName();
						int num = 1;
						object obj = displayName3;
						CharSequence charSequence = CharSequence.Cast(obj);
						string text6 = stringBuilder3.append(Err.wrap(charSequence, num)).append(" appears in its own right, and also matches an <xs:any> wildcard").toString();
						throw new SchemaException(text6);
					}
					num3++;
				}
			}
			if (this.specificTransitions == null)
			{
				this.specificTransitions = edge;
				return;
			}
			// Second edge: the single Edge is promoted to a list holding both edges.
			if (this.specificTransitions is Edge)
			{
				ArrayList arrayList = new ArrayList(4);
				((List)arrayList).add((Edge)this.specificTransitions);
				((List)arrayList).add(edge);
				this.specificTransitions = arrayList;
				return;
			}
			if (this.specificTransitions is List)
			{
				List list = (List)this.specificTransitions;
				// The list grows to at most 8 edges. A 9th edge converts all of them, plus the new
				// one, into an IntHashMap of 9 entries keyed by fingerprint.
				if (list.size() < 8)
				{
					list.add(edge);
					return;
				}
				IntHashMap intHashMap = new IntHashMap(8);
				Iterator iterator = list.iterator();
				while (iterator.hasNext())
				{
					object current = iterator.next();
					Edge edge3 = (Edge)current;
					ElementDecl elementDecl2 = (ElementDecl)edge3.getTerm();
					intHashMap.put(elementDecl2.getFingerprint(), edge3);
				}
				intHashMap.put(fingerprint, edge);
				this.specificTransitions = intHashMap;
				return;
			}
			else
			{
				((IntHashMap)this.specificTransitions).put(fingerprint, edge);
			}
		}

		// Adds a wildcard edge. It is rejected if it overlaps any existing wildcard or, under
		// language version 10, if it matches the namespace of any existing element transition.
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void addWildcardTransition(SchemaCompiler compiler, Edge transition)
		{
			// On the first wildcard there is nothing to overlap, so the array is only seeded with
			// the empty array and the overlap scan is skipped.
			if (this.wildcardEdges == null)
			{
				this.wildcardEdges = AutomatonState.EMPTY_EDGE_ARRAY;
			}
			else
			{
				Wildcard wildcard = (Wildcard)transition.getTerm();
				Edge[] array = this.wildcardEdges;
				int num = array.Length;
				int num2 = 0;
				while (true)
				{
					if (num2 >= num)
					{
						break;
					}
					Edge edge = array[num2];
					if (wildcard.overlaps((Wildcard)edge.getTerm()))
					{
						string text = "Ambiguous content model, there are two <xs:any> wildcards that match overlapping sets of namespaces";
						throw new SchemaException(text);
					}
					num2++;
				}
			}
			Wildcard wildcard2 = (Wildcard)transition.getTerm();
			if (this.specificTransitions != null && compiler.getLanguageVersion() == 10)
			{
				Iterator iterator = this.iterateSpecificTransitions();
				while (iterator.hasNext())
				{
					Edge edge2 = (Edge)iterator.next();
					if (wildcard2.matches(((ElementDecl)edge2.getTerm()).getTargetNamespace()))
					{
						StringBuilder stringBuilder = new StringBuilder().append("Ambiguous content model, element ");
						string displayName = ((ElementDecl)edge2.getTerm()).getDisplayName();
						int num = 1;
						object obj = displayName;
						CharSequence charSequence = CharSequence.Cast(obj);
						string text2 = stringBuilder.append(Err.wrap(charSequence, num)).append(" appears in its own right, and also matches an <xs:any> wildcard").toString();
						throw new SchemaException(text2);
					}
				}
			}
			// Copy-on-add: a new array one slot longer replaces the old one, so arrays already
			// handed out by getWildcardEdges or getEdges are not changed.
			Edge[] newEdges = new Edge[this.wildcardEdges.Length + 1];
			ByteCodeHelper.arraycopy(this.wildcardEdges, 0, newEdges, 0, this.wildcardEdges.Length);
			newEdges[newEdges.Length - 1] = transition;
			this.wildcardEdges = newEdges;
		}

		public virtual int getStateNumber()
		{
			return this.stateNumber;
		}

		public virtual void setFinalState(bool finalState)
		{
			int num = finalState ? 1 : 0;
			this.finalState = (num != 0);
		}

		public virtual void setLimits(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		// The counter is in use whenever setLimits has given min a value other than -1.
		public virtual bool requiresCounter()
		{
			return this.min != -1;
		}

		// Finds the element edge for a fingerprint across all four shapes of specificTransitions.
		// It matches by fingerprint only and returns null when nothing matches.
		private Edge getSpecificTransition(int fingerprint)
		{
			if (this.specificTransitions != null)
			{
				if (this.specificTransitions is Edge)
				{
					if (((ElementDecl)((Edge)this.specificTransitions).getTerm()).getFingerprint() == fingerprint)
					{
						return (Edge)this.specificTransitions;
					}
				}
				else if (this.specificTransitions is List)
				{
					List list = (List)this.specificTransitions;
					Iterator iterator = list.iterator();
					while (iterator.hasNext())
					{
						object current = iterator.next();
						if (((ElementDecl)((Edge)current).getTerm()).getFingerprint() == fingerprint)
						{
							return (Edge)current;
						}
					}
				}
				else
				{
					Edge edge = (Edge)((IntHashMap)this.specificTransitions).get(fingerprint);
					if (edge != null)
					{
						return edge;
					}
				}
			}
			return null;
		}

		// Resolves an incoming element (token is its fingerprint). Element transitions win, then
		// wildcards are tried in the order they were added, and the first match is returned. Null
		// means the element isn't allowed here.
		public virtual Edge getTransition(int token, UserComplexType type)
		{
			Edge specificTransition = this.getSpecificTransition(token);
			if (specificTransition != null)
			{
				return specificTransition;
			}
			// The configuration is fetched before the null check because each wildcard match call
			// needs both it and the type.
			EnterpriseConfiguration configuration = type.getConfiguration();
			if (this.wildcardEdges != null)
			{
				Edge[] array = this.wildcardEdges;
				int num = array.Length;
				int num2 = 0;
				while (true)
				{
					if (num2 >= num)
					{
						break;
					}
					Edge edge = array[num2];
					if (((Wildcard)edge.getTerm()).matches(token, true, configuration, type))
					{
						return edge;
					}
					num2++;
				}
			}
			return null;
		}

		// Looks up the edge for a term by identity. An element edge found by fingerprint is
		// returned only if its term is this very declaration, and a wildcard must be the same
		// object, not just an equal one.
		internal virtual Edge getEdge(Term t)
		{
			if (t is ElementDecl && this.specificTransitions != null)
			{
				Edge specificTransition = this.getSpecificTransition(((ElementDecl)t).getFingerprint());
				if (specificTransition != null && specificTransition.getTerm() == t)
				{
					return specificTransition;
				}
				return null;
			}
			else
			{
				if (t is Wildcard && this.wildcardEdges != null)
				{
					Edge[] array = this.wildcardEdges;
					int num = array.Length;
					int num2 = 0;
					while (true)
					{
						if (num2 >= num)
						{
							break;
						}
						Edge edge = array[num2];
						if (edge.getTerm() == t)
						{
							return edge;
						}
						num2++;
					}
				}
				return null;
			}
		}

		// Builds an edge to target and dispatches on the term kind. A MaxOccursTerm replaces any
		// earlier max transition, and any other term kind causes IllegalArgumentException.
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		internal virtual void addEdge(SchemaCompiler compiler, Term term, Particle particle, AutomatonState target)
		{
			Edge edge = new Edge();
			edge.setTerm(term);
			edge.setParticle(particle);
			edge.setTargetState(target);
			if (term is ElementDecl)
			{
				this.addSpecificTransition(edge, compiler);
				return;
			}
			if (term is Wildcard)
			{
				this.addWildcardTransition(compiler, edge);
				return;
			}
			if (term is Edge.MaxOccursTerm)
			{
				this.setMaxTransition(edge);
				return;
			}
			string text = "Term must be an ElementDecl or Wildcard";
			throw new IllegalArgumentException(text);
		}

		// Builds a message for a validation error. For example, two allowed names give "Expected
		// one of: {ns}a, {ns}b". No allowed names gives the "no further elements" text.
		public virtual CharSequence listAllowedElements()
		{
			ArrayList arrayList = new ArrayList(10);
			this.getAllowedElements(arrayList);
			if (((List)arrayList).isEmpty())
			{
				string text = "No further elements are allowed at this position";
				return CharSequence.Cast(text);
			}
			// The capacity of about 30 characters per name is only a sizing hint.
			StringBuffer stringBuffer = new StringBuffer(((List)arrayList).size() * 30);
			stringBuffer.append("Expected");
			if (((List)arrayList).size() > 1)
			{
				stringBuffer.append(" one of");
			}
			stringBuffer.append(": ");
			Iterator iterator = ((List)arrayList).iterator();
			while (iterator.hasNext())
			{
				string value = (string)iterator.next();
				stringBuffer.append(value);
				if (iterator.hasNext())
				{
					stringBuffer.append(", ");
				}
			}
			object obj = stringBuffer;
			return CharSequence.Cast(obj);
		}

		// Adds element names in Clark form ({uri}local) and then each wildcard's string form,
		// matching the order used by getEdges.
		[Signature("(Ljava/util/List<Ljava/lang/String;>;)V")]
		private void getAllowedElements(List list)
		{
			if (this.specificTransitions != null)
			{
				Iterator iterator = this.iterateSpecificTransitions();
				while (iterator.hasNext())
				{
					Edge edge = (Edge)iterator.next();
					ElementDecl elementDecl = (ElementDecl)edge.getTerm();
					string clarkName = elementDecl.getConfiguration().getNamePool().getClarkName(elementDecl.getFingerprint());
					list.add(clarkName);
				}
			}
			if (this.wildcardEdges != null)
			{
				Edge[] array = this.wildcardEdges;
				int num = array.Length;
				int num2 = 0;
				while (true)
				{
					if (num2 >= num)
					{
						break;
					}
					Edge edge2 = array[num2];
					Wildcard wildcard = (Wildcard)edge2.getTerm();
					list.add(wildcard.ToString());
					num2++;
				}
			}
		}

		// Gives one iterator over the element edges whatever the current shape is. With the
		// IntHashMap, the order follows the map's own value order, not insertion order.
		[Signature("()Ljava/util/Iterator<Lcom/weldelia/schema/fsa/Edge;>;")]
		private Iterator iterateSpecificTransitions()
		{
			if (this.specificTransitions == null)
			{
				List list = Collections.emptyList();
				return list.iterator();
			}
			if (this.specificTransitions is Edge)
			{
				return new MonoIterator((Edge)this.specificTransitions);
			}
			if (this.specificTransitions is List)
			{
				return ((List)this.specificTransitions).iterator();
			}
			return ((IntHashMap)this.specificTransitions).valueIterator();
		}

		// Returns "in its own right" when the particle's own declaration has the element's
		// fingerprint. Otherwise the particle stands for a substitution group, and its head
		// element is named.
		private string termParticleMessage(ElementDecl edecl, Particle p)
		{
			if (((ElementDecl)p.getTerm()).getFingerprint() == edecl.getFingerprint())
			{
				return "in its own right";
			}
			StringBuilder stringBuilder = new StringBuilder().append("as a member of the substitution group of element ");
			string displayName = ((ElementDecl)p.getTerm()).getDisplayName();
			int num = 1;
			object obj = displayName;
			CharSequence charSequence = CharSequence.Cast(obj);
			return stringBuilder.append(Err.wrap(charSequence, num)).toString();
		}

		// Lists element edges followed by wildcard edges. The max transition is never included.
		// The empty and single-table cases avoid wrapping the iterators in EdgeIterator.
		[Signature("()Ljava/util/Iterator<Lcom/weldelia/schema/fsa/Edge;>;")]
		public virtual Iterator getEdges()
		{
			if (this.specificTransitions == null)
			{
				if (this.wildcardEdges == null)
				{
					List list = Collections.emptyList();
					return list.iterator();
				}
				return Arrays.asList(this.wildcardEdges).iterator();
			}
			else
			{
				if (this.wildcardEdges == null)
				{
					return this.iterateSpecificTransitions();
				}
				return new AutomatonState.EdgeIterator(this.iterateSpecificTransitions(), Arrays.asList(this.wildcardEdges).iterator());
			}
		}

		// Prints the reachable automaton depth-first to standard error. The map assigns display
		// numbers as states are first seen, and an empty map marks the top-level call, which
		// prints the banner.
		[Signature("(Ljava/util/HashMap<Lcom/weldelia/schema/fsa/AutomatonState;Ljava/lang/Integer;>;)V")]
		public virtual void display(HashMap map)
		{
			if (map.isEmpty())
			{
				java.lang.System.err.println("====== FINITE STATE MACHINE ======");
			}
			// This state's number is the map size before it is inserted, so the first state is 0.
			int size = map.size();
			map.put(this, Integer.valueOf(size));
			Iterator edges = this.getEdges();
			while (edges.hasNext())
			{
				Edge edge = (Edge)edges.next();
				string text;
				if (edge.getTerm() is ElementDecl)
				{
					ElementDecl elementDecl = (ElementDecl)edge.getTerm();
					text = elementDecl.getConfiguration().getNamePool().getDisplayName(elementDecl.getFingerprint());
				}
				else
				{
					Wildcard wildcard = (Wildcard)edge.getTerm();
					text = wildcard.ToString();
				}
				AutomatonState automatonState = edge.getTargetState();
				Integer integer = (Integer)map.get(automatonState);
				// An unseen target is given the current map size. The recursive call then inserts
				// it at exactly that size, so the number printed here matches the number the
				// target will show. The first new target of state 0 becomes 1.
				if (integer == null)
				{
					integer = Integer.valueOf(map.size());
					java.lang.System.err.println(new StringBuilder().append(size).append(" ").append(text).append(" -> ").append(integer).append(AutomatonState.finalMarker(automatonState)).toString());
					automatonState.display(map);
				}
				else
				{
					java.lang.System.err.println(new StringBuilder().append(size).append(" ").append(text).append(" -> ").append(integer).append(AutomatonState.finalMarker(automatonState)).toString());
				}
			}
		}

		public virtual bool isFinalState()
		{
			// A state marked final with a minimum of 2 or more is only conditionally final: the
			// counter must reach min first. A min of -1 means there is no counter, 0 means the
			// counter has no lower bound, and 1 is reached on entry, so all count as final here.
			return this.finalState && this.min < 2;
		}

		// Returns the raw final flag, without the min check applied in isFinalState.
		public virtual bool isConditionallyFinalState()
		{
			return this.finalState;
		}

		public virtual void displayLambdaTransitions()
		{
		}

		internal virtual int getMinOccurs()
		{
			return this.min;
		}

		internal virtual int getMaxOccurs()
		{
			return this.max;
		}

		// Returns "(F)" for a final state, "(F?)" for one that is final only once its counter
		// reaches min, and an empty string otherwise.
		private static string finalMarker(AutomatonState as_)
		{
			string result = "";
			if (as_.isFinalState())
			{
				result = "(F)";
			}
			else if (as_.isConditionallyFinalState())
			{
				result = "(F?)";
			}
			return result;
		}

		public virtual Edge getMaxTransition()
		{
			return this.maxTransition;
		}

		// Returns the state's own array, not a copy, or the shared empty array when no wildcard
		// has been added.
		public virtual Edge[] getWildcardEdges()
		{
			if (this.wildcardEdges != null)
			{
				return this.wildcardEdges;
			}
			return AutomatonState.EMPTY_EDGE_ARRAY;
		}

		// Prints this state, its edges and any max transition using the allocated stateNumber
		// values, unlike display, which numbers states itself.
		public virtual void displayState(PrintStream err)
		{
			err.println(new StringBuilder().append("State ").append(this.stateNumber).append(AutomatonState.finalMarker(this)).toString());
			this.displayLambdaTransitions();
			Iterator edges = this.getEdges();
			while (edges.hasNext())
			{
				Edge edge = (Edge)edges.next();
				string text;
				if (edge.getTerm() is ElementDecl)
				{
					ElementDecl elementDecl = (ElementDecl)edge.getTerm();
					text = elementDecl.getConfiguration().getNamePool().getDisplayName(elementDecl.getFingerprint());
				}
				else
				{
					Wildcard wildcard = (Wildcard)edge.getTerm();
					text = wildcard.ToString();
				}
				AutomatonState automatonState = edge.getTargetState();
				// Counter limits are printed only on a self-loop edge of a counting state, since
				// that loop is the repetition being counted.
				string text2 = (!this.requiresCounter() || automatonState != this) ? "" : new StringBuilder().append(" (min=").append(this.getMinOccurs()).append(", max=").append(this.getMaxOccurs()).append(")").toString();
				err.println(new StringBuilder().append("    ").append(text).append(text2).append(" -> ").append(automatonState.stateNumber).append(AutomatonState.finalMarker(automatonState)).toString());
			}
			if (this.maxTransition != null)
			{
				AutomatonState automatonState = this.maxTransition.getTargetState();
				err.println(new StringBuilder().append("    onMax -> ").append(automatonState.getStateNumber()).append(AutomatonState.finalMarker(automatonState)).toString());
			}
		}

		// Writes the state as a "state" element: its attributes first, then each element edge,
		// then each wildcard edge, then the element is closed.
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("state");
			serializer.emitAttribute("nr", new StringBuilder().append(this.stateNumber).append("").toString());
			// Writes the raw flag. A state that is final only after its counter reaches min is
			// still written as final="true".
			if (this.finalState)
			{
				serializer.emitAttribute("final", "true");
			}
			if (this.requiresCounter())
			{
				serializer.emitAttribute("minOccurs", new StringBuilder().append("").append(this.getMinOccurs()).toString());
				// An afterMax attribute is written only for counting states, so a max transition
				// on a state without a counter is not serialized here.
				serializer.emitAttribute("maxOccurs", (this.getMaxOccurs() != -1) ? new StringBuilder().append("").append(this.getMaxOccurs()).toString() : "unbounded");
				if (this.maxTransition != null)
				{
					serializer.emitAttribute("afterMax", new StringBuilder().append(this.maxTransition.getTargetState().getStateNumber()).append("").toString());
				}
			}
			Iterator iterator = this.iterateSpecificTransitions();
			while (iterator.hasNext())
			{
				Edge edge = (Edge)iterator.next();
				edge.serialize(serializer);
			}
			if (this.wildcardEdges != null)
			{
				Edge[] array = this.wildcardEdges;
				int num = array.Length;
				int num2 = 0;
				while (true)
				{
					if (num2 >= num)
					{
						break;
					}
					Edge edge2 = array[num2];
					edge2.serialize(serializer);
					num2++;
				}
			}
			serializer.endElement();
		}

		[HideFromJava]
		public static implicit operator java.io.Serializable(AutomatonState state)
		{
			return java.io.Serializable.Cast(state);
		}

		[HideFromJava]
		[SecurityCritical]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			ikvm.@internal.Serialization.writeObject(this, info);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			this.GetObjectData(info, context);
		}

		// Chains two edge iterators so that the first is drained before the second; getEdges uses
		// it for element edges followed by wildcard edges.
		[Signature("Ljava/lang/Object;Ljava/util/Iterator<Lcom/weldelia/schema/fsa/Edge;>;")]
		[SourceFile("AutomatonState.java")]
		[Implements(new string[] { "java.util.Iterator" })]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal sealed class EdgeIterator : java.lang.Object, Iterator
		{
			[Signature("[Ljava/util/Iterator<Lcom/weldelia/schema/fsa/Edge;>;")]
			internal Iterator[] iter;

			// Index of the iterator currently being read; hasNext moves it forward past exhausted
			// iterators.
			internal int which;

			[Signature("(Ljava/util/Iterator<Lcom/weldelia/schema/fsa/Edge;>;Ljava/util/Iterator;)V")]
			public EdgeIterator(Iterator i1, Iterator i2)
			{
				this.iter = new Iterator[]
				{
					i1,
					i2
				};
				this.which = 0;
			}

			// Skips exhausted iterators by advancing which, and returns false once both are used
			// up.
			public bool hasNext()
			{
				do
				{
					if (this.iter[this.which].hasNext())
					{
						return true;
					}
					this.which++;
				}
				while (this.which < this.iter.Length);
				return false;
			}

			// Reads from whichever iterator hasNext last left current. Calling it without a prior
			// hasNext won't move past an exhausted first iterator.
			public Edge next()
			{
				object me = this.iter[this.which].next();
				return (Edge)me;
			}

			object Iterator.next()
			{
				return this.next();
			}

			// Removing edges through this iterator is not supported, so the tables can't be
			// changed while they are being walked.
			public void remove()
			{
				string text = "remove() not supported on EdgeIterator";
				throw new UnsupportedOperationException(text);
			}
		}
	}
}
