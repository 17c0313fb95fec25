/*
 * Builds companion "adjunct" objects for Saxon patterns, node tests and expressions, picking the
 * adjunct class from the exact runtime class of the operand. Three static maps, filled once in the
 * static constructor, hold the lookup tables. Each factory method looks up the operand's class,
 * calls the adjunct's public one-argument constructor by reflection, and falls back to a generic
 * adjunct when there is no entry or reflection fails. The base class also defines default answers
 * for rewriting (none) and indexing (an empty set), which adjunct subclasses can override.
 */
using System;
using io = System.IO;
using c = com.weldelia.ee.pattern;
using el = net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;

using java.lang;
using java.util;
using com.weldelia.ee.expr;
using com.weldelia.ee.pattern;
using net.sf.saxon.type;

namespace com.weldelia.ee.pattern
{
    /// <summary>
    /// Abstract base of every adjunct; it holds the shared class-to-adjunct tables and the
    /// reflective factory methods that read them.
    /// </summary>
    public abstract class Adjunct : java.lang.Object
    {
        /// <summary>
        /// Maps a Saxon pattern class to the adjunct class that wraps it; every value must be a
        /// PatternADJ type with a public constructor taking a Pattern.
        /// </summary>
        internal static java.util.HashMap adjuncts;

        /// <summary>
        /// Maps a Saxon node test class to its adjunct class; every value must be a NodeTestADJ
        /// type with a public constructor taking a NodeTest.
        /// </summary>
        internal static java.util.HashMap adjunctsNodeTest;

        /// <summary>
        /// Maps an expression class to its adjunct class; every value must be an ExpressionADJ type
        /// with a public constructor taking an Expression.
        /// </summary>
        internal static java.util.HashMap adjunctsExpression;

        /// <summary>
        /// Caller identity handed to the reflective constructor lookups; it is created lazily by
        /// getCallerId.
        /// </summary>
        private static ikvm.@internal.CallerID callerId;

        /// <summary>
        /// Runs once before the class is first used, so the maps are complete before any factory
        /// method reads them; the factories only read them afterwards.
        /// </summary>
        static Adjunct()
        {
            // A mapping from patterns to their adjuncts
            adjuncts = new java.util.HashMap();

            // Use the Java class to look up the appropriate adjunct class, and then create an instance
            // of the adjunct class for the operand pattern

            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.AncestorQualifiedPattern>.Value, ikvm.@internal.ClassLiteral<AncestorQualifiedPatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.BooleanExpressionPattern>.Value, ikvm.@internal.ClassLiteral<BooleanExpressionPatternADJ>.Value);
            // ExceptPattern has no adjunct of its own and maps to the base PatternADJ, which is
            // what the fallback would build anyway.
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.ExceptPattern>.Value, ikvm.@internal.ClassLiteral<c.PatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.GeneralNodePattern>.Value, ikvm.@internal.ClassLiteral<GeneralNodePatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.GeneralPositionalPattern>.Value, ikvm.@internal.ClassLiteral<GeneralPositionalPatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.IntersectPattern>.Value, ikvm.@internal.ClassLiteral<IntersectPatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NodeSetPattern>.Value, ikvm.@internal.ClassLiteral<NodeSetPatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NodeTestPattern>.Value, ikvm.@internal.ClassLiteral<NodeTestPatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.PatternThatSetsCurrent>.Value, ikvm.@internal.ClassLiteral<PatternThatSetsCurrentADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.PatternWithPredicate>.Value, ikvm.@internal.ClassLiteral<PatternWithPredicateADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.SimplePositionalPattern>.Value, ikvm.@internal.ClassLiteral<SimplePositionalPatternADJ>.Value);
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.UnionPattern>.Value, ikvm.@internal.ClassLiteral<UnionPatternADJ>.Value);
            // UniversalPattern likewise gets the plain PatternADJ.
            adjuncts.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.UniversalPattern>.Value, ikvm.@internal.ClassLiteral<c.PatternADJ>.Value);

            // Mapping of node tests to adjuncts
            adjunctsNodeTest = new java.util.HashMap();

            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.AnyChildNodeTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.AnyNodeTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.CombinedNodeTest>.Value, ikvm.@internal.ClassLiteral<CombinedNodeTestADJ>.Value);
            // ContentTypeTest shares the adjunct used for combined node tests rather than the
            // generic NodeTestADJ.
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.ContentTypeTest>.Value, ikvm.@internal.ClassLiteral<CombinedNodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.DocumentNodeTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.LocalNameTest>.Value, ikvm.@internal.ClassLiteral<LocalNameTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.MultipleNodeKindTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NamespaceTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NameTest>.Value, ikvm.@internal.ClassLiteral<NameTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NodeKindTest>.Value, ikvm.@internal.ClassLiteral<NodeKindTestADJ>.Value);
            // Keys are compared by exact class, so this entry matches only objects whose runtime
            // class is NodeTest itself, not its subclasses.
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NodeTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);
            adjunctsNodeTest.put(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.SameNameTest>.Value, ikvm.@internal.ClassLiteral<NodeTestADJ>.Value);

            // Mapping of expressions to adjuncts
            adjunctsExpression = new java.util.HashMap();

            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Atomizer>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.AtomizerADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.AxisExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.AxisExpressionADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Block>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.BlockADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.CardinalityChecker>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.CardinalityCheckerADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.CastExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.CastExpressionADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextItemExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.ContextItemExpressionADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.FilterExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.FilterExpressionADJ>.Value);
            // The three comparison classes, general and value alike, all share ComparisonADJ.
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.GeneralComparison>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.ComparisonADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.GeneralComparison20>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.ComparisonADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ItemChecker>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.ItemCheckerADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.OrExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.OrExpressionADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.SimpleStepExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.SimpleStepExpressionADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.SingletonAtomizer>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.SingletonAtomizerADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.SlashExpression>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.SlashExpressionADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.StringLiteral>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.StringLiteralADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.SystemFunctionCall>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.SystemFunctionCallADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.UntypedSequenceConverter>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.UntypedSequenceConverterADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ValueComparison>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.ComparisonADJ>.Value);
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.VariableReference>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.VariableReferenceADJ>.Value);
            // WhichOf is this program's own expression type, not a Saxon one, yet it is looked up
            // the same way as the Saxon expressions.
            adjunctsExpression.put(ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.WhichOf>.Value, ikvm.@internal.ClassLiteral<com.weldelia.ee.expr.WhichOfADJ>.Value);
        }

        /**
        * Abstract class of adjuncts
        */
        public Adjunct()
        {
        }

        /// <summary>
        /// Returns an adjunct for the pattern p and never returns null; a pattern with no usable
        /// table entry gets a plain PatternADJ.
        /// </summary>
        public static c.PatternADJ getPatternAdjunct(net.sf.saxon.pattern.Pattern p)
        {
            // The lookup uses the exact runtime class, so a subclass of a listed pattern class
            // finds no entry and gets the default. For example, a UnionPattern maps to
            // UnionPatternADJ.
            java.lang.Class adjunctClass = (java.lang.Class)adjuncts.get(java.lang.Object.instancehelper_getClass(p));
            c.PatternADJ result = null;

            if (adjunctClass != null)
            {
                try
                {
                    // getConstructor finds only a public constructor whose single parameter is
                    // declared exactly as Pattern; one taking a narrower type is not found.
                    java.lang.reflect.Constructor ctor = adjunctClass.getConstructor(new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.Pattern>.Value}, getCallerId());
                    // Calls the constructor found above, e.g. new UnionPatternADJ(p); if the new
                    // object is not a PatternADJ, the cast throws.
                    result = (c.PatternADJ)ctor.newInstance(new object[]{p}, getCallerId());
                }
                catch (System.Exception e)
                {
                    // These four reflection failures (no such constructor, the constructor threw,
                    // abstract class, no access) are printed and swallowed, so result stays null
                    // and the default adjunct is built below.
                    if (e is java.lang.NoSuchMethodException || e is java.lang.reflect.InvocationTargetException || e is java.lang.InstantiationException || e is java.lang.IllegalAccessException)
                    {
                        java.lang.Throwable.instancehelper_printStackTrace(e);
                    }
                    else
                    {
                        // Any other exception, including a failed cast, propagates to the caller.
                        throw;
                    }
                }
            }

            // result is null either when the class had no table entry or when reflection failed
            // above.
            if (result != null)
            {
                return result;
            }

            // Generic fallback that wraps p in the base PatternADJ.
            return new c.PatternADJ(p);
        }

        /**
         * Create adjunct for node tests
         */
         public static c.NodeTestADJ getNodeTestAdjunct(net.sf.saxon.pattern.NodeTest nt)
        {
            // Same exact-class lookup as for patterns: a LocalNameTest gets LocalNameTestADJ,
            // while an unlisted node test class gets a plain NodeTestADJ.
            java.lang.Class adjunctClass = (java.lang.Class)adjunctsNodeTest.get(java.lang.Object.instancehelper_getClass(nt));
            c.NodeTestADJ result = null;

            if (adjunctClass != null)
            {
                try
                {
                    // The constructor's single parameter must be declared exactly as NodeTest.
                    java.lang.reflect.Constructor ctor = adjunctClass.getConstructor(new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.NodeTest>.Value}, getCallerId());
                    result = (c.NodeTestADJ)ctor.newInstance(new object[]{nt}, getCallerId());
                }
                catch (System.Exception e)
                {
                    // The same four reflection failures are printed and turned into the fallback;
                    // anything else is rethrown.
                    if (e is java.lang.NoSuchMethodException || e is java.lang.reflect.InvocationTargetException || e is java.lang.InstantiationException || e is java.lang.IllegalAccessException)
                    {
                        java.lang.Throwable.instancehelper_printStackTrace(e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            if (result != null)
            {
                return result;
            }

            // Fallback for node tests with no entry or a failed reflective construction; the
            // method never returns null.
            return new c.NodeTestADJ(nt);
        }

        /**
         * Create adjunct for expressions
         */
        public static com.weldelia.ee.expr.ExpressionADJ getExpressionAdjunct(net.sf.saxon.expr.Expression expr)
        {
            // Exact-class lookup for expressions; subclasses of listed classes find no entry here
            // and are handled by the type checks further down.
            java.lang.Class adjunctClass = (java.lang.Class)adjunctsExpression.get(java.lang.Object.instancehelper_getClass(expr));
            com.weldelia.ee.expr.ExpressionADJ result = null;

            if (adjunctClass != null)
            {
                try
                {
                    // The constructor's single parameter must be declared exactly as Expression.
                    java.lang.reflect.Constructor ctor = adjunctClass.getConstructor(new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Expression>.Value}, getCallerId());
                    result = (com.weldelia.ee.expr.ExpressionADJ)ctor.newInstance(new object[]{expr}, getCallerId());
                }
                catch (System.Exception e)
                {
                    // The same four reflection failures are printed and swallowed, so the fallback
                    // chain below decides the adjunct.
                    if (e is java.lang.NoSuchMethodException || e is java.lang.reflect.InvocationTargetException || e is java.lang.InstantiationException || e is java.lang.IllegalAccessException)
                    {
                        java.lang.Throwable.instancehelper_printStackTrace(e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            if (result != null)
            {
                return result;
            }

            // We didn't find a specific adjunct class for this kind of expression.

            if (expr is net.sf.saxon.expr.BinaryExpression)
            {
                // The type checks run in order and the first match wins. An unlisted class that
                // extends BinaryExpression gets BinaryExpressionADJ even if it also matches a
                // later check.
                return new com.weldelia.ee.expr.BinaryExpressionADJ(expr);
            }
            else if (expr is net.sf.saxon.expr.UnaryExpression)
            {
                // Reached only when the expression is not a BinaryExpression.
                return new com.weldelia.ee.expr.UnaryExpressionADJ(expr);
            }
            else if (expr is net.sf.saxon.expr.VariableReference)
            {
                // VariableReference is already in the table, so this branch catches its
                // subclasses, or a listed class whose reflective construction failed.
                return new com.weldelia.ee.expr.VariableReferenceADJ(expr);
            }
            else if (expr is net.sf.saxon.expr.SystemFunctionCall)
            {
                // Same reasoning as for VariableReference: subclasses of SystemFunctionCall, or a
                // failed construction, end up here.
                return new com.weldelia.ee.expr.SystemFunctionCallADJ(expr);
            }
            else
            {
                // Last resort: a plain ExpressionADJ, so this method never returns null either.
                return new com.weldelia.ee.expr.ExpressionADJ(expr);
            }
        }

        /// <summary>
        /// Hook for subclasses to offer a rewritten adjunct using the given optimizer.
        /// </summary>
        public virtual Adjunct processRewrites(PatternOptimizationEE patternOptimization)
        {
            // The base answer is null, which callers have to treat as "no rewrite" rather than as
            // an adjunct.
            return null;
        }

        /**
	    * Some adjuncts can be <code>Indexable</code>; that is they have a simple head() nodetest and
	    * other optional conditions
	    * 
	    * <p>The indexation conditions are accumulated in a list of Indexed Node sets for all the documents or roots for which these tests should apply<p>
	    * 
	    * @param idfl the indexation conditions to be met, so far
	    * @return a satisfyable index condition
	    */
        [IKVM.Attributes.Signature("(Ljava/util/List<Lcom/weldelia/ee/pattern/preconditions/IndexDefn;>;)Ljava/util/Set<Lcom/weldelia/ee/pattern/preconditions/IndexDefn$Indexation;>;")]
        public virtual java.util.Set index(java.util.List idfl)
        {
            // The base adjunct adds no indexation of its own: it ignores idfl and returns a new
            // empty, mutable set, so callers can add to the result without affecting other calls.
            return new java.util.HashSet();
        }

        /// <summary>
        /// Creates the shared caller identity on first use and reuses it for every later reflective
        /// call.
        /// </summary>
        private static ikvm.@internal.CallerID getCallerId()
        {
            // The check and the assignment are not synchronized, so two threads that arrive
            // together may each create an instance; the last assignment is the one kept.
            if (callerId == null)
            {
                callerId = new CallerIdImpl();
            }
            return callerId;
        }

        /// <summary>
        /// Empty CallerID subclass whose instance identifies this class to the reflective
        /// constructor lookup and invocation.
        /// </summary>
        private sealed class CallerIdImpl : ikvm.@internal.CallerID
        {
            internal CallerIdImpl()
            {
            }
        }
    }
}
