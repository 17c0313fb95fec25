/*
 * Evaluates XPath general comparisons over whole sequences, adding an indexed-variable rewrite and
 * faster runtime paths on top of GeneralComparison, and supplies a streaming adjunct for the same
 * kind of comparison. These extra paths apply only when singletonOperator is 50; every other
 * operator falls through to the base class. During optimize, a comparison against an indexed
 * let-variable is replaced by an IndexedLookupExpression. At run time, effectiveBooleanValue first
 * tries a one-item shortcut when an iterator can report its length. Otherwise it runs hashJoin,
 * which reads both sequences in turn and matches them through comparison-key sets, with a pairwise
 * fallback for values outside the common type.
 */
using System.Runtime.Serialization;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr.ee
{
    /// <summary>
    /// Serializable so compiled expressions can be saved and restored; the protected constructor
    /// taking SerializationInfo is the matching deserialization hook.
    /// </summary>
    [System.Serializable]
    public class GeneralComparisonEE : GeneralComparison
    {
        /// <summary>
        /// Makes sure the base class's static setup has run before this subclass is used.
        /// </summary>
        static GeneralComparisonEE()
        {
            GeneralComparison.Initialize();
        }

        protected GeneralComparisonEE(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Has an empty body, but calling it forces the static constructor above to run, which in
        /// turn initializes GeneralComparison.
        /// </summary>
        public static void Initialize()
        {
        }
        
        /// <summary>
        /// True only for a variable reference bound by a let expression that is marked as indexed
        /// and whose cardinality allows more than one item. A singleton variable or any other kind
        /// of expression returns false, so optimize leaves it to the base class.
        /// </summary>
        private bool isIndexedVariable(Expression exp)
        {
            if (exp is VariableReference)
            {
                Binding binding = ((VariableReference)exp).getBinding();
                return binding is LetExpression && ((LetExpression)binding).isIndexedVariable() && Cardinality.allowsMany(exp.getCardinality());
            }
            return false;
        }
        
        /// <summary>
        /// Builds the indexed replacement for the whole comparison, passing the indexed variable,
        /// the other operand and this comparison's atomic comparer. The new node is simplified and
        /// then type-checked, because it replaces this expression after those phases have already
        /// been applied to it.
        /// </summary>
        private Expression makeIndexTest(VariableReference variable, Expression other, ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
            IndexedLookupExpression.Initialize();
            IndexedLookupExpression lookup = new IndexedLookupExpression(variable, other, getAtomicComparer());
            Expression simplified = visitor.simplify(lookup);
            return simplified.typeCheck(visitor, contextItemType);
        }
        
        public GeneralComparisonEE(Expression left, int op, Expression right)
            : base(left, op, right)
        {
        }

        /// <summary>
        /// Builds the error that replaces a failed pairwise comparison in hashJoin. If either side
        /// is untypedAtomic, the failure is treated as a conversion problem with code FORG0001, and
        /// the message names the other side's type. Two typed values that cannot be compared give
        /// XPTY0004.
        /// </summary>
        private XPathException comparisonError(BuiltInAtomicType firstType, BuiltInAtomicType secondType)
        {
            XPathException err;
            if (firstType.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
            {
                err = new XPathException(new StringBuilder().append("Cannot convert untypedAtomic value to type of second operand (").append(secondType).append(")").toString());
                err.setErrorCode("FORG0001");
            }
            else if (secondType.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
            {
                err = new XPathException(new StringBuilder().append("Cannot convert untypedAtomic value to type of first operand (").append(firstType).append(")").toString());
                err.setErrorCode("FORG0001");
            }
            else
            {
                err = new XPathException(new StringBuilder().append("Cannot compare ").append(firstType).append(" to ").append(secondType).toString());
                err.setErrorCode("XPTY0004");
            }
            return err;
        }
        
        /// <summary>
        /// Returns true as soon as any item of iter0 matches any item of iter1 under operator 50,
        /// and false when both run out. The first item on each side fixes a common type, with all
        /// numeric primitives folded into NUMERIC. If both types are the same, that type is used.
        /// If the left side is untypedAtomic, the right side's type is used. Otherwise the left
        /// side's type is used. Items are then read alternately, one from each side per round. An
        /// item of the common type, or an untypedAtomic value converted to it, becomes a comparison
        /// key. That key is looked up in the other side's key set and then stored in its own set.
        /// </summary>
        private bool hashJoin(SequenceIterator iter0, SequenceIterator iter1, XPathContext context, AtomicComparer comparer)
        {
            AtomicValue item0 = (AtomicValue)iter0.next();
            // An empty sequence on either side can never match, so the other iterator is closed
            // and the result is false.
            if (item0 == null)
            {
                iter1.close();
                return false;
            }
            AtomicValue item1 = (AtomicValue)iter1.next();
            if (item1 == null)
            {
                iter0.close();
                return false;
            }
            ConversionRules rules = context.getConfiguration().getConversionRules();
            BuiltInAtomicType type0 = item0.getPrimitiveType();
            if (type0.isPrimitiveNumeric())
            {
                type0 = BuiltInAtomicType.NUMERIC;
            }
            BuiltInAtomicType type1 = item1.getPrimitiveType();
            if (type1.isPrimitiveNumeric())
            {
                type1 = BuiltInAtomicType.NUMERIC;
            }
            // Example: left integers and right untypedAtomic values give NUMERIC. Right strings
            // and left untypedAtomic values give string. Left dates and right strings give date,
            // so the strings go to the pairwise fallback.
            BuiltInAtomicType commonType;
            if (type0 == type1)
            {
                commonType = type0;
            }
            else if (type0.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
            {
                commonType = type1;
            }
            else
            {
                commonType = type0;
            }
            StringConverter converter = rules.getStringConverter(commonType);
            // keys0 is allocated up front, but keys1 is created only when the right side first
            // stores a key, which is why the left side null-checks it.
            HashSet keys0 = new HashSet(20);
            HashSet keys1 = null;
            ArrayList others0 = null;
            ArrayList others1 = null;
            bool finished0 = false;
            bool finished1 = false;
            do
            {
                if (!finished0)
                {
                    BuiltInAtomicType type = type0;
                    AtomicValue value = item0;
                    // An untypedAtomic value is cast to the common type so that its key can match
                    // typed keys. A failed cast raises FORG0001 straight away rather than skipping
                    // the item.
                    if (type.equals(BuiltInAtomicType.UNTYPED_ATOMIC) && !commonType.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
                    {
                        type = commonType;
                        ConversionResult result = converter.convert(value);
                        if (result is ValidationFailure)
                        {
                            string message = new StringBuilder().append("Failure converting untypedAtomic value to ").append(commonType.getDisplayName()).append(" during comparison operation. ").append(((ValidationFailure)result).getMessage()).toString();
                            XPathException err = new XPathException(message, "FORG0001", context);
                            err.setLocator(this);
                            throw err;
                        }
                        value = (AtomicValue)result;
                    }
                    // Worked example with integers only: left (1,2,3), right (5,3). In round 1,
                    // keys0 gets the key for 1, and 5 misses keys0 and goes into keys1. In round
                    // 2, 2 misses keys1, and 3 misses keys0 and joins keys1. In round 3, the key
                    // for 3 is found in keys1, so the result is true.
                    if (type == commonType)
                    {
                        ComparisonKey key = comparer.getComparisonKey(value);
                        if (keys1 != null && keys1.contains(key))
                        {
                            iter0.close();
                            iter1.close();
                            return true;
                        }
                        // Once the right side is exhausted, no later right item can look this key
                        // up, so storing it would only waste memory.
                        if (!finished1)
                        {
                            keys0.add(key);
                        }
                    }
                    else if (!commonType.equals(BuiltInAtomicType.UNTYPED_ATOMIC) && !Type.isPossiblyComparable(type, commonType, false))
                    {
                        string message = new StringBuilder().append("Cannot compare ").append(type).append(" to ").append(commonType).toString();
                        XPathException err = new XPathException(message, "XPTY0004", context);
                        err.setLocator(this);
                        throw err;
                    }
                    // A left item whose type differs from the common type cannot be found through
                    // the key sets. It is compared one by one against right items already held in
                    // others1, and any comparison error is rethrown through comparisonError.
                    if (type0 != commonType && others1 != null)
                    {
                        for (int i = 0; i < others1.size(); i++)
                        {
                            AtomicValue other = (AtomicValue)others1.get(i);
                            try
                            {
                                if (GeneralComparison.compare(item0, 50, other, comparer, false, context))
                                {
                                    return true;
                                }
                            }
                            catch (XPathException)
                            {
                                XPathException err = comparisonError(item0.getPrimitiveType(), other.getPrimitiveType());
                                err.setXPathContext(context);
                                err.setLocator(this);
                                throw err;
                            }
                        }
                    }
                    // Items outside the common type are kept for later right items to compare
                    // against pairwise. UntypedAtomic items are kept here as well as in the key
                    // set, so that right items outside the common type can still be compared with
                    // them. As with the keys, nothing is kept once the other side has finished.
                    if (type0 != commonType || type0.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
                    {
                        if (!finished1)
                        {
                            if (others0 == null)
                            {
                                others0 = new ArrayList(10);
                            }
                            others0.add(item0);
                        }
                    }
                    // The type of the next item is worked out again with the same numeric folding,
                    // so mixed sequences are classified item by item against the fixed commonType.
                    item0 = (AtomicValue)iter0.next();
                    if (item0 == null)
                    {
                        finished0 = true;
                    }
                    else
                    {
                        type0 = item0.getPrimitiveType();
                        if (type0.isPrimitiveNumeric())
                        {
                            type0 = BuiltInAtomicType.NUMERIC;
                        }
                    }
                }
                
                // Mirrors the left branch with the roles swapped. Keys are checked against keys0
                // and stored in keys1, and kept items go into others1.
                if (!finished1)
                {
                    BuiltInAtomicType type = type1;
                    AtomicValue value = item1;
                    if (type.equals(BuiltInAtomicType.UNTYPED_ATOMIC) && !commonType.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
                    {
                        type = commonType;
                        ConversionResult result = converter.convert(value);
                        if (result is ValidationFailure)
                        {
                            string message = new StringBuilder().append("Failure converting untypedAtomic value to ").append(commonType.getDisplayName()).append(" during comparison operation. ").append(((ValidationFailure)result).getMessage()).toString();
                            XPathException err = new XPathException(message, "FORG0001", context);
                            err.setLocator(this);
                            throw err;
                        }
                        value = (AtomicValue)result;
                    }
                    if (type == commonType)
                    {
                        ComparisonKey key = comparer.getComparisonKey(value);
                        if (keys0.contains(key))
                        {
                            iter0.close();
                            iter1.close();
                            return true;
                        }
                        if (!finished0)
                        {
                            if (keys1 == null)
                            {
                                keys1 = new HashSet(20);
                            }
                            keys1.add(key);
                        }
                    }
                    else if (!commonType.equals(BuiltInAtomicType.UNTYPED_ATOMIC) && !Type.isPossiblyComparable(commonType, type, false))
                    {
                        string message = new StringBuilder().append("Cannot compare ").append(commonType).append(" to ").append(type).toString();
                        XPathException err = new XPathException(message, "XPTY0004", context);
                        err.setLocator(this);
                        throw err;
                    }
                    if (type1 != commonType && others0 != null)
                    {
                        for (int i = 0; i < others0.size(); i++)
                        {
                            AtomicValue other = (AtomicValue)others0.get(i);
                            try
                            {
                                if (GeneralComparison.compare(item1, 50, other, comparer, false, context))
                                {
                                    return true;
                                }
                            }
                            catch (XPathException)
                            {
                                XPathException err = comparisonError(other.getPrimitiveType(), item1.getPrimitiveType());
                                err.setXPathContext(context);
                                err.setLocator(this);
                                throw err;
                            }
                        }
                    }
                    if (type1 != commonType || type1.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
                    {
                        if (!finished0)
                        {
                            if (others1 == null)
                            {
                                others1 = new ArrayList(10);
                            }
                            others1.add(item1);
                        }
                    }
                    item1 = (AtomicValue)iter1.next();
                    if (item1 == null)
                    {
                        finished1 = true;
                    }
                    else
                    {
                        type1 = item1.getPrimitiveType();
                        if (type1.isPrimitiveNumeric())
                        {
                            type1 = BuiltInAtomicType.NUMERIC;
                        }
                    }
                }
            } while (!finished0 || !finished1);
            return false;
        }
        
        /// <summary>
        /// Rewrites to an indexed lookup only for operator 50. The left operand is tried before the
        /// right one, and anything else goes to the base optimizer.
        /// </summary>
        public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
            if (singletonOperator == 50)
            {
                if (isIndexedVariable(operand0))
                {
                    return makeIndexTest((VariableReference)operand0, operand1, visitor, contextItemType);
                }
                if (isIndexedVariable(operand1))
                {
                    return makeIndexTest((VariableReference)operand1, operand0, visitor, contextItemType);
                }
            }
            return base.optimize(visitor, contextItemType);
        }
        
        /// <summary>
        /// The analysis results already stored on this node are carried over to the copy, along
        /// with copies of both operands. This way the copy behaves like the original without
        /// running type checking again.
        /// </summary>
        public override Expression copy()
        {
            return new GeneralComparisonEE(operand0.copy(), @operator, operand1.copy())
            {
                comparer = comparer,
                singletonOperator = singletonOperator,
                needsRuntimeCheck = needsRuntimeCheck,
                comparisonCardinality = comparisonCardinality
            };
        }
        
        /// <summary>
        /// For operator 50, checks whether either side can report its length by testing bit 2 of
        /// getProperties and then casting to LastPositionFinder. A length of 0 gives false at once.
        /// A length of 1 streams the other side against that single value. Any other length, or an
        /// iterator that cannot report its length, falls through to hashJoin.
        /// </summary>
        public override bool effectiveBooleanValue(XPathContext context)
        {
            if (singletonOperator == 50)
            {
                SequenceIterator iter0 = operand0.iterate(context);
                SequenceIterator iter1 = operand1.iterate(context);
                if ((iter1.getProperties() & 2) != 0)
                {
                    int length = ((LastPositionFinder)iter1).getLength();
                    if (length == 0)
                    {
                        return false;
                    }
                    if (length == 1)
                    {
                        AtomicValue single = (AtomicValue)iter1.next();
                        BuiltInAtomicType singleType = single.getPrimitiveType();
                        while (true)
                        {
                            AtomicValue item = (AtomicValue)iter0.next();
                            if (item == null)
                            {
                                return false;
                            }
                            // The type check is done only when type checking left
                            // needsRuntimeCheck set. It is done item by item because the other
                            // sequence may mix types. A mismatch is raised as type error XPTY0004
                            // and names both display types.
                            if (needsRuntimeCheck && !Type.isGenerallyComparable(item.getPrimitiveType(), singleType, false))
                            {
                                XPathException err = new XPathException(new StringBuilder().append("Cannot compare ").append(Type.displayTypeName(item)).append(" to ").append(Type.displayTypeName(single)).toString());
                                err.setErrorCode("XPTY0004");
                                err.setLocator(this);
                                err.setIsTypeError(true);
                                throw err;
                            }
                            if (GeneralComparison.compare(item, singletonOperator, single, comparer, false, context))
                            {
                                return true;
                            }
                        }
                    }
                }
                // Runs only if the right side did not give an answer. It applies the same shortcut
                // to the left side, keeping the left value first in each comparison so that the
                // order of operands is preserved.
                if ((iter0.getProperties() & 2) != 0)
                {
                    int length = ((LastPositionFinder)iter0).getLength();
                    if (length == 0)
                    {
                        return false;
                    }
                    if (length == 1)
                    {
                        AtomicValue single = (AtomicValue)iter0.next();
                        BuiltInAtomicType singleType = single.getPrimitiveType();
                        while (true)
                        {
                            AtomicValue item = (AtomicValue)iter1.next();
                            if (item == null)
                            {
                                return false;
                            }
                            if (needsRuntimeCheck && !Type.isGenerallyComparable(singleType, item.getPrimitiveType(), false))
                            {
                                XPathException err = new XPathException(new StringBuilder().append("Cannot compare ").append(Type.displayTypeName(single)).append(" to ").append(Type.displayTypeName(item)).toString());
                                err.setErrorCode("XPTY0004");
                                err.setLocator(this);
                                err.setIsTypeError(true);
                                throw err;
                            }
                            if (GeneralComparison.compare(single, singletonOperator, item, comparer, false, context))
                            {
                                return true;
                            }
                        }
                    }
                }
                return hashJoin(iter0, iter1, context, comparer);
            }
            return base.effectiveBooleanValue(context);
        }
        
        /// <summary>
        /// Builds the mirrored comparison, with the operands swapped and the operator replaced by
        /// Token.inverse of it. The result is still a GeneralComparisonEE, so it keeps these
        /// evaluation paths.
        /// </summary>
        protected internal override GeneralComparison getInverseComparison()
        {
            return new GeneralComparisonEE(operand1, Token.inverse(@operator), operand0);
        }
        
        /// <summary>
        /// Adds a cardinality attribute to the explain output so that this many-to-many form can be
        /// told apart there.
        /// </summary>
        protected internal override void explainExtraAttributes(ExpressionPresenter @out)
        {
            @out.emitAttribute("cardinality", "many-to-many (EE)");
        }
    }
}
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    
    /// <summary>
    /// Streaming support for general comparisons. For each expression and argument index it is
    /// asked about, it hands out a GeneralComparisonFeedMaker.
    /// </summary>
    public class GeneralComparisonAdjunct : StreamingAdjunct
    {
        public GeneralComparisonAdjunct()
            : base()
        {
        }
        
        /// <summary>
        /// Each call creates a new GeneralComparisonFeedMaker that holds this adjunct together with
        /// the expression and argument index it was given.
        /// </summary>
        public override FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg)
        {
            return new GeneralComparisonFeedMaker(this, expression, arg);
        }
    }
}
