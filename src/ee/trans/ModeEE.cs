/*
 * Adds two things to a template-rule mode: precondition-based optimization of rule chains and
 * streamability checks over its template rules. optimizeRules visits each rule chain. For each
 * chain of ten or more rules, every rule's pattern is passed to GeneralPatternOptimizer, which
 * fills maps of candidate preconditions and characteristics; the useful ones are numbered and
 * attached to the chain. At match time, makeRuleSearchState supplies a PreconditionMatcher, which
 * ruleMatches hands to RuleEE.checkPreconditions before trying the full pattern. The streamability
 * passes apply RuleAction objects to every rule through processRules, and static helpers merge
 * rules from two sources into precedence order.
 */
using com.weldelia.ee.stream;
using java.util;
using net.sf.saxon.expr.accum;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;

namespace com.weldelia.ee.trans {
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using Accumulator = net.sf.saxon.expr.accum.Accumulator;
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	using ItemType = net.sf.saxon.type.ItemType;
	
	public class ModeEE : com.weldelia.trans.ModePE {
        
        public ModeEE(net.sf.saxon.om.StructuredQName modeName, net.sf.saxon.trans.CompilerInfo compilerInfo) : base(modeName) {
            init();
        }
        
        private void init() {
        }
        
        /// <summary>
        /// Chains shorter than ten rules get no optimization data. Optimization data is attached
        /// only when more than four preconditions survive filtering or more than four
        /// characteristics were found. Otherwise no slots are numbered and no rule receives
        /// preconditions.
        /// </summary>
        public virtual void optimizeRuleChain(net.sf.saxon.trans.rules.RuleChain chain) {
			if (chain.getLength() >= 10) {
                HashMap candidatePreconditions = new HashMap();
                HashMap candidateCharacteristics = new HashMap();
                net.sf.saxon.trans.rules.Rule r = chain.head();
                while (r != null) {
                    // The cast holds for rules built by makeRule below, which always creates
                    // RuleEE instances.
                    computeCandidatePreconditions((RuleEE) r, candidatePreconditions, candidateCharacteristics);
					r = r.getNext();
				}
				
                // The candidate map pairs each precondition with the list of rules that share it.
                // Characteristics are not filtered and are used as found.
                Map preconditions = filterPreconditions(chain, candidatePreconditions);
                // Worked example: on a 12-rule chain, five surviving preconditions pass this test.
                // Three preconditions with two characteristics do not, and the chain is left as it
                // was.
                if (preconditions.size() > 4 || candidateCharacteristics.size() > 4) {
                    allocatePreconditionSlots(preconditions);
                    allocateCharacteristicSlots(candidateCharacteristics);
                    RuleChainOptimizationData optimizationData = new RuleChainOptimizationData();
                    optimizationData.preconditions = preconditions;
                    // The set is the key view of the candidate map, so it holds the same
                    // Characteristic objects that were just numbered.
                    optimizationData.characteristics = candidateCharacteristics.keySet();
                    chain.optimizationData = optimizationData;
                }
            }
        }
        
        private void computeCandidatePreconditions(RuleEE r, Map candidatePreconditionMap, Map candidateCharacteristicMap) {
            net.sf.saxon.pattern.Pattern p = r.getPattern();
            GeneralPatternOptimizer.getInstance().process(r, p, candidatePreconditionMap, candidateCharacteristicMap);
        }

        /// <summary>
        /// Keeps only preconditions that split the chain usefully: at least three rules share them
        /// and at least three rules do not. Worked example: with 10 rules, a count of 3 to 7 is
        /// kept, while a count of 2 or 8 is dropped.
        /// </summary>
        private Map filterPreconditions(net.sf.saxon.trans.rules.RuleChain chain, Map candidatePreconditionMap) {
            HashMap result = new HashMap();
            int totalCount = chain.getLength();
            Iterator iter = candidatePreconditionMap.entrySet().iterator();
			while (iter.hasNext()) {
                Map.Entry entry = (Map.Entry) iter.next();
                // The count is the number of rules recorded against this precondition by the
                // pattern optimizer.
                int matchCount = ((java.util.List) entry.getValue()).size();
                if (matchCount >= 3 && matchCount <= totalCount - 3) {
                    result.put(entry.getKey(), entry.getValue());
                }
            }
            return result;
        }
        
        /// <summary>
        /// Each precondition gets a slot from 0 upward in HashMap iteration order, so slots do not
        /// follow rule order. Every rule listed under a precondition then records it, so
        /// checkPreconditions can test that slot later.
        /// </summary>
        private void allocatePreconditionSlots(Map preconditions) {
            int number = 0;
			Iterator i1 = preconditions.entrySet().iterator();
			while (i1.hasNext()) {
                Map.Entry entry = (Map.Entry) i1.next();
				((Precondition)entry.getKey()).setSlotNumber(number++);
                Iterator i2 = ((java.util.List) entry.getValue()).iterator();
				while (i2.hasNext()) {
                    RuleEE r = (RuleEE) i2.next();
                    r.addPrecondition((Precondition)entry.getKey());
                }
            }
        }
        
        /// <summary>
        /// Characteristics are numbered from 0 upward on their own, separately from the
        /// precondition slots.
        /// </summary>
        private void allocateCharacteristicSlots(Map characteristics) {
            int number = 0;
			Iterator i1 = characteristics.keySet().iterator();
			while (i1.hasNext()) {
                Characteristic c = (Characteristic) i1.next();
				c.setSlotNumber(number++);
            }
        }
        
        /// <summary>
        ///Test whether one rule takes precedence over another
        /// </summary>
        protected internal static bool useFirst(net.sf.saxon.trans.rules.Rule chain1, net.sf.saxon.trans.rules.Rule chain2) {
            // A missing rule never wins and a present rule beats a missing one. Callers stop
            // before both are null.
            if (chain1 == null) {
                return false;
            }
            if (chain2 == null) {
                return true;
            }
            // A higher rank wins outright. On equal rank, the greater or equal sequence number
            // wins. Worked example: equal ranks with sequences 5 and 3 pick the first, and equal
            // sequences also pick the first.
            int r1 = chain1.compareRank(chain2);
            if (r1 > 0) {
                return true;
            }
            if (r1 == 0 && chain1.getSequence() >= chain2.getSequence()) {
                return true;
            }
            return false;
        }
        
        protected internal override net.sf.saxon.trans.rules.RuleSearchState makeRuleSearchState(net.sf.saxon.trans.rules.RuleChain chain, net.sf.saxon.expr.XPathContext context) {
            // Every search over this mode's chains uses a PreconditionMatcher, which ruleMatches
            // depends on when it casts the search state.
            return new PreconditionMatcher(chain, context);
        }
        
        private static void reportNotStreamableReloadedTemplate(net.sf.saxon.trans.rules.Rule r) {
            com.weldelia.ee.trans.TemplateRuleEE action = (TemplateRuleEE) r.getAction();
            java.util.List reasons = new ArrayList();
            // Posture and sweep are computed with the default context-item information, and each
            // reason for non-streamability is collected into the list.
            com.weldelia.ee.stream.PostureAndSweep pas = Streamability.getStreamability(action.getBody(), ContextItemStaticInfoEE.DEFAULT, reasons);
            // A consuming sweep or a roaming posture is rejected. The exception message names the
            // match pattern, then each collected reason followed by a period and a space.
            if (pas.getSweep() == Sweep.CONSUMING || pas.getPosture() == Posture.ROAMING) {
                java.lang.StringBuilder message = new java.lang.StringBuilder(new java.lang.StringBuilder().append("Stylesheet packaging problem: reloaded template with match = ").append(action.getMatchPattern().toShortString()).append(" is not streamable. ").toString());
                Iterator i1 = reasons.iterator();
				while (i1.hasNext()) {
                    string reason = (string) i1.next();
                    message.append(reason).append(". ");
                }
                throw new net.sf.saxon.trans.XPathException(message.toString());
            }
        }
        
        private void reportNotStreamableTemplate(net.sf.saxon.trans.rules.Rule r) {
            com.weldelia.ee.trans.TemplateRuleEE action = (TemplateRuleEE) r.getAction();
            // Rules without a body are skipped entirely.
            if (action.getBody() != null) {
                // The full streamability analysis runs only when no posture and sweep are already
                // recorded for the body. A body that then proves not streamable raises XTSE3430,
                // with the template itself passed as the location.
                if (Streamability.getPostureAndSweepIfKnown(action.getBody()) == null && !action.isActuallyStreamable(new ArrayList())) {
                    throw new net.sf.saxon.trans.XPathException("Template rule is not streamable", "XTSE3430", (net.sf.saxon.expr.parser.Location) action);
                }
                // A template not declared streamable clears this mode's streamable flag, even
                // though no error is raised.
                if (!action.isDeclaredStreamable()) {
                    setStreamable(false);
                }
            }
        }
        
        private static void invertReloadedTemplate(net.sf.saxon.trans.rules.Rule r) {
            com.weldelia.ee.trans.TemplateRuleEE action = (TemplateRuleEE) r.getAction();
            // Only bodies whose sweep is CONSUMING are inverted. Other bodies are left unchanged.
            if (action.getBody() != null && Streamability.getSweep(action.getBody()) == Sweep.CONSUMING) {
                action.makeInversion();
            }
        }
        
        protected internal override void exportUseAccumulators(net.sf.saxon.trace.ExpressionPresenter presenter) {
            // Nothing is emitted when the accumulator set is null or empty.
            Set accumulators = getAccumulators();
            if (accumulators != null && !accumulators.isEmpty()) {
                FastStringBuffer buff = new FastStringBuffer(256);
				Iterator i = accumulators.iterator();
                while (i.hasNext()) {
                    Accumulator acc = (Accumulator) i.next();
                    string sq = acc.getAccumulatorName().getEQName();
                    // The separator is added before every name except the first, so two
                    // accumulators give two EQNames joined by one space.
                    if (!buff.isEmpty()) {
                        buff.append(" ");
                    }
					buff.append(sq);
                }
                presenter.emitAttribute("useAcc", buff.ToString());
            }
        }
        
        public override net.sf.saxon.trans.rules.Rule makeRule(net.sf.saxon.pattern.Pattern pattern, net.sf.saxon.trans.rules.RuleTarget action, int precedence, int minImportPrecedence, double priority, int sequence, int part) {
            // Creating RuleEE here lets the casts to RuleEE elsewhere in this class succeed.
            return new RuleEE(pattern, action, precedence, minImportPrecedence, (double) priority, sequence, part);
        }
        
        public virtual net.sf.saxon.trans.rules.RuleChain getNamedNodeChain(net.sf.saxon.om.NodeInfo node, net.sf.saxon.expr.XPathContext context) {
            // Nodes with a fingerprint are looked up by fingerprint in the element or attribute
            // map. The lookup result is null when no rule names that node.
            if (node.hasFingerprint()) {
                switch (node.getNodeKind()) {
                    case net.sf.saxon.type.Type.ELEMENT: {
                        return (RuleChain) namedElementRuleChains.get(node.getFingerprint());
                    }

                    case net.sf.saxon.type.Type.ATTRIBUTE: {
                        return (RuleChain) namedAttributeRuleChains.get(node.getFingerprint());
                    }

                }
            }
            else {
				// Nodes without a fingerprint are resolved by namespace URI and local name
				// instead. Other node kinds, and fingerprinted nodes of other kinds, return null.
				switch (node.getNodeKind()) {
					case net.sf.saxon.type.Type.ELEMENT:
					case net.sf.saxon.type.Type.ATTRIBUTE: {
						return getNamedRuleChain(context, node.getNodeKind(), node.getURI(), node.getLocalPart());
					}
				}
            }
            return null;
        }
        
        public virtual net.sf.saxon.trans.rules.RuleChain getUnnamedNodeChain(net.sf.saxon.om.NodeInfo node) {
            // Each node kind maps to its one unnamed chain. Any other kind value fails with an
            // AssertionError rather than returning null.
            switch (node.getNodeKind()) {
                case net.sf.saxon.type.Type.DOCUMENT: {
                    return documentRuleChain;
                }

                case net.sf.saxon.type.Type.ELEMENT: {
                    return unnamedElementRuleChain;
                }

                case net.sf.saxon.type.Type.ATTRIBUTE: {
                    return unnamedAttributeRuleChain;
                }

                case net.sf.saxon.type.Type.TEXT: {
                    return textRuleChain;
                }

                case net.sf.saxon.type.Type.COMMENT: {
                    return commentRuleChain;
                }

                case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION: {
                    return processingInstructionRuleChain;
                }

                case net.sf.saxon.type.Type.NAMESPACE: {
                    return namespaceRuleChain;
                }

                default: {
                    throw new java.lang.AssertionError((object) "Unknown node kind");
                }
            }
        }
        
		///<summary>
		/// Test whether a rule matches a given item
		/// @throws XPathException if a dynamic error occurs
		///</summary>
        protected internal override bool ruleMatches(net.sf.saxon.trans.rules.Rule r, net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContextMajor context, net.sf.saxon.trans.rules.RuleSearchState ruleSearchState) {
            // Rules that always match succeed at once, without checking preconditions or the
            // pattern. For any other rule, a failed precondition rejects it before the more costly
            // pattern match is tried. The cast assumes the search state came from
            // makeRuleSearchState.
            return !r.isAlwaysMatches() && (!((RuleEE) r).checkPreconditions((PreconditionMatcher) ruleSearchState) || !r.matches(item, context)) ? false : true;
        }
        
        public override void computeStreamability() {
            // Every rule is checked as a reloaded template. The first one that consumes or roams
            // stops compilation with an exception.
            Mode.RuleAction action = new ReloadedTemplateChecker();
            processRules(action);
        }
        
        public override void invertStreamableTemplates() {
            // The checker may call setStreamable(false), and the flag is read again before the
            // inversion pass runs.
            if (isDeclaredStreamable()) {
                Mode.RuleAction action = new StreamabilityChecker(this);
                processRules(action);
            }
            if (isDeclaredStreamable()) {
                processRules(new ReloadedTemplateInverter());
            }
        }
        
        /// <summary>
        /// Sets the item type on the given action and returns the same action, so a call can be
        /// used inline.
        /// </summary>
        protected internal virtual ModeEE.RuleTypeAction setType(ModeEE.RuleTypeAction action, net.sf.saxon.type.ItemType type) {
           action.setType(type);
            return action;
        }
        
		/// <summary>
		/// Covers the document, text, comment, processing-instruction, namespace, generic,
		/// atomic-value and function-item chains. It also covers the unnamed element and attribute
		/// chains and each named element and attribute chain.
		/// </summary>
		public override void optimizeRules() {
            optimizeRuleChain(documentRuleChain);
            optimizeRuleChain(unnamedElementRuleChain);
			Iterator i = namedElementRuleChains.valueSet().iterator();
			while (i.hasNext()) {
                net.sf.saxon.trans.rules.RuleChain r = (RuleChain) i.next();
                optimizeRuleChain(r);
            }
            optimizeRuleChain(unnamedAttributeRuleChain);
			i = namedAttributeRuleChains.valueSet().iterator();
			while (i.hasNext()) {
                net.sf.saxon.trans.rules.RuleChain r = (RuleChain) i.next();
                optimizeRuleChain(r);
            }
            optimizeRuleChain(textRuleChain);
            optimizeRuleChain(commentRuleChain);
            optimizeRuleChain(processingInstructionRuleChain);
            optimizeRuleChain(namespaceRuleChain);
            optimizeRuleChain(genericRuleChain);
            optimizeRuleChain(atomicValueRuleChain);
            optimizeRuleChain(functionItemRuleChain);
        }
        
        public static java.util.List listRules(net.sf.saxon.trans.rules.RuleChain chain) {
            // A null chain gives an empty list. Otherwise rules are copied in chain order by
            // following getNext.
            net.sf.saxon.trans.rules.Rule rule = (chain != null) ? chain.head() : null;
            java.util.List list = new ArrayList();
            while (true) {
                if (rule == null) {
                    break;
                }
                list.add(rule);
                rule = rule.getNext();
            }
            return list;
        }
        
        /// <summary>
        /// Merges two lists by repeatedly taking whichever head useFirst prefers. The output
        /// follows useFirst order only if each input already does, and ties go to the first list.
        /// Empty lists are allowed because exhausted iterators yield null.
        /// </summary>
        public static java.util.List orderRules(java.util.List r1, java.util.List r2) {
            java.util.List list = new ArrayList();
            Iterator it1 = r1.iterator();
            Iterator it2 = r2.iterator();
            net.sf.saxon.trans.rules.Rule rule1 = it1.hasNext() ? (net.sf.saxon.trans.rules.Rule) it1.next() : null;
            net.sf.saxon.trans.rules.Rule rule2 = it2.hasNext() ? (net.sf.saxon.trans.rules.Rule) it2.next() : null;
            while (true) {
                if (rule1 == null && rule2 == null) {
                    break;
                }
                if (useFirst(rule1, rule2)) {
                    list.add(rule1);
                    rule1 = it1.hasNext() ? (net.sf.saxon.trans.rules.Rule) it1.next() : null;
                    continue;
                }
                list.add(rule2);
                rule2 = it2.hasNext() ? (net.sf.saxon.trans.rules.Rule) it2.next() : null;
            }
            return list;
        }
        
        /// <summary>
        /// Same merge over two linked chains. Both chains must be non-null because head() is called
        /// on them directly.
        /// </summary>
        public static java.util.List orderRules(net.sf.saxon.trans.rules.RuleChain chain1, net.sf.saxon.trans.rules.RuleChain chain2) {
            java.util.List list = new ArrayList();
            net.sf.saxon.trans.rules.Rule rule1 = chain1.head();
            net.sf.saxon.trans.rules.Rule rule2 = chain2.head();
            while (true) {
                if (rule1 == null && rule2 == null) {
                    break;
                }
                if (useFirst(rule1, rule2)) {
                    list.add(rule1);
                    rule1 = rule1.getNext();
                    continue;
                }
                list.add(rule2);
                rule2 = rule2.getNext();
            }
            return list;
        }
        
        public override void explainTemplateRules(net.sf.saxon.trace.ExpressionPresenter @out) {
            base.explainTemplateRules(@out);
        }
        
        /// <summary>
        /// @throws XPathException
        /// </summary>
        protected internal override void reportAmbiguity(net.sf.saxon.om.Item item, net.sf.saxon.trans.rules.Rule r1, net.sf.saxon.trans.rules.Rule r2, net.sf.saxon.expr.XPathContext context) {
            base.reportAmbiguity(item, r1, r2, context);
        }
        
        /// <summary>
        /// Gives the sequence-type notation for each node kind, and an empty string for any other
        /// kind value.
        /// </summary>
        public static string typeName(int type) {
            switch (type) {
                case net.sf.saxon.type.Type.DOCUMENT: {
                    return "document-node()";
                }

                case net.sf.saxon.type.Type.ELEMENT: {
                    return "element()";
                }

                case net.sf.saxon.type.Type.ATTRIBUTE: {
                    return "attribute()";
                }

                case net.sf.saxon.type.Type.TEXT: {
                    return "text()";
                }

                case net.sf.saxon.type.Type.COMMENT: {
                    return "comment()";
                }

                case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION: {
                    return "processing-instruction()";
                }

                case net.sf.saxon.type.Type.NAMESPACE: {
                    return "namespace-node()";
                }

                default: {
                    return "";
                }
            }
        }

        /// <summary>
        /// Needs no reference to the mode because the check it calls is static.
        /// </summary>
        private sealed class ReloadedTemplateChecker : Mode.RuleAction {
            
            internal ReloadedTemplateChecker() {
            }

		    public void processRule(net.sf.saxon.trans.rules.Rule r) {
                reportNotStreamableReloadedTemplate(r);
            }

        }

        /// <summary>
        /// Keeps the mode because reportNotStreamableTemplate may clear that mode's streamable
        /// flag.
        /// </summary>
        private sealed class StreamabilityChecker : Mode.RuleAction {
            private readonly ModeEE mode;

			internal StreamabilityChecker(ModeEE parent) {
				this.mode = parent;
			}
            
            public void processRule(net.sf.saxon.trans.rules.Rule r) {
                this.mode.reportNotStreamableTemplate(r);
            }

        }

        /// <summary>
        /// Inverts each rule whose template body has a consuming sweep.
        /// </summary>
        private sealed class ReloadedTemplateInverter : Mode.RuleAction {
            
            internal ReloadedTemplateInverter() {
            }

            public void processRule(net.sf.saxon.trans.rules.Rule r) {
                invertReloadedTemplate(r);
            }

		}

        /// <summary>
        /// A rule action that can be told the item type of the rules it will process.
        /// </summary>
        public interface RuleTypeAction : Mode.RuleAction
        {
            
            void setType(ItemType it);
        }

        /// <summary>
        /// Holds the optimization result attached to a rule chain by optimizeRuleChain.
        /// </summary>
        public class RuleChainOptimizationData : java.lang.Object {
            
            public RuleChainOptimizationData() {
            }
            
            /// <summary>
            /// Maps each kept precondition to the list of rules that share it.
            /// </summary>
            public Map preconditions;
			
            /// <summary>
            /// The characteristics found for the chain, each already given a slot number.
            /// </summary>
            public Set characteristics;
            
        }
    }
}
