/*
 * Selects the template rule for an item in a Mode, using extra indexes built over the rule chains
 * as well as the inherited chain search. optimizeRules runs once the rules are known: after the
 * base optimisation it builds a comparison-predicate index over the unnamed element chain and a
 * per-name one over the named element chains (both only for the unnamed mode), plus an
 * expression/value index for any mode. getRule then consults these structures and the ordinary
 * chains in a fixed sequence, passing the best rule found so far from each step to the next so
 * that rank comparison and ambiguity reporting span all sources. explainTemplateRules writes the
 * built indexes out next to the base explanation.
 */
using com.weldelia.ee.pattern;
using com.weldelia.ee.pattern.preconditions;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.trans {

    /// <summary>
    /// A Mode is a collection of Rules, together with indexing information to ensure rapid selection of
    /// the appropriate rule for any given element.
    /// </summary>
    /// <remarks>
    /// <para>This class is used in both the compilation phase (while building a stylesheet) and
    /// in the evaluation phase (while executing it).</para>
    /// </remarks>
    public class ModeExperimental : ModeEE {
        /// <summary>
        /// Comparison-predicate index over the unnamed element rule chain; set by optimizeRules
        /// only for the unnamed mode and when that optimisation is switched on, otherwise null.
        /// </summary>
        public ComparisonPredicateIndex comparisonPredicateIndex;
        /// <summary>
        /// Maps an element name fingerprint to the ComparisonPredicateIndex built from that name's
        /// rule chain; names whose index came out empty have no entry.
        /// </summary>
        public IntHashMap namedComparisonPredicateIndex;
        /// <summary>
        /// Two-level map from an indexed Expression to a map from a value Literal to the list of
        /// rules indexed under that pair; null unless optimizeRules built it.
        /// </summary>
        public HashMap elementRuleIndex;

        /// <summary>
        /// Create a Mode
        /// </summary>
        /// <param name="modeName">The name of the Mode to be created</param>
        /// <param name="compilerInfo">Info about the static context of compilation</param>
        public ModeExperimental(StructuredQName modeName, CompilerInfo compilerInfo)
            : base(modeName, compilerInfo)
        {
        }

        /// <summary>
        /// Puts every rule of the chain into a new ComparisonPredicateIndex and then lets the index
        /// optimise itself, so add must not be called on the result afterwards. With a null pattOpt
        /// the DITA flag and minimum-use count keep the index's own defaults.
        /// </summary>
        public virtual ComparisonPredicateIndex indexRulesComparisonPredicate(Rule chain, Rule genericChain, PatternOptimizationEE pattOpt)
        {
            List rules = listRules(chain);
            ComparisonPredicateIndex index = new ComparisonPredicateIndex();
            if (pattOpt != null) {

                index.setDita(pattOpt.isDITA());
                index.setMinRules(pattOpt.indexMinUses);
            }
            Iterator iterator = rules.iterator();
            while (iterator.hasNext()) {
                Rule r = (Rule)iterator.next();
                index.add(r);
            }


            index.optimize();
            return index;
        }

        /// <summary>
        /// Builds one index for each name key in chains, always without pattern options, and keeps
        /// only non-empty indexes. For example a chain whose rules yield a size of 0 leaves no
        /// entry, so getNamedComparisonPredicateIndex returns null for that name.
        /// </summary>
        public virtual IntHashMap indexRulesComparisonPredicate(IntHashMap chains, Rule genericChain)
        {
            IntHashMap indexes = new IntHashMap();
            IntIterator keys = chains.keyIterator();
            while (keys.hasNext()) {
                int key = keys.next();
                ComparisonPredicateIndex index = indexRulesComparisonPredicate((Rule)chains.get(key), genericChain, null);
                if (index.size() > 0) {
                    indexes.put(key, index);
                }

            }

            return indexes;
        }

        /// <summary>
        /// Only index definitions whose checkMode accepts this mode are offered to each rule's
        /// pattern adjunct. A rule with at least one indexation is filed under every (expression,
        /// value) pair it yields and may therefore sit in several lists. A rule with none is kept
        /// in indexableRules, which is only used here to order the filed lists and is not returned.
        /// </summary>
        public virtual HashMap indexRules(Rule chain, Rule genericChain)
        {
            List rules = listRules(chain);
            List genericRules = listRules(genericChain);

            List indexableRules = new ArrayList();
            HashMap index = new HashMap();

            ArrayList indexes = new ArrayList();

            Iterator iterator2 = patternOptimization.indexDefnList.iterator();
            while (iterator2.hasNext()) {
                IndexDefn ind = (IndexDefn)iterator2.next();
                if (ind.checkMode(this))
                    indexes.add(ind);

            }


            Iterator iterator = rules.iterator();
            while (iterator.hasNext()) {
                Rule rule = (Rule)iterator.next();
                PatternADJ pj = Adjunct.getPatternAdjunct(rule.getPattern());
                // A null or empty set means the pattern offered nothing to index on for these
                // definitions.
                Set indexations = pj.index(indexes);
                if (indexations != null && indexations.size() > 0) {
                    Iterator it = indexations.iterator();
                    while (it.hasNext()) {
                        IndexDefn.Indexation indexation = (IndexDefn.Indexation)it.next();
                        Expression expr = indexation.expr;
                        Expression value = indexation.value;
                        // use the expression to look up the value in the index
                        HashMap m = (HashMap)index.get(expr);

                        // Do we have an index for this expression?
                        if (m == null) {
                            // No, so add one
                            m = new HashMap();
                            index.put(expr, m);
                        }

                        // now see if this is the same value we already have
                        List list = (List)m.get(value);
                        if (list == null) {
                            list = new ArrayList();
                            m.put(value, list);
                        }
                        // Rules are appended in chain order; the ordering and deduplication pass
                        // below rearranges each list.
                        list.add(rule);
                    }


                } else {
                    // If we get here then there is no indexation for this rule, so we make
                    // an list of the leftover rules
                    indexableRules.add(rule);
                }
            }

            // let's order the indexable rules

            if (genericRules != null) {
                // Skipped when the generic chain is empty, in which case indexableRules stays in
                // chain order.
                indexableRules = orderRules(indexableRules, genericRules);
            }

            // We also need to order the rules in the sub indexes
            Iterator iter = index.keySet().iterator();
            while (iter.hasNext()) {
                Expression e = (Expression)iter.next();
                HashMap sub = (HashMap)index.get(e);
                Iterator iter2 = sub.keySet().iterator();
                while (iter2.hasNext()) {
                    Expression v = (Expression)iter2.next();
                    List ruleset = (List)sub.get(v);
                    // Each value's list is ordered against indexableRules and its duplicates
                    // removed, and the result is put back under the same key.
                    sub.put(v, deduplicateRules(orderRules(ruleset, indexableRules)));

                }
            }
            return index;
        }

        /// <summary>
        /// Calls with a minor context are first moved up the caller chain to the nearest
        /// XPathContextMajor. If neither elementRuleIndex nor comparisonPredicateIndex exists, or
        /// the item is not a node, the base implementation decides instead.
        /// </summary>
        public override Rule getRule(Item item, XPathContext context, Mode.RuleFilter filter)
        {
            while (!(context is XPathContextMajor)) {
                context = context.getCaller();
            }
            if (elementRuleIndex != null || this.comparisonPredicateIndex != null) {
                context = makeNewContextIfNeeded(context);
                RuleSearchState ruleSearchState = makeRuleSearchState();
                NodeInfo node = item as NodeInfo;
                if (node != null) {
                    // The search order below is: named comparison index, then the named chain only
                    // if that found nothing, then for elements the element index and the unnamed
                    // comparison index, then the unnamed chain and finally the generic chain.
                    Rule baseRule = getUnnamedNodeChain(node);
                    Rule currentRule = getNamedNodeChain(node, context);
                    ComparisonPredicateIndex currentIndex = getNamedComparisonPredicateIndex(node, context);
                    Rule bestRule = null;
                    if (currentIndex != null) {
                        // Passing null as the current best means any matching rule from this index
                        // is accepted as the starting candidate.
                        bestRule = getRuleFromComparisonPredicateIndex(node, context, null, currentIndex, (IndexMatcher)ruleSearchState, filter);
                    }
                    if (bestRule == null && currentRule != null) {
                        bestRule = searchRuleChain(node, context, bestRule, currentRule, ruleSearchState, filter);
                    }
                    // Kind 1 is an element node; the two unnamed-element indexes are only
                    // consulted for elements.
                    if (node.getNodeKind() == 1) {
                        if (elementRuleIndex != null) {
                            bestRule = getRuleFromIndex(node, context, bestRule, elementRuleIndex, ruleSearchState, filter);
                        }
                        if (this.comparisonPredicateIndex != null) {
                            bestRule = getRuleFromComparisonPredicateIndex(node, context, bestRule, comparisonPredicateIndex, (IndexMatcher)ruleSearchState, filter);
                        }
                    }
                    // A rule found through the named index, the named chain or the element indexes
                    // is carried into the search of the unnamed and generic chains.
                    if (baseRule != null) {
                        bestRule = searchRuleChain(node, context, bestRule, baseRule, ruleSearchState, filter);
                    }

                    if (genericRuleChain != null) {
                        bestRule = searchRuleChain(node, context, bestRule, genericRuleChain, ruleSearchState, filter);
                    }

                    return bestRule;
                }
            }
            // A null filter goes through the two-argument base overload, so no filter test is
            // made.
            return (filter == null) ? base.getRule(item, context) : base.getRule(item, context, filter);
        }

        /// <summary>
        /// When a comparison-predicate index exists the search state comes from it, which is what
        /// lets getRule cast the state to IndexMatcher; otherwise the base state is used.
        /// </summary>
        protected internal override RuleSearchState makeRuleSearchState()
        {
            if (this.comparisonPredicateIndex != null) {
                return this.comparisonPredicateIndex.makeRuleSearchState(this);
            }
            return base.makeRuleSearchState();
        }

        /// <summary>
        /// Fingerprinted nodes are looked up by fingerprint, and only element nodes get a result
        /// this way. Other nodes of kind 1 (element) or 2 (attribute) go to the name-based
        /// overload.
        /// </summary>
        public virtual ComparisonPredicateIndex getNamedComparisonPredicateIndex(NodeInfo node, XPathContext context)
        {
            if (node is FingerprintedNode) {
                if (node.getNodeKind() == 1) {
                    if (this.namedComparisonPredicateIndex == null) {
                        return null;
                    }
                    return (ComparisonPredicateIndex)this.namedComparisonPredicateIndex.get(((FingerprintedNode)node).getFingerprint());
                }
            } else {
                int kind = node.getNodeKind();
                if (kind == 1 || kind == 2) {
                    return getNamedComparisonPredicateIndex(context, node.getNodeKind(), node.getURI(), node.getLocalPart());
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a message to standard error and returns null, so nodes reaching this overload are
        /// searched without a named comparison index.
        /// </summary>
        public virtual ComparisonPredicateIndex getNamedComparisonPredicateIndex(XPathContext c, int kind, string uri, string local)
        {
            java.lang.System.err.println("Use of non-fingerprinted simple index");
            return null;
        }

        /// <summary>
        /// Pulls candidate rules from the matcher until it is exhausted. Null entries and rules
        /// refused by the filter are passed over, and lower-ranked rules are ignored. A strictly
        /// higher-ranked rule replaces the current best and is counted on the matcher.
        /// </summary>
        private Rule selectRule(Item item, XPathContext context, Rule bestRule, IndexMatcher matcher, Mode.RuleFilter filter)
        {
            ObjectValue n;
            while ((n = matcher.next()) != null) {
                Rule r = (Rule)n.getObject();
                if (r == null) {
                    continue;
                }
                if (filter != null && !filter.testRule(r)) {
                    continue;
                }
                int cmp = (bestRule == null) ? 1 : r.compareRank(bestRule);
                if (cmp < 0) {
                    continue;
                }
                if (cmp == 0) {
                    reportAmbiguity(item, bestRule, r, context);
                    // On equal rank the rule with the higher sequence wins, and on equal sequence
                    // the newer candidate wins. The search then goes on, since this source is
                    // not known to be ordered and a later rule may rank higher.
                    bestRule = ((bestRule.getSequence() <= r.getSequence()) ? r : bestRule);
                    continue;
                }
                bestRule = r;
                matcher.count();
            }
            return bestRule;
        }

        private Rule selectRule(Item item, XPathContext context, Rule bestRule, SequenceIterator iter, RuleSearchState ruleState, Mode.RuleFilter filter)
        {
            Item n;
            while ((n = iter.next()) != null) {
                Rule r = (Rule)((ObjectValue)n).getObject();
                if (r == null) {
                    continue;
                }
                if (filter != null && !filter.testRule(r)) {

                    continue;
                }
                int cmp = (bestRule == null) ? 1 : r.compareRank(bestRule);
                if (cmp < 0) {
                    continue;
                }
                if (cmp == 0) {
                    reportAmbiguity(item, bestRule, r, context);
                    bestRule = ((bestRule.getSequence() <= r.getSequence()) ? r : bestRule);
                    break;
                }
                bestRule = r;
                ruleState.count();
            }
            return bestRule;
        }

        /// <summary>
        /// For every indexed expression the item is made the context item of a fresh minor context
        /// and the expression is evaluated. Each resulting item is turned into a literal and used
        /// as the key into that expression's value map, so one rule list may be visited for each
        /// item in the result.
        /// </summary>
        protected internal virtual Rule getRuleFromIndex(Item item, XPathContext context, Rule bestRule, HashMap index, RuleSearchState ruleSearchState, Mode.RuleFilter filter)
        {
            Iterator iter = index.keySet().iterator();
            while (iter.hasNext()) {
                Expression expr = (Expression)iter.next();
                HashMap m = (HashMap)index.get(expr);

                // We need to find the value of expression expr with a bound context value of item
                // Create a context with item as the context item
                XPathContextMinor c2 = context.newMinorContext();
                ManualIterator mi = new ManualIterator(item);
                c2.setCurrentIterator(mi);
                SequenceIterator expIter = expr.iterate(c2);
                Item n = expIter.next();
                while (n != null) {
                    Literal l = Literal.makeLiteral(SequenceTool.toGroundedValue((Sequence)n));
                    // and see if it's in the index
                    List ruleset = (List)m.get(l);
                    if (ruleset != null) {
                        Iterator iterator = ruleset.iterator();
                        while (iterator.hasNext()) {
                            Rule rule = (Rule)iterator.next();
                            if (filter != null && !filter.testRule(rule)) {
                                continue;
                            }
                            // With no current best any rule counts as higher-ranked, so the first
                            // one whose pattern really matches becomes the best.
                            int cmp1 = ((bestRule == null) ? 1 : rule.compareRank(bestRule));
                            if (cmp1 < 0) {
                                // Stops at the first rule ranking below the current best, so later
                                // entries in this list are not examined.
                                break;
                            }
                            if (cmp1 == 0) {
                                // An equal-ranked rule only causes an ambiguity when its full
                                // pattern matches the item; then the later-sequence rule wins and
                                // the rest of this list is skipped.
                                if (ruleMatches(rule, item, (XPathContextMajor)context, ruleSearchState)) {
                                    reportAmbiguity(item, bestRule, rule, context);
                                    bestRule = ((bestRule.getSequence() <= rule.getSequence()) ? rule : bestRule);
                                    break;
                                }
                            } else if (cmp1 > 0 && ruleMatches(rule, item, (XPathContextMajor)context, ruleSearchState)) {
                                bestRule = rule;
                            }
                            // Reached for each rule that is tested but neither skipped by the
                            // filter nor ends the loop, whether or not it matched.
                            ruleSearchState.count();
                        }

                    }
                    // now try the next item in the evaluated expression
                    n = expIter.next();
                }
            }
            return bestRule;
        }

        protected internal virtual Rule getRuleFromComparisonPredicateIndex(Item item, XPathContext context, Rule bestRule, ComparisonPredicateIndex index, IndexMatcher ruleSearchState, Mode.RuleFilter filter)
        {
            // The index-backed search state must be prepared with the item and context before
            // selectRule draws candidates from it.
            ruleSearchState.prepareEval(item, context);
            return selectRule(item, context, bestRule, ruleSearchState, filter);
        }

        public override void optimizeRules()
        {
            // The base optimisation runs first, and the rule chains it leaves behind are what get
            // indexed here.
            base.optimizeRules();
            // Comparison-predicate indexes are only built for the unnamed mode, while the element
            // index below may be built for any mode.
            if (modeName.equals(Mode.UNNAMED_MODE_NAME)) {
                if (patternOptimization.isIndexComparisonPredicates() || patternOptimization.isDITA()) {
                    // Either setting enables the unnamed comparison index, and the pattern options
                    // are handed on so the DITA flag and minimum-use count reach it.
                    comparisonPredicateIndex = indexRulesComparisonPredicate(unnamedElementRuleChain, genericRuleChain, patternOptimization);
                }
                if (patternOptimization.isIndexComparisonPredicates()) {
                    namedComparisonPredicateIndex = indexRulesComparisonPredicate(namedElementRuleChains, genericRuleChain);
                }
            }

            if (patternOptimization.isUseIndexRules() || patternOptimization.isDITA2()) {
                // Replaces any element index built earlier, because optimizeRules builds it again
                // from the current chains.
                elementRuleIndex = indexRules(unnamedElementRuleChain, genericRuleChain);
            }
        }

        public override Rule getRule(Item item, XPathContext context)
        {
            return getRule(item, context, null);
        }

        /// <summary>
        /// Writes one elementRuleIndex element per indexed expression, containing a value element
        /// with its rule count for each key and a rule element giving the match pattern and source
        /// location of each rule. The comparison index explains itself afterwards, and the base
        /// explanation always comes last.
        /// </summary>
        public override void explainTemplateRules(ExpressionPresenter @out)
        {
            if (elementRuleIndex != null && elementRuleIndex.size() > 0) {
                @out.startElement("elementRuleIndexes");
                Iterator it1 = elementRuleIndex.keySet().iterator();
                while (it1.hasNext()) {
                    Expression expr1 = (Expression)it1.next();
                    @out.startElement("elementRuleIndex");
                    @out.emitAttribute("expr", expr1.toString());
                    HashMap h = (HashMap)elementRuleIndex.get(expr1);
                    Iterator it2 = h.keySet().iterator();
                    while (it2.hasNext()) {
                        Expression v = (Expression)it2.next();
                        @out.startElement("value");
                        @out.emitAttribute("value", v.toString());
                        @out.emitAttribute("n.rules", "" + ((List)h.get(v)).size());
                        Iterator iter = ((List)h.get(v)).iterator();
                        while (iter.hasNext()) {
                            Rule r = (Rule)iter.next();
                            @out.startElement("rule");
                            @out.emitAttribute("match", r.getPattern().toString());
                            TemplateRule tr = (TemplateRule)r.getAction();
                            // The cast assumes every rule in the index carries a TemplateRule as
                            // its action.
                            @out.emitAttribute("loc", tr.getSystemId() + "#" + tr.getLineNumber());
                            @out.endElement();
                        }
                        @out.endElement();
                    }

                    @out.endElement();
                }

                @out.endElement();
            }

            if (this.comparisonPredicateIndex != null) {
                this.comparisonPredicateIndex.explain(@out);
            }
            base.explainTemplateRules(@out);
        }
    }

}
