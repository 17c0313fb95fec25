/*
 * Works out whether an expression can be evaluated in a streamed pass, as a posture paired with a
 * sweep, and offers rewrites that turn some expressions into more streamable forms.
 * getStreamability is the entry point: it returns a result cached on the expression, handles
 * patterns and accumulator-after() calls itself, and hands every other expression to a streaming
 * adjunct made for it. generalStreamabilityRules combines the results of an expression's operands,
 * calling getStreamability on each child with a context chosen by that operand's focus rules.
 * getPosture, getSweep and getConsumingOperand only read cached results, so streamability must be
 * computed before they are called. Explanations of non-streamability are appended to a list of
 * strings supplied by the caller.
 */
using ikvm.@internal;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using java.util;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream
{
    public class Streamability : Object
    {
        public const int OFF = 0;
        public const int STANDARD = 1;
        public const int EXTENDED = 2;
        
        /// <summary>
        /// Set once, when the class loads, from the class's desired assertion status. When it is
        /// false, the assertion checks in getCustomStaticInfo and generalStreamabilityRules throw
        /// AssertionError instead of carrying on.
        /// </summary>
        internal static bool assertionsDisabled = !ClassLiteral<Streamability>.Value.desiredAssertionStatus();
        
        [LineNumberTable(new byte[]
                         {
                             160, 234, 113, 102, 104, 122, 139, 99, 159, 17, 
                             136, 141, 110, 113, 98, 109, 137, 140
                         })]
        [Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List" +
                   "<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
        public static PostureAndSweep getStreamability(Expression exp, 
                                                       ContextItemStaticInfoEE contextInfo, 
                                                       List reasons)
        {
            // Results are cached on the expression under the key "P+S". A cached value is returned
            // at once, so reasons are added only on the first call for a given expression, and
            // later calls with another contextInfo still get the first result.
            PostureAndSweep sweep = (PostureAndSweep) exp.getExtraProperty("P+S");
            if (sweep == null)
            {
                if (exp is Pattern)
                {
                    // A pattern needs no stream movement when its context is already grounded, or
                    // when the pattern itself is motionless.
                    if (contextInfo.getContextItemPosture() == Posture.GROUNDED || ((Pattern) exp).isMotionless())
                    {
                        sweep = PostureAndSweep.GROUNDED_AND_MOTIONLESS;
                    }
                    else
                    {
                        // In this method reasons may be null, and then no message is recorded.
                        if (reasons != null)
                        {
                            reasons.add(new StringBuilder().append("The pattern ").append(exp.toShortString())
                                               .append(" is not motionless").toString());
                        }
                        sweep = PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    }
                }
                else if (exp.isCallOn(ClassLiteral<AccumulatorFn.AccumulatorAfter>.Value))
                {
                    // An accumulator-after() call always gets a grounded posture; only its sweep
                    // depends on where the call sits, as worked out in
                    // computeAccumulatorAfterSweep.
                    Sweep sw = computeAccumulatorAfterSweep((SystemFunctionCall) exp, contextInfo, reasons);
                    sweep = new PostureAndSweep(Posture.GROUNDED, sw);
                }
                else
                {
                    // Every other kind of expression is judged by its own adjunct, which may in
                    // turn call generalStreamabilityRules and so come back here for each child.
                    StreamingAdjunct adjunct = StreamingAdjunct.makeStreamingAdjunct(exp.getConfiguration(), exp);
                    sweep = adjunct.computeStreamability(contextInfo, reasons);
                }
                // The result is stored only after it is computed. Callers that later use getSweep,
                // getPosture or getConsumingOperand depend on this entry existing.
                exp.setExtraProperty("P+S", sweep);
            }
            return sweep;
        }
        
        [LineNumberTable(405)]
        public static PostureAndSweep getPostureAndSweepIfKnown(Expression exp)
        {
            // Returns null when streamability has not yet been computed or set for this
            // expression.
            return (PostureAndSweep) exp.getExtraProperty("P+S");
        }
        
        [LineNumberTable(new byte[]
                         {
                             161, 39, 110
                         })]
        public static void setPostureAndSweep(Expression exp, PostureAndSweep ps)
        {
            // Replaces any cached result, so a later getStreamability call returns ps without
            // computing anything.
            exp.setExtraProperty("P+S", ps);
        }
        
        [LineNumberTable(new byte[]
                         {
                             34, 103, 113, 104, 99, 138
                         })]
        public static Expression rewriteForExpressionAsMappingExpression(ForExpression forEx)
        {
            // Rewrites "for $x in S return E($x)" as a ForEach over S whose action is E with each
            // reference to $x replaced by the context item. Returns null when that replacement is
            // impossible.
            Expression @in = forEx.getSequence();
            // The action is copied before it is changed, because replaceVariableReferenceByDot
            // alters the tree it is given in place, and the original for-expression must stay
            // intact.
            Expression @return = forEx.getAction().copy(new RebindingMap());
            @return = replaceVariableReferenceByDot(@return, forEx);
            if (@return != null)
            {
                return new ForEach(@in, @return);
            }
            return null;
        }
        
        [LineNumberTable(new byte[]
                         {
                             15, 103, 113, 103, 104, 102, 106, 118, 105, 153, 
                             118, 105, 185
                         })]
        [Throws(new string[]
                {
                    "net.sf.saxon.trans.XPathException"
                })]
        public static Expression rewriteQuantifiedExpressionAsFilterExpression(QuantifiedExpression quant)
        {
            // Example: "some $x in S satisfies $x gt 3" becomes exists(S[boolean(. gt 3)]), and
            // "every $x in S satisfies $x gt 3" becomes empty(S[not(. gt 3)]).
            Expression @in = quant.getSequence();
            // The copy keeps the quantified expression's own action untouched while references are
            // replaced in place.
            Expression @return = quant.getAction().copy(new RebindingMap());
            // The static context of the quantified expression is reused for the new function
            // calls, so they resolve as they would have in the original expression.
            RetainedStaticContext env = quant.getRetainedStaticContext();
            @return = replaceVariableReferenceByDot(@return, quant);
            if (@return != null)
            {
                Expression filt;
                FilterExpression pred;
                // The operator Token.SOME yields exists(S[boolean(E(.))]), which is true when some item
                // satisfies E. Any other operator yields empty(S[not(E(.))]), which is true when
                // no item fails E. Wrapping in boolean() stops a numeric result of E from being
                // read as a position predicate.
                if (quant.getOperator() == Token.SOME)
                {
                    filt = SystemFunction.makeCall("boolean", env, new Expression[]{@return});
                    pred = new FilterExpression(@in, filt);
                    return SystemFunction.makeCall("exists", env, new Expression[]{pred});
                }
                filt = SystemFunction.makeCall("not", env, new Expression[]{@return});
                pred = new FilterExpression(@in, filt);
                return SystemFunction.makeCall("empty", env, new Expression[]{pred});
            }
            return null;
        }

        [LineNumberTable(new byte[]
                         {
                             161, 16, 103, 99, 137, 104, 174
                         })]
        public static Sweep getSweep(Expression exp)
        {
            // A cached result is used when present. A compiled expression with no cached result is
            // looked up through its interpreted form. Anything else fails, because the sweep is
            // not known yet.
            PostureAndSweep ps = getPostureAndSweepIfKnown(exp);
            if (ps != null)
            {
                return ps.getSweep();
            }
            if (exp is CompiledExpression)
            {
                return getSweep(exp.getInterpretedExpression());
            }
            string msg = new StringBuilder().append(Object.instancehelper_getClass(exp).getName())
                                            .append(".getSweep() called when streamability has not yet been computed")
                                            .toString();
            throw new IllegalStateException(msg);
        }
        
        [LineNumberTable(new byte[]
                         {
                             159, 187, 127, 4, 103, 103, 99, 130, 109, 130, 122, 
                             130, 122, 130, 101
                         })]
        public static Operand getConsumingOperand(Expression exp)
        {
            // Returns the first operand that counts as consuming, using the same tests as
            // generalStreamabilityRules. It returns null as soon as one child has no cached
            // result, even when a later operand would have qualified, and also when no operand
            // qualifies.
            Iterator operands = exp.operands().iterator();
            while (operands.hasNext())
            {
                Operand o = (Operand) operands.next();
                Expression child = o.getChildExpression();
                PostureAndSweep ps = getPostureAndSweepIfKnown(child);
                if (ps == null)
                {
                    return null;
                }
                if (ps.getSweep() == Sweep.CONSUMING)
                {
                    return o;
                }
                // Absorption of a non-grounded child, and transmission of an incremental posture,
                // both count as consuming here, in the same way as in generalStreamabilityRules.
                if (o.getUsage() == OperandUsage.ABSORPTION && ps.getPosture() != Posture.GROUNDED)
                {
                    return o;
                }
                if (o.getUsage() == OperandUsage.TRANSMISSION && ps.getPosture().isIncremental())
                {
                    return o;
                }
            }
            return null;
        }
        
        [LineNumberTable(new byte[]
                         {
                             44, 127, 4, 127, 0, 130, 110, 114, 141, 109, 99, 162, 101
                         })]
        private static Expression replaceVariableReferenceByDot(Expression exp, Binding b)
        {
            // Walks the operand tree depth-first, changing exp in place and returning exp on
            // success. A reference to b inside an operand with a different focus cannot become
            // ".", because there "." would mean another item, so the method then returns null. A
            // null return may leave the tree partly rewritten.
            Iterator operands = exp.operands().iterator();
            while (operands.hasNext())
            {
                Operand o = (Operand) operands.next();
                if (!o.hasSameFocus() && ExpressionTool.dependsOnVariable(o.getChildExpression(), new Binding[]{b}))
                {
                    return null;
                }
                // A direct child that is a local reference to this binding is swapped for a
                // context-item expression; other children are searched recursively.
                if (o.getChildExpression() is LocalVariableReference && ((LocalVariableReference) o.getChildExpression()).getBinding() == b)
                {
                    o.setChildExpression(new ContextItemExpression());
                }
                else
                {
                    // The recursive call rewrites the child in place, so only its null signal is
                    // used here.
                    Expression replacement = replaceVariableReferenceByDot(o.getChildExpression(), b);
                    if (replacement == null)
                    {
                        return null;
                    }
                }
            }
            return exp;
        }

        [LineNumberTable(new byte[]
                         {
                             160, 157, 104, 153
                         })]
        private static ItemType getItemType(Expression operand, ContextItemStaticInfo info)
        {
            // Under strict streamability rules, the type comes from static inference on the
            // context item's UType, not from the operand's own item type, which may be more
            // precise.
            if (info.isStrictStreamabilityRules())
            {
                return operand.getStaticUType(info.getItemType().getUType()).toItemType();
            }
            return operand.getItemType();
        }
        
        [LineNumberTable(new byte[]
                         {
                             160, 165, 103, 104, 114, 102, 98, 104, 113, 102, 
                             130, 114
                         })]
        private static ContextItemStaticInfoEE getCustomStaticInfo(Operand o)
        {
            // Builds the context for an operand with special focus rules. A sort key is evaluated
            // with its parent's item type as context, and a SourceDocument operand is evaluated
            // with a document node as context. Both are grounded, because neither context comes
            // from the stream.
            Expression parent = o.getParentExpression();
            ContextItemStaticInfoEE cis;
            if (parent is SortKeyDefinition)
            {
                cis = new ContextItemStaticInfoEE(parent.getItemType(), false);
                cis.setContextPostureGrounded();
                return cis;
            }
            if (parent is SourceDocument)
            {
                cis = new ContextItemStaticInfoEE(NodeKindTest.DOCUMENT, false);
                cis.setContextPostureGrounded();
                return cis;
            }
            // Any other parent is not expected. With assertions enabled this throws; otherwise
            // null is returned.
            if (!assertionsDisabled)
            {
                throw new AssertionError();
            }
            return null;
        }
        
        [LineNumberTable(new byte[]
                         {
                             160, 180, 123, 118, 134
                         })]
        private static string describeOperand(Expression target, Operand o)
        {
            // A let variable whose local name starts with "current", bound to ".", is reported as
            // the current() function, so the message matches what a stylesheet author wrote. Other
            // operands are reported as "Operand {child} of {target}".
            if (o.getChildExpression() is ContextItemExpression && target is LetExpression && ((LetExpression) target).getVariableQName().getLocalPart().StartsWith("current", System.StringComparison.Ordinal))
            {
                return "The current() function";
            }
            return new StringBuilder().append("Operand {").append(o.getChildExpression().toShortString())
                                      .append("} of {").append(target.toShortString()).append("}")
                                      .toString();
        }

        [LineNumberTable(new byte[]
                         {
                             161, 52, 135, 180, 104, 127, 2, 166, 109, 166, 127, 
                             2, 166, 103, 104, 134, 104, 198, 135, 99, 104, 109, 
                             139, 110, 108, 198, 99, 99, 103, 105, 111, 103, 127, 
                             6, 107, 130, 112, 110, 99, 130, 130, 100, 162, 100, 
                             101, 100, 108, 166
                         })]
        [Signature("(Lnet/sf/saxon/expr/SystemFunctionCall;Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/" +
                   "util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/Sweep;")]
        public static Sweep computeAccumulatorAfterSweep(SystemFunctionCall call, ContextItemStaticInfoEE contextInfo, List reasons)
        {
            // With strict rules, only instruction levels are examined in the ancestor walk below;
            // without them, every level is.
            bool strict = contextInfo.isStrictStreamabilityRules();
            Sweep arg1Sweep = getStreamability(call.getArg(0), contextInfo, reasons).getSweep();
            // The first argument must be motionless, such as a fixed accumulator name.
            // Anything else makes the call free-ranging. In this method, reasons is added to without a
            // null check.
            if (arg1Sweep != Sweep.MOTIONLESS)
            {
                reasons.add(new StringBuilder().append("First argument of accumulator-after() is ").append(arg1Sweep).toString());
                return Sweep.FREE_RANGING;
            }
            // When the context item is already grounded, the accumulator's value after it is
            // available without moving through the stream.
            if (contextInfo.getContextItemPosture() == Posture.GROUNDED)
            {
                return Sweep.MOTIONLESS;
            }
            // A context whose parent-node kinds are exactly document nodes is treated as
            // motionless.
            if (contextInfo.getItemType().getUType().intersection(UType.PARENT_NODES).equals(UType.DOCUMENT))
            {
                return Sweep.MOTIONLESS;
            }
            AccumulatorFn.Phase phase = contextInfo.getAccumulatorPhase();
            // An undetermined phase is free-ranging; the finish phase is motionless.
            if (phase == AccumulatorFn.Phase.UNSURE)
            {
                return Sweep.FREE_RANGING;
            }
            if (phase == AccumulatorFn.Phase.FINISH)
            {
                return Sweep.MOTIONLESS;
            }
            // If the call's focus-setting container differs from that of its nearest enclosing
            // instruction, the call cannot be placed relative to that instruction's siblings, so
            // it is free-ranging.
            Expression focusSetter = ExpressionTool.getFocusSettingContainer(call);
            Expression parent;
            if (focusSetter != null)
            {
                parent = call.getParentExpression();
                while (parent != null && !(parent is Instruction))
                {
                    parent = parent.getParentExpression();
                }
                if (parent != null && focusSetter != ExpressionTool.getFocusSettingContainer(parent))
                {
                    reasons.add("Call on accumulator-after() has different focus from containing instruction");
                    return Sweep.FREE_RANGING;
                }
            }
            // Walks from the call up through its ancestors. At each level examined, it looks at
            // the operands of the parent that come before the current node. A consuming one means
            // the stream has already moved past the node's descendants, so the accumulator's after
            // value is ready. Example: in a sequence constructor holding a consuming instruction A
            // and then the call, the walk finds A, sets gate to 1, and the result is MOTIONLESS.
            parent = call;
            // Used as a flag: 0 until a preceding consuming operand is found, then 1, which ends
            // both loops.
            int gate = 0;
            while (true)
            {
                if (parent == null)
                {
                    break;
                }
                Expression child = parent.getParentExpression();
                if (parent.isInstruction() || !strict)
                {
                    if (child != null)
                    {
                        Iterator operands = child.operands().iterator();
                        while (operands.hasNext())
                        {
                            Operand o = (Operand) operands.next();
                            // The walk stops at the current node itself, so only the operands that
                            // come before it are tested.
                            if (o.getChildExpression() == parent)
                            {
                                break;
                            }
                            // Sibling streamability is computed here with the call's contextInfo,
                            // and getStreamability caches that result on the sibling.
                            PostureAndSweep ops = getStreamability(o.getChildExpression(), contextInfo, reasons);
                            Sweep s = ops.getSweep();
                            if (s == Sweep.CONSUMING)
                            {
                                gate = 1;
                                break;
                            }
                        }
                    }
                    if (gate != 0)
                    {
                        break;
                    }
                }
                parent = child;
            }
            // If no preceding consuming operand exists up to the root, the call itself must read
            // ahead to get the after value, so it becomes the consumer.
            if (gate == 0)
            {
                reasons.add("A call to accumulator-after() is consuming when there are no preceding consuming instructions");
                return Sweep.CONSUMING;
            }
            return Sweep.MOTIONLESS;
        }

        [LineNumberTable(new byte[]
                         {
                             161, 3, 103, 99, 137, 104, 174
                         })]
        public static Posture getPosture(Expression exp)
        {
            // Follows the same lookup as getSweep: a cached result, then the interpreted form of a
            // compiled expression, and otherwise an IllegalStateException.
            PostureAndSweep ps = getPostureAndSweepIfKnown(exp);
            if (ps != null)
            {
                return ps.getPosture();
            }
            if (exp is CompiledExpression)
            {
                return getPosture(exp.getInterpretedExpression());
            }
            throw new IllegalStateException("getPosture() called when streamability has not yet been computed");
        }
        
        [LineNumberTable(31)]
        public Streamability()
        {
        }

        [LineNumberTable(new byte[]
                         {
                             76, 109, 108, 166, 98, 98, 102, 134, 99, 127, 0, 
                             105, 111, 127, 1, 142, 130, 99, 127, 3, 105, 99, 169, 
                             105, 101, 105, 139, 118, 132, 108, 105, 105, 114, 108, 
                             174, 107, 127, 7, 135, 105, 99, 127, 0, 63, 4, 166, 
                             108, 108, 105, 99, 159, 0, 31, 4, 198, 105, 137, 105, 
                             105, 199, 137, 151, 127, 2, 134, 102, 104, 105, 110, 
                             142, 102, 127, 8, 159, 5, 127, 25, 159, 3, 123, 159, 
                             5, 191, 3, 151, 105, 105, 107, 104, 99, 114, 63, 4, 
                             166, 183, 99, 163, 165, 100, 215, 104, 180, 99, 136, 
                             99, 140, 134, 104, 146, 183, 162
                         })]
        [Signature("(Lnet/sf/saxon/expr/Expression;Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;Lcom/saxo" +
                   "nica/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/" +
                   "weldelia/ee/stream/PostureAndSweep;")]
        public static PostureAndSweep generalStreamabilityRules(Expression target, 
                                                                Iterable operands, 
                                                                ContextItemStaticInfoEE contextInfo, 
                                                                List reasons)
        {
            // Checked before any operand is examined, so an expression in backwards-compatible
            // mode is rejected without computing its children.
            if (target.getRetainedStaticContext().isBackwardsCompatibility())
            {
                reasons.add("Instructions with effective version='1.0' are not streamable");
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            Operand consumingOperand = null;
            // Holds the full result of the single consuming operand, returned as-is when that
            // operand's usage is neither transmission nor absorption.
            PostureAndSweep consumingOperandSweep = null;
            // The widest sweep seen among consuming operands in a choice group; used only when
            // such operands exist.
            Sweep overallSweep = Sweep.MOTIONLESS;
            // Postures of consuming operands that are in a choice group. When it is not empty, a
            // conditional branch consumes the stream.
            HashSet climbingAndSmoking = new HashSet();
            // Context for operands evaluated under a new focus, taken from the operand that sets
            // that focus.
            ContextItemStaticInfoEE info1 = null;
            Iterator operands2 = operands.iterator();
            // First pass: each focus-setting operand has its streamability computed under the
            // outer context, and its item type becomes the context item type for the operands it
            // controls. If more than one operand sets a focus, the last one wins.
            while (operands2.hasNext())
            {
                Operand o = (Operand) operands2.next();
                if (o.setsNewFocus())
                {
                    getStreamability(o.getChildExpression(), contextInfo, reasons);
                    info1 = 
                    (ContextItemStaticInfoEE) target.getConfiguration().makeContextItemStaticInfo(getItemType(o.getChildExpression(), contextInfo), false);
                    info1.setContextSettingExpression(o.getChildExpression());
                }
            }
            int operandsCounted = 0;
            Iterator operands3 = operands.iterator();
            while (operands3.hasNext())
            {
                Operand operand = (Operand) operands3.next();
                Expression child = operand.getChildExpression();
                // This is only a flag that at least one operand exists. With no operands the
                // result is grounded and motionless.
                operandsCounted = 1;
                OperandUsage usage = operand.getUsage();
                ContextItemStaticInfoEE childInfo;
                // Each operand is evaluated either in the outer context, in a special grounded
                // context, or in the context set up by the first pass.
                if (operand.hasSameFocus())
                {
                    childInfo = contextInfo;
                }
                else if (operand.hasSpecialFocusRules())
                {
                    childInfo = getCustomStaticInfo(operand);
                }
                else
                {
                    // An operand with a new focus should always have a focus-setting operand
                    // before it.
                    if (!assertionsDisabled && info1 == null)
                    {
                        throw new AssertionError();
                    }
                    childInfo = info1;
                }
                PostureAndSweep childPosture = getStreamability(child, childInfo, reasons);
                Posture childP = childPosture.getPosture();
                Sweep childS = childPosture.getSweep();
                // A roaming posture or free-ranging sweep in any child makes the whole result
                // roaming and free-ranging. The checks for later operands are skipped.
                if (childS == Sweep.FREE_RANGING || childP == Posture.ROAMING)
                {
                    childS = Sweep.FREE_RANGING;
                }
                else if (childP == Posture.GROUNDED)
                {
                }
                else
                {
                    // Reached only for children that are neither grounded nor roaming; grounded
                    // children skip these rules and keep their own sweep and usage.
                    ItemType t = getItemType(child, childInfo);
                    // Transmitting something that can hold no nodes or functions, such as only
                    // atomic values, is treated as absorption. Example: a striding child of atomic
                    // type that is transmitted is then handled by the absorption test further
                    // down.
                    if (usage == OperandUsage.TRANSMISSION && !t.getUType().overlaps(UType.ANY_NODE.union(UType.FUNCTION)))
                    {
                        usage = OperandUsage.ABSORPTION;
                    }
                    // A streamed node passed to an operand that may navigate freely from it could
                    // need data the stream has already passed, so the result is free-ranging.
                    if (usage == OperandUsage.NAVIGATION)
                    {
                        if (reasons != null)
                        {
                            reasons.add(new StringBuilder().append(describeOperand(target, operand)).append(" selects streamed nodes in a context that allows arbitrary navigation (line ")
                                               .append(operand.getChildExpression().getLocation().getLineNumber())
                                               .append(")")
                                               .toString());
                        }
                        childS = Sweep.FREE_RANGING;
                    }
                    else if (usage == OperandUsage.TRANSMISSION)
                    {
                        // Climbing posture transmitted onward is rejected outright. Striding and
                        // crawling become consuming. Any other posture keeps the child's
                        // sweep.
                        if (childP == Posture.CLIMBING)
                        {
                            if (reasons != null)
                            {
                                reasons.add(new StringBuilder().append(describeOperand(target, operand)).append(" reads the string value or typed value of a node in climbing posture (line ").append(operand.getChildExpression().getLocation().getLineNumber())
                                                   .append(")")
                                                   .toString());
                            }
                            childS = Sweep.FREE_RANGING;
                        }
                        else if (childP == Posture.STRIDING)
                        {
                            childS = Sweep.CONSUMING;
                        }
                        else if (childP == Posture.CRAWLING)
                        {
                            childS = Sweep.CONSUMING;
                        }
                    }
                }

                // A free-ranging child ends the whole computation at once; later operands are not
                // checked.
                if (childS == Sweep.FREE_RANGING)
                {
                    return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                }
                // A child counts as consuming if its sweep is consuming, or if it is absorbed
                // and its posture is not grounded. The message at 561 covers that second case.
                if ((childS == Sweep.CONSUMING || (usage == OperandUsage.ABSORPTION && childP != Posture.GROUNDED)))
                {
                    // Only one consuming operand is allowed, because a single forward pass can
                    // feed only one reader. This check comes before the choice-group test. So a
                    // choice-group consumer that follows an ordinary consumer also makes the
                    // result roaming and free-ranging.
                    if (consumingOperand != null)
                    {
                        if (reasons != null)
                        {
                            Expression otherChild = consumingOperand.getChildExpression();
                            Expression thisChild = operand.getChildExpression();
                            int line1 = otherChild.getLocation().getLineNumber();
                            int line2 = thisChild.getLocation().getLineNumber();
                            string where;
                            if (line1 == line2)
                            {
                                where = new StringBuilder().append("{").append(otherChild.toShortString()).append("} and {")
                                                           .append(thisChild.toShortString())
                                                           .append("}, both on line ")
                                                           .append(line1)
                                                           .toString();
                            }
                            else
                            {
                                where = new StringBuilder().append("{").append(otherChild.toShortString()).append("} on line ")
                                                           .append(line1)
                                                           .append(", and {")
                                                           .append(thisChild.toShortString())
                                                           .append("} on line ")
                                                           .append(line2)
                                                           .toString();
                            }
                            // The wording depends on whether both operands have a consuming sweep,
                            // or whether one only counts as consuming because it is absorbed.
                            if (childS == Sweep.CONSUMING && getSweep(consumingOperand.getChildExpression()) == Sweep.CONSUMING)
                            {
                                reasons.add(new StringBuilder().append("There is more than one consuming operand: ")
                                                   .append(where)
                                                   .toString());
                            }
                            else
                            {
                                reasons.add(new StringBuilder().append("There is more than one potentially consuming operand: ")
                                                   .append(where)
                                                   .toString());
                            }
                        }
                        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                    }
                    // Operands in a choice group, such as branches of a conditional, may each
                    // consume, because only one of them runs. The group keeps the widest sweep and
                    // every branch posture.
                    if (operand.isInChoiceGroup())
                    {
                        overallSweep = Sweep.wider(overallSweep, childS);
                        climbingAndSmoking.add(childP);
                    }
                    else
                    {
                        // An ordinary consuming operand after a consuming branch would need a
                        // second pass over the stream.
                        if (!climbingAndSmoking.isEmpty())
                        {
                            if (reasons != null)
                            {
                                reasons.add(new StringBuilder().append("There is a consuming operand in a test condition (line ")
                                                   .append(operand.getChildExpression().getLocation().getLineNumber())
                                                   .append("), and another in a previous conditional branch")
                                                   .toString());
                            }
                            return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                        }
                        consumingOperand = operand;
                        consumingOperandSweep = childPosture;
                    }
                }
            }
            // No operands, so nothing reads the stream.
            if (operandsCounted == 0)
            {
                return new PostureAndSweep(Posture.GROUNDED, Sweep.MOTIONLESS);
            }
            // By this point, consuming branches and a single consumingOperand never both exist,
            // because either order returns roaming and free-ranging above. Branches give the combined posture of all
            // branches, with the widest sweep among them.
            if (!climbingAndSmoking.isEmpty())
            {
                return new PostureAndSweep(Posture.combinedPosture(climbingAndSmoking), overallSweep);
            }
            if (consumingOperand != null)
            {
                // A consumer that is evaluated once for each item of something else would need the
                // stream more than once.
                if (consumingOperand.isEvaluatedRepeatedly())
                {
                    if (reasons != null)
                    {
                        reasons.add("A consuming operand is evaluated repeatedly");
                    }
                    return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                }
                OperandUsage mode = consumingOperand.getUsage();
                // Transmitting or absorbing a consuming child yields a grounded value, because the
                // streamed nodes are fully read by this expression. For other usages, the child's
                // posture and sweep pass through unchanged.
                if (mode == OperandUsage.TRANSMISSION || mode == OperandUsage.ABSORPTION)
                {
                    return new PostureAndSweep(Posture.GROUNDED, Sweep.CONSUMING);
                }

                return consumingOperandSweep;
            }
            // Reached when every operand is motionless, or grounded without being consumed.
            return new PostureAndSweep(Posture.GROUNDED, Sweep.MOTIONLESS);
        }

        [LineNumberTable(new byte[]
                         {
                             160, 195, 105, 53
                         })]
        public static bool isChildlessNodeKind(ItemType type)
        {
            // True only for node tests whose possible kinds include no document or element nodes.
            // Example: a test for attributes or text nodes gives true, while an atomic type gives
            // false because it is not a NodeTest.
            return type is NodeTest && !type.getUType().overlaps(UType.PARENT_NODES);
        }
        
        [LineNumberTable(new byte[]
                         {
                             160, 208, 104, 130, 104, 104, 99, 135
                         })]
        public static Pattern toStreamingPattern(Expression expr, Configuration config)
        {
            // Instructions are not turned into streaming patterns; null is returned for them.
            if (expr is Instruction)
            {
                return null;
            }
            // The expression's adjunct decides whether a pattern exists, and may return null.
            StreamingAdjunct ad = StreamingAdjunct.makeStreamingAdjunct(config, expr);
            Pattern p = ad.toStreamingPattern(config);
            if (p != null)
            {
                // A returned pattern is set not to recover, so errors raised while matching it are
                // not turned into a non-match.
                p.setRecoverable(false);
            }
            return p;
        }
    }
}
