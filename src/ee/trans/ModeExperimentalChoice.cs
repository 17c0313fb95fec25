/*
 * Selects template rules for nodes by node kind through precomputed CombinedChoice objects when
 * WhichOf expressions are on, and otherwise falls back to the base mode's rule lookup.
 * optimizeRules must run first: it optimizes each rule chain, then, if WhichOf expressions are
 * enabled, builds one CombinedChoice per node kind and, for elements and attributes, one per name
 * fingerprint, and sets useWhichOf. getRule then dispatches on node kind, trying the per-name map
 * before the unnamed choice. Other helpers turn rule patterns into WhichOf branches, collect
 * variable references, assign slot numbers, and walk every combined choice for explain output.
 */
using System;
using com.weldelia.ee.expr;
using com.weldelia.ee.optim;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using net.sf.saxon.z;
using Type = net.sf.saxon.type.Type;

namespace com.weldelia.ee.trans
{
	public partial class ModeExperimentalChoice:ModeExperimental
	{
		public Configuration configuration;

		/// <summary>Combined decision choices</summary>
		
		public CombinedChoice unnamedElementCombined;
		
		/// <summary>
		/// Keyed by the same int keys as namedElementRuleChains; getChoiceSet looks an entry up by
		/// the node's name fingerprint, and unnamedElementCombined is used when no entry exists.
		/// </summary>
		public IntHashMap namedElementCombined;

		public CombinedChoice unnamedAttributeCombined;
		
		/// <summary>
		/// Keyed like namedAttributeRuleChains; unlike the element map, these entries are built
		/// without the generic rule chain.
		/// </summary>
		public IntHashMap namedAttributeCombined;

		public CombinedChoice documentCombined;
		
		public CombinedChoice textCombined;
		
		public CombinedChoice commentCombined;
		
		public CombinedChoice processingInstructionCombined;
		
		public CombinedChoice namespaceCombined;

		
		/// <summary>
		/// Built from the generic rule chain alone; the generic chain is also folded into the
		/// element, text, comment and processing-instruction choices, but not into the document,
		/// attribute or namespace choices.
		/// </summary>
		public CombinedChoice genericCombined;
		
		public CombinedChoice atomicValueCombined;
		
		public CombinedChoice functionItemCombined;

		/// <summary>
		/// Should <code>WhichOf</code> expression be used</summary>
		
		public bool useWhichOf = false;
		
		/// <summary>Construct a Mode</summary>
				
		public ModeExperimentalChoice(int usage, StructuredQName modeName, CompilerInfo info) : base(modeName, info)
		{
		}


		/// <summary>
		/// Builds one branch per rule, in the iterator's order, so branch i belongs to rule i: a
		/// boolean-expression pattern yields a copy of its expression, a universal pattern yields
		/// literal true, and any other pattern yields a null entry that still holds its position.
		/// </summary>
		public virtual WhichOf makeWhich(List rules, int type, int fingerprint)
		{
			ArrayList actions = new ArrayList();
			Iterator ruleIter = rules.iterator();
			while (ruleIter.hasNext())
			{
				Rule r = (Rule)ruleIter.next();
				Expression action = null;
				Pattern p = r.getPattern();
				if (p is BooleanExpressionPattern)
				{
					// A fresh RebindingMap gives a copy that does not share the pattern's own
					// expression tree.
					action = ((BooleanExpressionPattern)p).getExpression().copy(new RebindingMap());
					// A let expression at the root of the copy is given slot 0.
					if (action is LetExpression)
						((LetExpression)action).setSlotNumber(0);
				}
				else if (p is UniversalPattern)
				{
					action = Literal.makeLiteral(BooleanValue.TRUE);
				}

				actions.add(action);
			}
			WhichOf ifit = new WhichOf((Expression[])actions.toArray(new Expression[0]));
			return ifit;
		}
		

		/// <summary>
		/// Get the variable references from the arguments
		/// of functions
		/// </summary>
		
		public virtual void  getVariables(List global, List local, Expression e)
		{
			// A null expression adds nothing, so the recursion below may pass null children.
			if (e != null)
			{
				if (e is GlobalVariableReference && !global.contains(e.getLocation()))
				{
					global.add((GlobalVariableReference) e);
				}
				else if (e is LocalVariableReference && !local.contains(e.getLocation()))
				{
					local.add((LocalVariableReference) e);
				}
				else if ((e.operands()) != null)
				{
					Iterator iter = e.operands().iterator();
					while (iter.hasNext())
					{ // For each operand
						Operand o = (Operand)iter.next();
						if (o.getChildExpression() == null)
						{
							// A null child is reported on standard error; the recursive call that
							// follows returns at once for it.
							java.lang.System.err.println(("null operand of: " + e.ToString()));
						}
						getVariables(global, local, o.getChildExpression());
					}
				}
			}
		}

		/// <summary>
		/// Precondition: every global reference's symbolic name and every local variable or
		/// assignation QName must be present in the maps, since a missing key yields null and the
		/// unboxing call then fails. The same expression object is always returned, with each
		/// operand set to the result of the recursion.
		/// </summary>
		public virtual Expression allocateVariableSlots(HashMap/*<SymbolicName, Integer>*/ global_slots, HashMap/*<StructuredQName, Integer>*/ local_slots, Expression e)
		{
			if (e != null)
			{
				if (e is GlobalVariableReference)
				{
					GlobalVariableReference g = (GlobalVariableReference)e;
					g.setBindingSlot(((java.lang.Integer)global_slots.get(g.getSymbolicName())).intValue());
					return e;
				}
				else if (e is LocalVariableReference)
				{
					LocalVariableReference l = (LocalVariableReference)e;
					l.setSlotNumber(((java.lang.Integer)local_slots.get(l.getBinding().getVariableQName())).intValue());
					return e;
				}
				else if (e is Assignation)
				{
					Assignation l = (Assignation)e;
					// The binding expression takes its own slot from the map before its operands,
					// including references to it, are visited.
					l.setSlotNumber(((java.lang.Integer)local_slots.get(l.getVariableQName())).intValue());
					Iterator iter = e.operands().iterator();
					while (iter.hasNext())
					{ // For each operand
						Operand o = (Operand)iter.next();
						Expression actual = allocateVariableSlots(global_slots, local_slots, o.getChildExpression());
						o.setChildExpression(actual);
					}
					return e;
				}
				else if ((e.operands()) != null)
				{
					Iterator iter = e.operands().iterator();
					while (iter.hasNext())
					{ // For each operand
						Operand o = (Operand)iter.next();
						Expression actual = allocateVariableSlots(global_slots, local_slots, o.getChildExpression());
						o.setChildExpression(actual);
					}
				}
			}
			return e;
		}
		
		public override Rule getRule(Item item, int min, int max, XPathContext context)
		{
			// Only nodes use the combined choices; atomic values and function items, and every
			// item while useWhichOf is false, go to the base lookup.
			if (useWhichOf && (item is NodeInfo))
			{
				NodeInfo node = (NodeInfo) item;
				return getChoice(node, min, max, context);
			}
			else
			{
				return base.getRule(item, min, max, context);
			}
		}

		
		/// <summary>
		/// Each of the three dispatchers below routes on node kind to the matching combined choice
		/// and throws an AssertionError for any other kind; they differ only in the extra arguments
		/// passed on.
		/// </summary>
		public virtual Rule getChoice(NodeInfo node, XPathContext context)
		{
			switch (node.getNodeKind())
			{
				
				case Type.DOCUMENT: 
					return getChoice(node, documentCombined, context);
				
				case Type.ELEMENT: 
					// Elements and attributes try the per-name map first and fall back to the
					// unnamed choice.
					return getChoice(node, namedElementCombined, unnamedElementCombined, context);
				
				case Type.ATTRIBUTE: 
					return getChoice(node, namedAttributeCombined, unnamedAttributeCombined, context);
				
				case Type.TEXT: 
					return getChoice(node, textCombined, context);
				
				case Type.COMMENT: 
					return getChoice(node, commentCombined, context);
				
				case Type.PROCESSING_INSTRUCTION: 
					return getChoice(node, processingInstructionCombined, context);
				
				case Type.NAMESPACE: 
					return getChoice(node, namespaceCombined, context);
				
				default: 
					System.String msg = "Unknown node kind";
					throw new java.lang.AssertionError(msg);
				
			}
		}
		
		/// <summary>
		/// The current rule is passed on so the CombinedChoice can choose relative to it.
		/// </summary>
		public virtual Rule getChoice(NodeInfo node, Rule currentRule, XPathContext context)
		{
			switch (node.getNodeKind())
			{
				
				case Type.DOCUMENT: 
					return getChoice(node, documentCombined, currentRule, context);
				
				case Type.ELEMENT: 
					return getChoice(node, namedElementCombined, unnamedElementCombined, currentRule, context);
				
				case Type.ATTRIBUTE: 
					return getChoice(node, namedAttributeCombined, unnamedAttributeCombined, currentRule, context);
				
				case Type.TEXT: 
					return getChoice(node, textCombined, currentRule, context);
				
				case Type.COMMENT: 
					return getChoice(node, commentCombined, currentRule, context);
				
				case Type.PROCESSING_INSTRUCTION: 
					return getChoice(node, processingInstructionCombined, currentRule, context);
				
				case Type.NAMESPACE: 
					return getChoice(node, namespaceCombined, currentRule, context);
				
				default: 
					System.String msg = "Unknown node kind";
					throw new java.lang.AssertionError(msg);
				
			}
		}
		
		/// <summary>
		/// The min and max values are passed unchanged to CombinedChoice.getChoice.
		/// </summary>
		public virtual Rule getChoice(NodeInfo node, int min, int max, XPathContext context)
		{
			switch (node.getNodeKind())
			{
				
				case Type.DOCUMENT: 
					return getChoice(node, documentCombined, min, max, context);
				
				case Type.ELEMENT: 
					return getChoice(node, namedElementCombined, unnamedElementCombined, min, max, context);
				
				case Type.ATTRIBUTE: 
					return getChoice(node, namedAttributeCombined, unnamedAttributeCombined, min, max, context);
				
				case Type.TEXT: 
					return getChoice(node, textCombined, min, max, context);
				
				case Type.COMMENT: 
					return getChoice(node, commentCombined, min, max, context);
				
				case Type.PROCESSING_INSTRUCTION: 
					return getChoice(node, processingInstructionCombined, min, max, context);
				
				case Type.NAMESPACE: 
					return getChoice(node, namespaceCombined, min, max, context);
				
				default: 
					System.String msg = "Unknown node kind";
					throw new java.lang.AssertionError(msg);
				
			}
		}
		
		/// <summary>
		/// Returns null when no combined choice was built for this kind, for example before
		/// optimizeRules has set it up.
		/// </summary>
		public virtual Rule getChoice(NodeInfo node, CombinedChoice choices, XPathContext context)
		{
			Rule result = null;
			if (choices != null)
			{
				result = choices.getChoice(node, context);
			}
			return result;
		}
		
		/// <summary>
		/// A null from getChoiceSet covers a missing, empty or non-matching map; in each case the
		/// unnamed choice decides.
		/// </summary>
		public virtual Rule getChoice(NodeInfo node, IntHashMap named, CombinedChoice unnamed, XPathContext context)
		{
			CombinedChoice choice = getChoiceSet(node, named);
			if (choice != null)
			{
				return getChoice(node, choice, context);
			}
			else
			{
				return getChoice(node, unnamed, context);
			}
		}
		
		public virtual Rule getChoice(NodeInfo node, CombinedChoice choices, Rule currentRule, XPathContext context)
		{
			Rule result = null;
			if (choices != null)
			{
				result = choices.getChoice(node, currentRule, context);
			}
			return result;
		}
		
		public virtual Rule getChoice(NodeInfo node, IntHashMap named, CombinedChoice unnamed, Rule currentRule, XPathContext context)
		{
			CombinedChoice choice = getChoiceSet(node, named);
			if (choice != null)
			{
				return getChoice(node, choice, currentRule, context);
			}
			else
			{
				return getChoice(node, unnamed, currentRule, context);
			}
		}
		
		public virtual Rule getChoice(NodeInfo node, CombinedChoice choices, int min, int max, XPathContext context)
		{
			Rule result = null;
			if (choices != null)
			{
				result = choices.getChoice(node, min, max, context);
			}
			return result;
		}

		public virtual Rule getChoice(NodeInfo node, IntHashMap named, CombinedChoice unnamed, int min, int max, XPathContext context)
		{
			CombinedChoice choice = getChoiceSet(node, named);
			if (choice != null)
			{
				return getChoice(node, choice, min, max, context);
			}
			else
			{
				return getChoice(node, unnamed, min, max, context);
			}
		}
		
		public virtual CombinedChoice getChoiceSet(NodeInfo node, IntHashMap choices)
		{
			// An empty or null map returns null before any fingerprint is computed, so no
			// name-pool entry is allocated for it.
			if ((choices != null) && (choices.size() > 0))
			{
				int fingerprint;
				if (node is FingerprintedNode)
				{
					fingerprint = ((FingerprintedNode)node).getFingerprint();
				}
				else
				{
					// Without a stored fingerprint the name is allocated in the configuration's
					// name pool, and FP_MASK keeps only the fingerprint bits of the returned name
					// code, the form used as map keys.
					NamePool pool = node.getTreeInfo().getConfiguration().getNamePool();
					fingerprint = pool.allocate(node.getPrefix(), node.getURI(), node.getLocalPart()) & NamePool.FP_MASK;
				}
				return (CombinedChoice)choices.get(fingerprint);
			}
			else
			{
				return null;
			}
		}

		public override void optimizeRules()
		{
			// Preconditions are computed before the chains are indexed or optimized, and the
			// combined choices are built last, from the optimized chains.
			if (patternOptimization.isPreconditions() || patternOptimization.isUseRewrites())
			{
				computePreconditions();
			}
			if (patternOptimization.isUseIndexRules())
			{
				elementRuleIndex = indexRules(unnamedElementRuleChain, genericRuleChain);
			}
			if (patternOptimization.isUseRuleOptimization())
			{
				optimizeRules(documentRuleChain, Type.DOCUMENT);
				optimizeRules(unnamedElementRuleChain, Type.ELEMENT);
				
				optimizeRules(namedElementRuleChains);
				optimizeRules(unnamedAttributeRuleChain, Type.ATTRIBUTE);
				
				optimizeRules(namedAttributeRuleChains);
				optimizeRules(textRuleChain, Type.TEXT);
				optimizeRules(commentRuleChain, Type.COMMENT);
				
				optimizeRules(processingInstructionRuleChain, Type.PROCESSING_INSTRUCTION);
				optimizeRules(namespaceRuleChain, Type.NAMESPACE);
				optimizeRules(genericRuleChain, 0);
				
				// useWhichOf can only become true when rule optimization is also enabled, because
				// this assignment is inside that branch.
				useWhichOf = patternOptimization.isUseWhichOfExpressions();
				if (useWhichOf)
				{
					documentCombined = new CombinedChoice(this, documentRuleChain, Type.DOCUMENT);
					
					unnamedElementCombined = new CombinedChoice(this, unnamedElementRuleChain, genericRuleChain, Type.ELEMENT);
					namedElementCombined = makeCombined(namedElementRuleChains, unnamedElementRuleChain, genericRuleChain, Type.ELEMENT);
					
					unnamedAttributeCombined = new CombinedChoice(this, unnamedAttributeRuleChain, Type.ATTRIBUTE);
					namedAttributeCombined = makeCombined(namedAttributeRuleChains, unnamedAttributeRuleChain, Type.ATTRIBUTE);
					
					textCombined = new CombinedChoice(this, textRuleChain, genericRuleChain, Type.TEXT);
					commentCombined = new CombinedChoice(this, commentRuleChain, genericRuleChain, Type.COMMENT);
					processingInstructionCombined = new CombinedChoice(this, processingInstructionRuleChain, genericRuleChain, Type.PROCESSING_INSTRUCTION);
					
					namespaceCombined = new CombinedChoice(this, namespaceRuleChain, Type.NAMESPACE);
					genericCombined = new CombinedChoice(this, genericRuleChain, 0);
					
					// Of the combined choices built here, only the unnamed element one has
					// findPreconditions called on it.
					unnamedElementCombined.findPreconditions(patternOptimization);
				}
			}
		}

		/// <summary>
		/// Builds a new map with one CombinedChoice per key of chains, each combining that key's
		/// chain with the unnamed and generic chains; the key is also passed to the CombinedChoice.
		/// </summary>
		public virtual IntHashMap makeCombined(IntHashMap chains, Rule unnamed, Rule generic, int type)
		{
			IntHashMap map = new IntHashMap();
			IntIterator iter = chains.keyIterator();
			while (iter.hasNext())
			{
				int key = iter.next();
				map.put(key, new CombinedChoice(this, (Rule)chains.get(key), unnamed, generic, type, key));
			}
			return map;
		}

		/// <summary>
		/// Same as above but without a generic chain, as used for attributes.
		/// </summary>
		public virtual IntHashMap makeCombined(IntHashMap chains, Rule unnamed, int type)
		{
			IntHashMap map = new IntHashMap();
			IntIterator iter = chains.keyIterator();
			while (iter.hasNext())
			{
				int key = iter.next();
				map.put(key, new CombinedChoice(this, (Rule)chains.get(key), unnamed, type, key));
			}
			return map;
		}

		public virtual void processCombinedChoice(CombinedChoice r, ChoiceAction action, SimpleMode.RuleGroupAction group)
		{
			// Null or empty choices produce no group start or end, so explain output has no empty
			// groups.
			if ((r != null) && (r.size() > 0))
			{
				if (group != null)
				{
					group.start();
				}
				action.processRule(r);
				if (group != null)
				{
					group.end();
				}
			}
		}

		/// <summary>
		/// Brackets the whole map in one group and each key in an inner group started with that
		/// key.
		/// </summary>
		public virtual void processCombinedChoices(IntHashMap chains, ChoiceAction action, SimpleMode.RuleGroupAction group)
		{
			if ((chains != null) && (chains.size() > 0))
			{
				if (group != null)
				{
					group.start();
				}
				IntIterator iter = chains.keyIterator();
				while (iter.hasNext())
				{
					int key = iter.next();
					if (group != null)
					{
						group.start(key);
					}
					CombinedChoice chain = (CombinedChoice)chains.get(key);
					// A null group is passed so the inner call adds no second bracket around the
					// per-key group already started above.
					processCombinedChoice(chain, action, null);
					if (group != null)
					{
						group.end();
					}
				}
				if (group != null)
				{
					group.end();
				}
			}
		}

		/// <summary>
		/// Visits the choices in a fixed order, passing a label for each to setGroup;
		/// genericCombined is not part of this walk.
		/// </summary>
		public virtual void processRules(ChoiceAction action, SimpleMode.RuleGroupAction group)
		{
			processCombinedChoice(documentCombined, action, setGroup(group, "document-node()"));
			processCombinedChoice(unnamedElementCombined, action, setGroup(group, "element()"));
			processCombinedChoices(namedElementCombined, action, setGroup(group, "namedElements"));
			processCombinedChoice(unnamedAttributeCombined, action, setGroup(group, "attribute()"));
			processCombinedChoices(namedAttributeCombined, action, setGroup(group, "namedAttributes"));
			processCombinedChoice(textCombined, action, setGroup(group, "text()"));
			processCombinedChoice(commentCombined, action, setGroup(group, "comment()"));
			processCombinedChoice(processingInstructionCombined, action, setGroup(group, "processing-instruction()"));
			processCombinedChoice(namespaceCombined, action, setGroup(group, "namespace()"));
		}
		
		public override void  explain(ExpressionPresenter @out)
		{
			ExplainGroupAction group = new ExplainGroupAction(this, @out);
			ExplainChoiceAction action = new ExplainChoiceAction(this, @out);
			// An XPathException raised while walking the choices ends the listing with no error
			// reported, so the output may stop part way.
			try
			{
				processRules(action, group);
			}
			catch (XPathException e)
			{
				/* ignore error */
			}
		}

		/// <summary>
		/// Callback run once for each non-empty CombinedChoice visited by processRules.
		/// </summary>
		public interface ChoiceAction
		{
			void  processRule(CombinedChoice cc);
		}
	}
}
