/*
 * Evaluates a fixed set of indexed preconditions against an item while rules in a SimpleMode are
 * searched, and caches each condition's result until the next reset. The constructor that takes
 * RealPreconditions turns each Condition into a ConditionState at that condition's index, then
 * calls reset to size the cache and the counters. Callers pass an index array to the public check.
 * It evaluates each listed condition in order, or reuses its cached result, and stops at the first
 * false. Token conditions from one tokenizer share a TokenizedValues set, so the tokenizer runs at
 * most once per reset and each token state only tests membership. Per-index success and failure
 * counts feed getStats.
 */
using InnerClassAttribute = IKVM.Attributes.InnerClassAttribute;
using Modifiers = IKVM.Attributes.Modifiers;
using LineNumberTableAttribute = IKVM.Attributes.LineNumberTableAttribute;
using SourceFileAttribute = IKVM.Attributes.SourceFileAttribute;
using SignatureAttribute = IKVM.Attributes.SignatureAttribute;
using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.pattern.preconditions
{

    /// <summary>
    /// Extends the rule search state with the precondition cache. reset clears everything, while
    /// resetBasic clears only the base state and allTrue.
    /// </summary>
    public class Matcher : net.sf.saxon.trans.rules.RuleSearchState
    {
        [LineNumberTable(new byte[] { 159, 183, 233, 53, 231, 70, 108, 236, 69 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Matcher(net.sf.saxon.trans.SimpleMode mode) : base(mode)
        {
            debug = false;
            succeedCount = new int[0];
            failCount = new int[0];
        }
        
        /// <summary>
        /// Places one state at the index each condition carries, and any other Condition kind adds
        /// nothing. An ExpressionCondition fills one slot. A TokenizedCondition fills one slot per
        /// token, and all of those states are bound to the TokenizedValues chosen by
        /// tokenizerIndex, which must already exist in tokenizedValues.
        /// </summary>
        [LineNumberTable(new byte[] { 126, 104, 103, 121, 112, 103, 127, 6, 191, 28, 107, 130 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void makeConditionStates(Condition c)
        {
            if (c is ExpressionCondition)
            {
                ExpressionCondition expC = (ExpressionCondition)c;
                conditions[expC.index] = new ExpressionConditionState(this, expC.expression);
            }
            else if (c is TokenizedCondition)
            {
                TokenizedCondition tokC = (TokenizedCondition)c;
                // indicies maps each token expression to its slot in conditions.
                java.util.Iterator keys = (java.util.Iterator)tokC.indicies.keySet().iterator();

                while (keys.hasNext())
                {
                    net.sf.saxon.expr.Expression tok = (net.sf.saxon.expr.Expression)keys.next();
                    // Several tokens can share one TokenizedValues entry, selected by
                    // tokenizerIndex. The value is split once, and each token's state then tests
                    // membership in that shared set. The map is keyed by the expressions, each
                    // cast to StringLiteral for the token text.
                    conditions[((java.lang.Integer)tokC.indicies.get(tok)).intValue()] = new TokenizingConditionState(this, tokC.collect, tokenizedValues[tokC.tokenizerIndex], ((net.sf.saxon.expr.StringLiteral)tok).getStringValue());
                }
            }
        }
        
        [LineNumberTable(new byte[] { 109, 104, 117, 39, 166, 108, 108, 108, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void reset()
        {
            int count = conditions.Length;
            Matcher.TokenizedValues[] tokVal = tokenizedValues;
            int tokValLength = tokVal.Length;

            for (int tokValIndex = 0; tokValIndex < tokValLength; tokValIndex++)
            {
                Matcher.TokenizedValues t = tokVal[tokValIndex];
                t.reset();
            }

            // A null entry means the condition has not been evaluated since this reset.
            indexedState = new java.lang.Boolean[count];
            succeedCount = new int[count];
            failCount = new int[count];
            resetBasic();
        }
        
        [LineNumberTable(new byte[] { 120, 102, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void resetBasic()
        {
            base.resetBasic();
            allTrue = 0;
        }
        
        [LineNumberTable(new byte[] { 160, 94, 102, 112, 63, 3, 166 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getCount(int[] counts)
        {
            string @string = "";
            int[] array = counts;
            int length = array.Length;

            for (int index = 0; index < length; index++)
            {
                int count = array[index];
                @string = new java.lang.StringBuilder().append((object)@string).append(count).append(" ").toString();
            }

            return @string;
        }
        
        [LineNumberTable(new byte[] { 160, 111, 105, 105, 99, 110, 104, 127, 26, 139, 104, 159, 26, 104, 147, 145 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool check(int exprIndex, net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context)
        {
            java.lang.Boolean lookup = indexedState[exprIndex];
            ConditionState state = conditions[exprIndex];
            
            if (lookup == null)
            {
                lookup = java.lang.Boolean.valueOf(state.check(item, context));

                if (debug)
                {
                    java.lang.System.err.println(new java.lang.StringBuilder().append((object)"***********set ").append((object)lookup).append((object)" for ").append((object)state.show()).toString());
                }

                indexedState[exprIndex] = lookup;
            }
            else if (debug)
            {
                java.lang.System.err.println(new java.lang.StringBuilder().append((object)"***************************found ").append((object)lookup).append((object)" for ").append((object)state.show()).toString());
            }

            bool result = lookup.booleanValue();

            if (result)
            {
                succeedCount[exprIndex]++;
            }
            else
            {
                failCount[exprIndex]++;
            }

            return result;
        }
        
        /// <summary>
        /// Sizes conditions by rawConditionSize, the number of slots for all condition states, and
        /// tokenizedValues by conditionSize, one shared set per tokenizer index. The sets are
        /// created before makeConditionStates because token states bind to them when they are made.
        /// </summary>
        [LineNumberTable(new byte[] { 94, 233, 159, 142, 231, 70, 108, 236, 160, 108, 103, 103, 108, 108, 102, 46, 166, 127, 10, 104, 98, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Matcher(RealPreconditions p, net.sf.saxon.trans.SimpleMode mode) : base(mode)
        {
            debug = false;
            succeedCount = new int[0];
            failCount = new int[0];
            int rawSize = p.rawConditionSize;
            int tokSize = p.conditionSize;
            conditions = new ConditionState[rawSize];
            tokenizedValues = new Matcher.TokenizedValues[tokSize];
            int i = 0;

            while (i < tokSize)
            {
                tokenizedValues[i] = new Matcher.TokenizedValues(this);
                i++;
            }

            java.util.Iterator conditionIterator = (java.util.Iterator)p.conditions.values().iterator();

            while (conditionIterator.hasNext())
            {
                Condition c = (Condition)conditionIterator.next();
                makeConditionStates(c);
            }

            // Sizes indexedState and the counters to match conditions; until this runs, check has
            // no cache to read.
            reset();
        }
        
        [LineNumberTable(196)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string getStats()
        {
            // Reports the base state's call count, then the per-index success and failure lists.
            return new java.lang.StringBuilder().append("Calls: ").append(calls).append("\nSuccess: ").append((object)getCount(succeedCount)).append("\nFailure: ").append((object)getCount(failCount)).toString();
        }
        
        [LineNumberTable(200)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string getSuccess()
        {
            return getCount(succeedCount);
        }
        
        [LineNumberTable(204)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string getFailure()
        {
            return getCount(failCount);
        }
        
        [LineNumberTable(new byte[] { 160, 141, 99, 111, 107, 2, 230, 69, 110, 98 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool check(int[] exprIndexes, net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context)
        {
            if (exprIndexes != null)
            {
                int[] indexArray = exprIndexes;
                int iB = indexArray.Length;

                for (int i = 0; i < iB; i++)
                {
                    int ii = indexArray[i];

                    if (!check(ii, item, context))
                    {
                        return false;
                    }
                }

                allTrue++;
                return true;
            }

            return true;
        }
        
        [LineNumberTable(new byte[] { 160, 153, 255, 13, 71 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void otherProperties(net.sf.saxon.trace.ExpressionPresenter @out)
        {
            // Emits the number of fully passing index lists since the last resetBasic as the
            // allTrue attribute.
            @out.emitAttribute("allTrue", new java.lang.StringBuilder().append((object)"").append(allTrue).toString());
        }

        [InnerClass(null, Modifiers.Private)]
        [SourceFile("Matcher.java")]
        [Implements(new string[] { "com.weldelia.ee.pattern.preconditions.ConditionState" })]
        [Modifiers(Modifiers.Synchronized)]
        internal sealed class ExpressionConditionState : java.lang.Object, ConditionState
        {
            [LineNumberTable(new byte[] { 22, 111, 103 })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal ExpressionConditionState(Matcher __dummy, net.sf.saxon.expr.Expression expression)
            {
                this.outer = __dummy;
                this.expression = expression;
            }
            
            [LineNumberTable(new byte[] { 28, 104, 109, 130, 103, 103, 103, 158 })]
            [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool check(net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context)
            {
                if (expression != null)
                {
                    if (expression is net.sf.saxon.expr.StringLiteral)
                    {
                        return false;
                    }

                    net.sf.saxon.expr.XPathContextMinor minor = context.newMinorContext();
                    net.sf.saxon.tree.iter.ManualIterator manualItem = new net.sf.saxon.tree.iter.ManualIterator(item);
                    minor.setCurrentIterator(manualItem);
                    return expression.effectiveBooleanValue(minor);
                }

                return true;
            }
            
            [LineNumberTable(91)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string show()
            {
                return expression.toString();
            }
            
            internal net.sf.saxon.expr.Expression expression;
            
            [Modifiers(Modifiers.Synthetic | Modifiers.Final)]
            internal Matcher outer;
        }

        [InnerClass(null, Modifiers.Private)]
        [SourceFile("Matcher.java")]
        [Modifiers(Modifiers.Synchronized)]
        internal sealed class TokenizedValues : java.lang.Object
        {
            [Signature("Ljava/util/Set<Ljava/lang/String;>;")]
            internal java.util.Set values;

            public bool processed;

            [LineNumberTable(new byte[] { 2, 15, 167, 104 })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal TokenizedValues(Matcher __dummy)
            {
                this.outer = __dummy;
                processed = false;
                reset();
            }
            
            [LineNumberTable(new byte[] { 11, 103, 107 })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void reset()
            {
                processed = false;
                values = new java.util.HashSet();
            }
            
            [LineNumberTable(new byte[] { 7, 109 })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void add(string strValue)
            {
                values.add(strValue);
            }
            
            [Modifiers(Modifiers.Synthetic | Modifiers.Final)]
            internal Matcher outer;
        }

        [InnerClass(null, Modifiers.Private)]
        [SourceFile("Matcher.java")]
        [Implements(new string[] { "com.weldelia.ee.pattern.preconditions.ConditionState" })]
        [Modifiers(Modifiers.Synchronized)]
        internal sealed class TokenizingConditionState : java.lang.Object, ConditionState
        {
            [LineNumberTable(new byte[] { 53, 111, 103, 103, 104 })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal TokenizingConditionState(Matcher __dummy, net.sf.saxon.expr.Expression tokenizer, Matcher.TokenizedValues values, string token)
            {
                this.outer = __dummy;
                this.tokenizer = tokenizer;
                this.values = values;
                this.token = token;
            }
            
            [LineNumberTable(new byte[] { 60, 112, 103, 103, 103, 109, 107, 103, 99, 104, 110, 141, 103, 130, 140 })]
            [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool check(net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context)
            {
                if (!values.processed)
                {
                    net.sf.saxon.expr.XPathContextMinor minor = context.newMinorContext();
                    net.sf.saxon.tree.iter.ManualIterator manualItem = new net.sf.saxon.tree.iter.ManualIterator(item);
                    minor.setCurrentIterator(manualItem);
                    net.sf.saxon.om.SequenceIterator tokens = tokenizer.iterate(minor);

                    // A null or empty iterator leaves the set empty, but the set is still marked
                    // processed below.
                    if (tokens != null && !(tokens is net.sf.saxon.tree.iter.EmptyIterator))
                    {
                        net.sf.saxon.om.Item tok = tokens.next();

                        while (tok != null)
                        {
                            string tokStr = tok.getStringValue();

                            if (!"".Equals(tokStr))
                            {
                                values.add(tokStr);
                            }

                            tok = tokens.next();
                        }
                    }

                    values.processed = true;
                }

                return values.values.contains(token);
            }
            
            public string show()
            {
                return token;
            }
            
            internal string token;
            
            internal net.sf.saxon.expr.Expression tokenizer;
            
            internal Matcher.TokenizedValues values;
            
            [Modifiers(Modifiers.Synthetic | Modifiers.Final)]
            internal Matcher outer;
        }
        
        /// <summary>
        /// When true, the private check prints each fresh or cached result to standard error.
        /// </summary>
        internal bool debug;
        
        private java.lang.Boolean[] indexedState;
        
        /// <summary>
        /// Indexed by condition slot, with the slot numbers taken from the conditions themselves.
        /// </summary>
        private ConditionState[] conditions;
        
        private Matcher.TokenizedValues[] tokenizedValues;
        
        /// <summary>
        /// Per-slot counts of passing and failing requests, reallocated by reset.
        /// </summary>
        private int[] succeedCount;
        
        private int[] failCount;

        /// <summary>
        /// Number of non-null index lists that passed entirely since the last resetBasic.
        /// </summary>
        private int allTrue;
    }

}
