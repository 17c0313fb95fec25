using IKVM.Attributes;
using ikvm.@internal;
using ikvm.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using com.weldelia.ee.expr;
using com.weldelia.ee.pattern;
using com.weldelia.ee.trans;
using java.lang;
using java.util;

namespace com.weldelia.ee.optim
{
	
	/// <summary>This class represents one choice  for action within a mode, by node kind, name and type: when items match this choice,
	/// it will be one of the rules in the list chosen at run-time. </summary>
	public class CombinedChoice:java.lang.Object
	{
		/// <summary>
		/// Records each rule's hash code by list position so that findRule(Rule) can map a rule
		/// back to its index; this must happen before makeWhich and findBindings, which both rely
		/// on the final order of rules.
		/// </summary>
		private void  build()
		{
			ruleHash = new int[rules.size()];
			for (int i = 0; i < rules.size(); i++)
			{
				ruleHash[i] = ((Rule) rules.get(i)).GetHashCode();
			}
			// The WhichOf returned here answers with indexes into rules, so rules must not be
			// reordered or edited after this call.
			which = mode.makeWhich(rules, type, fingerprint);
			findBindings();
		}
		
		/// <summary>Create a Choice object: this is the kind of object that is held as the value of a hash table entry in the 
		/// decision tree </summary>
		/// <param name="mode">the mode to which this choice belongs</param>
		/// <param name="chain">the rules on the chain</param>
		/// <param name="unnamed">the rule for unnamed elements/attributes of this type, if any. Null if there is no such rule</param>
		/// <param name="type">the node kind</param>
		/// <param name="fingerprint">the node name</param>
		public CombinedChoice(ModeExperimentalChoice mode, Rule chain, Rule unnamed, int type, int fingerprint)
		{
			// Defaults are set first; the fingerprint and names passed in overwrite them below,
			// and nodeName stays empty when there is no fingerprint or no chain.
			this.fingerprint = - 1;
			this.nodeName = "";
			this.typeName = "";
			this.nodeTest = null;
			this.mode = mode;
			this.type = type;
			this.fingerprint = fingerprint;
			typeName = ModeEE.typeName(type);
			nodeTest = NodeKindTest.makeNodeKindTest(type);
			if (fingerprint != - 1 && chain != null)
				nodeName = mode.configuration.getNamePool().getDisplayName(fingerprint);
			// The combined list is ordered so that a lower index is tried first; the next-match
			// and precedence lookups depend on that order.
			rules = ModeEE.orderRules(chain, unnamed);
			build();
		}
		
		/// <summary>
		/// The component bindings of the declaring component go into a map keyed by symbolic name,
		/// so a name that appears more than once keeps only its first binding.
		/// </summary>
		private void  findBindings()
		{
			componentBindings = new ArrayList();
			bindings = new HashMap();
			Iterator rits = rules.iterator();
			while (rits.hasNext())
			{
                Rule r = (Rule)rits.next();
                // The inner loop does not depend on r, so each pass over the rules adds the same
                // bindings; only the first pass changes the map.
                Iterator cats = mode.getDeclaringComponent().getComponentBindings().iterator();
                while (cats.hasNext())
                {
                    ComponentBinding cb = (ComponentBinding)cats.next();
                    if (!bindings.containsKey(cb.getSymbolicName()))
                    {
                        bindings.put(cb.getSymbolicName(), cb);
                    }
                }
			}
            // The order of componentBindings follows the HashMap key order, which is the same
            // order allocateSlots walks when it numbers the global slots.
            rits = bindings.keySet().iterator();
            while (rits.hasNext())
			{
                SymbolicName snm = (SymbolicName)rits.next();
                componentBindings.add(bindings.get(snm));
            }
			// A context component with no code, holding only these bindings, lets rule conditions
			// resolve global references while the choice is being evaluated.
			contextComponent = new Component(null, null, null, null);
			contextComponent.setComponentBindings(componentBindings);
			lv = new ArrayList();
			gv = new ArrayList();
			mode.getVariables(gv, lv, which);
			allocateSlots();
		}

		/// <summary>
		/// Global slots are numbered from 0 in the order of the bindings keys, and local slots are
		/// numbered from 0 in the order of lv. For example, three bindings get slots 0, 1 and 2,
		/// and two local references get slots 0 and 1.
		/// </summary>
		private void  allocateSlots()
		{
			local_slots = new HashMap();
			global_slots = new HashMap();
			int slot = 0;
            Iterator bits = bindings.keySet().iterator();
            while (bits.hasNext())
			{
                SymbolicName sn = (SymbolicName)bits.next();
                global_slots.put(sn, new Integer(slot++));
			}
			slot = 0;
            Iterator vits = lv.iterator();
            while (vits.hasNext())
			{
                LocalVariableReference lvr = (LocalVariableReference)vits.next();
                // When two references share a variable name, the first one keeps its slot number
                // and the later one reuses it, so local_slots can hold fewer entries than lv.
                if (!local_slots.containsKey(lvr.getBinding().getVariableQName()))
                    local_slots.put(lvr.getBinding().getVariableQName(), new Integer(slot++));
			}
			mode.allocateVariableSlots(global_slots, local_slots, which);
        }

		/// <summary>Make a dynamic context when evaluating the Choice (global variable bindings unchanged)</summary>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual XPathContextMajor makeEvalContext(Item item, XPathContext context)
		{
			// Runs in a new major context so that changing the current component and opening a
			// stack frame do not affect the caller; the getChoice methods put back the caller's
			// component afterwards.
			XPathContextMajor newContext = context.newContext();
			newContext.setCurrentComponent(contextComponent);
			newContext.setOrigin(context.getController());
			// The frame is sized to hold one entry per distinct local variable name given a slot
			// in allocateSlots.
			newContext.openStackFrame(local_slots.size());
			int pos = context.getCurrentIterator().position();
			if (item is NodeInfo)
			{
				// For nodes, the position is their position among siblings of the same kind. The
				// limit of 1000 is passed as the third argument to Navigator.getSiblingPosition.
				// Other items keep the position from the caller's iterator.
				pos = Navigator.getSiblingPosition((NodeInfo) item, nodeTest, 1000);
			}
            ManualIterator ic = new ManualIterator(item, pos);
			newContext.setCurrentIterator(ic);
			return newContext;
		}
		
		private string describe()
		{
			return new StringBuilder().append("mode:").append(mode.getModeName()).append("- ").append(typeName).append(":").append(nodeName).toString();
		}
		
        /// <summary>
        /// Matches rules by hash code alone, so two different rules with equal hash codes resolve
        /// to the first index. Returns -1 when no rule matches.
        /// </summary>
        private int findRule(Rule r)
		{
			int i = 0;
            int rh = r.GetHashCode();
            for (; i < ruleHash.Length; i++)
			{
				if (ruleHash[i] == rh)
					return i;
			}
			return - 1;
		}
		
		/// <summary>Find the rules in the choice whose precedence is in a given range </summary>
        /// <param name="min">the lowest precedence to be accepted (inclusive)</param>
        /// <param name="max">the highest precedence to be accepted (inclusive)</param>
        /// <returns>an array of two ints, being the first and last rules in the given precedence range</returns>
        private int[] findRule(int min, int max)
		{
			int[] res = new int[]{- 1, - 1};
			int frs = - 1;
			int lrs = - 1;
			int i = 0;
            Iterator rits = rules.iterator();
            while (rits.hasNext())
			{
                Rule r1 = (Rule)rits.next();
                int ip = r1.getPrecedence();
                if (ip >= min && ip <= max)
				{
					if (frs == - 1) frs = i;
					lrs = i;
				}
				// The loop stops at the first rule below min, which assumes rules are sorted by
				// precedence in descending order. If no rule is in range, both values stay -1.
				if (ip < min)
					break;
				i++;
			}
			res[0] = frs;
			res[1] = lrs;
			return res;
		}
		
		public virtual int getType()
		{
			return type;
		}
		
		/// <returns>the number of rules on the chain (includes generic rules)</returns>
		public virtual int size()
		{
			return rules == null?0:rules.size();
		}

		/// <summary>Find the first rule, if any, that satisfies the conditions for this Choice</summary>
        /// <returns>The Rule, if one is found, else null.</returns>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Rule getChoice(Item item, XPathContext context)
		{
			// Moves up the caller chain until it reaches a major context, since only a major
			// context holds a current component.
			while (!(context is XPathContextMajor))
            {
                context = context.getCaller();
            }

			
			Rule r = null;
			if (which != null && rules != null && rules.size() > 0)
			{
                Component c = ((XPathContextMajor) context).getCurrentComponent();
			    XPathContextMajor con = makeEvalContext(item, context);
			    int i = which.which(con);
			    if (i >= 0)
			    {
				    java.lang.System.err.println(describe() + ",which:" + i);

                    r = (Rule) rules.get(i);
                }
			    // Looks for a second matching rule after i. If it has the same rank as r, the
			    // match is reported as ambiguous. When i is -1 this search starts at index 0.
			    int j = which.which(i + 1, con);
			    if (j >= 0)
			    {
                    if (r.compareRank((Rule)rules.get(j)) == 0)
                        ((ModeEE)mode).reportAmbiguity(item, r, (Rule)rules.get(j), context);
			    }
    			((XPathContextMajor) context).setCurrentComponent(c);
			}
			return r;
		}

		/// <summary>Find the first rule, if any, that satisfies the conditions for this Choice</summary>
        /// <param name="currentRule">The rule that located the current item (used for identifying the current template rule)</param>
        /// <returns>The Rule, if one is found, else null.</returns>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Rule getChoice(Item item, Rule currentRule, XPathContext context)
		{
			while (!(context is XPathContextMajor))
            {
                context = context.getCaller();
            }

			
			Rule r = null;
			// Next-match begins from the position of the current rule, so a rule that is not in
			// this choice is an error rather than a fresh search.
			int i = this.findRule(currentRule);
			if (i < 0)
			{
                XPathException tse = new XPathException("Current rule not found for next-match");
                throw tse;
			}
			if (which != null && rules != null)
			{
                Component c = ((XPathContextMajor) context).getCurrentComponent();
			    XPathContextMajor con = makeEvalContext(item, context);
			    // Only rules after the current one are considered, which is the order that
			    // next-match uses.
			    int j = which.which(i + 1, con);
			    if (j >= 0)
			    {
				    r = (Rule) this.rules.get(j);
			    }
    			((XPathContextMajor) context).setCurrentComponent(c);
			}
			return r;
		}

		/// <summary>Find the first rule, if any, that satisfies the conditions for this Choice within a given precedence range.</summary>
        /// <param name="min">minimum precedence</param>
        /// <param name="max">maximum precedence</param>
        /// <returns>The Rule, if one is found, else null.</returns>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Rule getChoice(Item item, int min, int max, XPathContext context)
		{
			while (!(context is XPathContextMajor))
            {
                context = context.getCaller();
            }

			
			Rule r = null;
			int[] pos = this.findRule(min, max);
			// If no rule falls in the precedence range, the method returns before any evaluation
			// context is built.
			if (pos[0] < 0)
				return null;
			if (which != null && rules != null)
			{
                Component c = ((XPathContextMajor) context).getCurrentComponent();
                XPathContextMajor con = makeEvalContext(item, context);
                // The search is limited to the index range that findRule(min, max) found, with
                // both ends included.
                int j = which.which(pos[0], pos[1], con);
                if (j >= 0)
                {
                    java.lang.System.err.println(describe() + ",which precedence:" + j);
                    r = (Rule) this.rules.get(j);
                }
    			((XPathContextMajor) context).setCurrentComponent(c);
			}
			return r;
		}
		
		/// <summary>Find contextual variables whose value we can use as preconditions for finding a rule
		/// </summary>
		/// <param name="patternOptimization">to be completed with details of the preconditions</param>
        public virtual void findPreconditions(PatternOptimizationEE patternOptimization)
		{
            if (which != null)
            {
                // Assumes that the adjunct attached to which is a WhichOfADJ.
                WhichOfADJ wadj = (WhichOfADJ) Adjunct.getExpressionAdjunct(which);
                wadj.getPreconditions(patternOptimization);
            }
        }


		/// <summary>Method used while developing.</summary>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public virtual void explain(ExpressionPresenter @out)
		{
            @out.startElement(GetType().Name);
            if (which != null)
            {
                which.export(@out, rules);
            }
            @out.startElement("actions");
            int i = 0;
            Iterator rits = rules.iterator();
            while (rits.hasNext())
			{
                Rule r = (Rule)rits.next();
                RuleTarget t = r.getAction();
                TemplateRule tri = null;
                if (t is TemplateRule)
				{
                    tri = (TemplateRule)t;
                }
                @out.startElement("templateRule");
                @out.emitAttribute("choice", "" + (i++));
                @out.emitAttribute("match", r.getPattern().ToString());
                @out.emitAttribute("prec", r.getPrecedence() + "");
                @out.emitAttribute("pri", Double.toString(r.getPriority()) + "");
                @out.emitAttribute("seq", r.getSequence() + "");
                @out.emitAttribute("alwaysMatches", Boolean.toString(r.isAlwaysMatches()) + "");
                if (tri != null && mode.isDeclaredStreamable())
				{
                    @out.emitAttribute(
                        "W3C_streamable", Boolean.toString((tri.isActuallyStreamable(false, null))));
                }
                // Rules whose action is not a TemplateRule leave tri null at this point.
                tri.explainProperties(@out);
                if (tri.getBody() != null)
                {
                    tri.getBody().export(@out);
                }
                @out.endElement();
            }

            @out.endElement();
            @out.startElement("variableBindings");
            Iterator bits = bindings.keySet().iterator();
            while (bits.hasNext())
			{
                SymbolicName sn = (SymbolicName)bits.next();
                @out.startElement("binding");
                @out.emitAttribute("name", sn.ToString());
                @out.emitAttribute("scope", "global");
                // Global bindings list the code of the component they are bound to, while local
                // bindings have only a slot.
                @out.emitAttribute("from", ((ComponentBinding)bindings.get(sn)).getTarget().getCode().ToString());
                @out.emitAttribute("slot", global_slots.get(sn).ToString());
                @out.endElement();
            }
            bits = local_slots.keySet().iterator();
            while (bits.hasNext())
			{
                StructuredQName qName = (StructuredQName)bits.next();
                @out.startElement("binding");
                @out.emitAttribute("name", qName.getClarkName());
                @out.emitAttribute("scope", "local");
                @out.emitAttribute("slot", local_slots.get(qName).ToString());
                @out.endElement();
            }
            @out.endElement();
            @out.endElement();
		}
		
        
        
		internal int fingerprint;
		internal string nodeName;
		internal int type;
		internal string typeName;

        internal ModeExperimentalChoice mode;
        internal WhichOf which;
        internal List rules;
        private Set preconditions;
        internal int[] ruleHash;
        internal HashMap bindings;
        internal HashMap global_slots;
        internal HashMap local_slots;
        internal List componentBindings;
        internal NodeTest nodeTest;
        internal List gv;
        internal List lv;
        internal Component contextComponent;

        
        public CombinedChoice(ModeExperimentalChoice mode, Rule chain, int type)
		{
			this.fingerprint = - 1;
			this.nodeName = "";
			this.typeName = "";
			this.nodeTest = null;
			this.mode = mode;
			this.type = type;
            typeName =  ModeEE.typeName(type);
            nodeTest = net.sf.saxon.pattern.NodeKindTest.makeNodeKindTest(type);
            fingerprint = -1;
            rules = ModeEE.listRules(chain);

            build();
		}
		
		public CombinedChoice(ModeExperimentalChoice mode, Rule chain, Rule unnamed, int type)
            : this(mode, chain, unnamed, type, -1)
		{
		}
		
        /// <summary>
        /// constructor for a non type/name specific Choice that needs to look at multiple chains
        /// </summary>
		public CombinedChoice(ModeExperimentalChoice mode, Rule chain, Rule unnamed, Rule generic, int type, int fingerprint)
		{
			this.fingerprint = - 1;
			this.nodeName = "";
			this.typeName = "";
			this.nodeTest = null;
			this.mode = mode;
			this.type = type;
			this.fingerprint = fingerprint;
            typeName = ModeEE.typeName(type);
            nodeTest = net.sf.saxon.pattern.NodeKindTest.makeNodeKindTest(type);
			if (fingerprint != -1 && chain != null)
				nodeName = mode.configuration.getNamePool().getDisplayName(fingerprint);
            List chainRules = ModeEE.listRules(chain);
            List unnamedRules = ModeEE.listRules(unnamed);
            List genericRules = ModeEE.listRules(generic);
            rules = ModeEE.orderRules(chainRules, ModeEE.orderRules(unnamedRules, genericRules));

            build();
        }
	}
}
