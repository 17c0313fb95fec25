/*
 * Extends the Saxon expression optimizer with rewrites that each return a replacement expression,
 * or the input (sometimes null) when a precondition fails, and most refusals write a trace
 * message. A copy of a path that starts with doc() or document() can become a streaming copy. A
 * filter over an absolute path can become a call on a key registered on the executable's key
 * manager, and a filter over a suitable variable can become an indexed filter. Two helpers serve
 * both the streaming and the key rewrites: one splits composite predicates into nested filters,
 * and one lifts a predicate out of a path. Other overrides inline small functions, turn long
 * choose chains into switch lookups, extract global variables and choose value representations for
 * closures and sequence extents.
 */
using System;
using IKVM.Attributes;
using System.Runtime.CompilerServices;

namespace com.weldelia.extra {

    /// <remarks>
    /// <para>An optimizer that handles the full capability of Saxon.</para> 
    /// </remarks>
    /// 
    [Serializable()]
    public class OptimizerEE : net.sf.saxon.expr.Optimizer
    {


        /// <summary>
        /// Only forwards the configuration to the base optimizer; the type hierarchy used by later
        /// methods is read back from the configuration on each use.
        /// </summary>
        [LineNumberTable(new byte[]{159, 184, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OptimizerEE(net.sf.saxon.Configuration config)
            :base(config)
        {
        }



        /// <remarks>
        /// <para>Try to generate a copy expression that avoids constructing a tree in memory</para> 
        /// </remarks>
        [LineNumberTable(new byte[]{
            58, 107, 107, 144, 139, 130, 140, 103, 103, 118, 
            107, 130, 98, 104, 108, 108, 142, 172, 108, 111, 
            117, 110, 106, 127, 5, 107, 130, 98, 101, 105, 
            127, 5, 107, 194, 99, 108, 110, 108, 154, 103, 
            105, 108, 107, 130, 109, 201, 101, 103, 107, 103, 
            103, 108, 143, 127, 2, 162
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual net.sf.saxon.expr.Expression optimizeStreamingCopy(net.sf.saxon.expr.Expression select)
        {

            // Every refusal returns null so that optimizeCopy can return null too. On success the
            // result is a StreamingCopy built from three parts: the leading doc() or document()
            // call, a Selection built from the steps after any lifted predicates, and a condition
            // that chains those predicates together.
            var path = select as net.sf.saxon.expr.PathExpression;
            if (path == null)
            {
                // Both branches refuse; only the trace text differs, and a DocumentSorter wrapper
                // gets its own message.
                if (select as net.sf.saxon.sort.DocumentSorter != null)
                    trace("Cannot use streaming copy: expression is not provably in document order");
                else
                    trace("Cannot use streaming copy: not a path expression");
                return null;
            }

            var th = getConfiguration().getTypeHierarchy();

            var firstStep = path.getFirstStep();

            // The path must begin with one of these two calls. That call object becomes the
            // document source of the StreamingCopy unchanged.
            if (firstStep as net.sf.saxon.functions.Doc == null && firstStep as net.sf.saxon.functions.Document == null)
            {
                trace("Cannot use streaming copy: path must start with call on doc() or document()");
                return null;
            }

            var docCall = firstStep;

            // From here on, rest holds everything after the document call and is narrowed step by
            // step.
            var rest = path.getRemainingSteps();

            // Starts as a literal true so that each predicate found below can be chained onto it.
            // If no predicate is found, the streaming copy keeps this constant condition.
            net.sf.saxon.expr.Expression condition = net.sf.saxon.expr.Literal.makeLiteral(net.sf.saxon.value.BooleanValue.TRUE);
            {
                // When the remaining steps are a path, promoteUnion lifts a union at its tail up
                // to the top, so the Venn check below can see it. Example: b/(c|d) becomes b/c |
                // b/d.
                net.sf.saxon.expr.PathExpression restPath = rest as net.sf.saxon.expr.PathExpression;
                if (restPath != null)
                {
                    rest = promoteUnion(restPath);
                }
            }
            // For a Venn expression each gathered component is type-checked on its own; for
            // anything else the item type of the whole select expression is checked.
            var venn = rest as net.sf.saxon.expr.VennExpression;
            if (venn != null)
            {
                var components = new java.util.HashSet();
                // Operator code 1 is passed to gatherComponents, which fills a HashSet. Equal
                // components are therefore checked once and the order is lost, which a type check
                // does not depend on.
                venn.gatherComponents(1, (java.util.Set)components);
                var iter = ((java.util.Set)components).iterator();

                while (iter.hasNext())
                {
                    var component = (net.sf.saxon.expr.Expression)iter.next();
                    var componentType = component.getItemType(th);
                    // A component passes if its item type is a subtype of element or of attribute.
                    // The first component that is neither stops the rewrite.
                    if (!th.isSubType(componentType, net.sf.saxon.pattern.NodeKindTest.ELEMENT) && !th.isSubType(componentType, net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE))
                    {
                        trace("Cannot use streaming copy: each component of union must return elements or attributes");
                        return null;
                    }
                }
            }
            else
            {
                // In this branch the tested type is that of the full select expression, doc() call
                // included, not of rest alone.
                var selectType = select.getItemType(th);

                if (!th.isSubType(selectType, net.sf.saxon.pattern.NodeKindTest.ELEMENT) && !th.isSubType(selectType, net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE))
                {
                    trace("Cannot use streaming copy: must be either all-elements or all-attributes");
                    return null;
                }
            }
            // Peels predicates off from the outside in. Each pass takes rest as a FilterExpression
            // directly, or lifts one out of a path with convertToFilterExpression. It then chains
            // the predicate into condition and continues with the expression the filter was
            // applied to. The loop ends when neither form yields a filter.
            while (true)
            {
                net.sf.saxon.expr.FilterExpression filterExp = null;
                {
                    net.sf.saxon.expr.FilterExpression restFilter = rest as net.sf.saxon.expr.FilterExpression;
                    if (restFilter != null)
                    {
                        filterExp = restFilter;
                    }
                    else
                    {
                        var restPath = rest as net.sf.saxon.expr.PathExpression;
                        if (restPath != null)
                        {
                            filterExp = convertToFilterExpression(restPath, this.config.getTypeHierarchy());
                        }
                    }
                }
                if (filterExp == null)
                {
                    break;
                }
                var filter = filterExp.getFilter();
                // isSubtreeExpression must hold for every predicate that is peeled off; a single
                // failure refuses the whole rewrite rather than just that predicate.
                if (!filter.isSubtreeExpression())
                {
                    trace("Cannot use streaming copy: filter looks outside subtree");
                    return null;
                }
                // Example: for rest = x[p][q] the outer filter is q, so the first pass gives (true
                // op10 q) and the second gives ((true op10 q) op10 p), leaving rest = x.
                condition = new net.sf.saxon.expr.BooleanExpression(condition, 10, filter);
                rest = filterExp.getControllingExpression();
            }
            // makeSelection records why it failed in this list. Only the first entry reaches the
            // trace, and an empty list gives the generic text.
            var reasons = new java.util.ArrayList();
            var selection = makeSelection(rest, (java.util.List)reasons);
            if (selection == null)
            {
                var reason = "(unspecified reason)";
                if (!((java.util.List)reasons).isEmpty())
                {
                    reason = ((java.util.List)reasons).get(0).ToString();
                }
                trace("Cannot use streaming copy: " + reason);
                return null;
            }
            // docCall is the first step object taken from the path, reused here and not copied.
            return new com.weldelia.stream.StreamingCopy(docCall, selection, condition);
        }



        /// <summary>
        /// Turns a path whose tail is a union into a union of whole paths that share the same first
        /// step. It recurses first, so unions nested deeper in the tail are lifted before this
        /// level. Example: a/(b/(c|d)) first turns its tail into b/c | b/d, then gathers [b/c, b/d]
        /// and returns Venn(a/(b/c), a/(b/d)) with operator code 1. The first branch reuses the
        /// original first step and later branches use copies. With fewer than two operands p is
        /// returned unchanged.
        /// </summary>
        [LineNumberTable(new byte[]{
            160, 77, 103, 103, 107, 140, 103, 103, 108, 130, 
            115, 112, 63, 1, 200
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static net.sf.saxon.expr.Expression promoteUnion(net.sf.saxon.expr.PathExpression p)
        {
            var firstStep = p.getFirstStep();

            var rest = p.getRemainingSteps();

            {
                net.sf.saxon.expr.PathExpression restPath = rest as net.sf.saxon.expr.PathExpression;
                if (restPath != null)
                {
                    rest = promoteUnion(restPath);
                }
            }
            var operands = new java.util.ArrayList(3);

            // A tail that is not a Venn with operator code 1 gives a one-element list, so the size
            // check below returns p.
            gatherUnionOperands(rest, (java.util.List)operands);

            if (((java.util.List)operands).size() < 2)
            {
                return p;
            }
            net.sf.saxon.expr.Expression result = new net.sf.saxon.expr.PathExpression(firstStep, (net.sf.saxon.expr.Expression)((java.util.List)operands).get(0));
            for (int i = 1; i < ((java.util.List)operands).size(); i++)
            {
                // Branches are combined left-deep, so with operands [b, c, d] the result is
                // Venn(Venn(a/b, a/c), a/d).
                result = new net.sf.saxon.expr.VennExpression(result, 1, new net.sf.saxon.expr.PathExpression((net.sf.saxon.expr.Expression)firstStep.copy(), (net.sf.saxon.expr.Expression)((java.util.List)operands).get(i)));
            }
            return result;
        }



        /// <summary>
        /// Moves a non-positional predicate that sits on the last step of a path out to the whole
        /// path, and returns null when the tail is not such a filter. It collects the leading
        /// steps, then rebuilds the path around the filter's base from right to left, copying
        /// pathExp's location onto each rebuilt path. Example: a/b/c[p] gives steps [a, b],
        /// predicate p and base c, and returns (a/(b/c))[p].
        /// </summary>
        [LineNumberTable(new byte[]{
            161, 220, 103, 103, 103, 104, 107, 108, 104, 142, 
            107, 113, 108, 109, 108, 114, 118, 13, 200, 147, 
            112, 103, 228, 70, 107, 140, 106, 104, 109, 195
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.FilterExpression convertToFilterExpression(net.sf.saxon.expr.PathExpression pathExp, net.sf.saxon.type.TypeHierarchy th)
        {

            var step = pathExp.getFirstStep();

            var rest = pathExp.getRemainingSteps();

            var steps = new java.util.ArrayList(3);
            ((java.util.List)steps).add(step);
            while (true)
            {
                // Walks down the right-nested chain of steps; the loop ends at the first tail that
                // is not a path, which holds the candidate filter.
                if (!(rest as net.sf.saxon.expr.PathExpression != null))
                {
                    break;
                }
                step = ((net.sf.saxon.expr.PathExpression)rest).getFirstStep();
                ((java.util.List)steps).add(step);
                rest = ((net.sf.saxon.expr.PathExpression)rest).getRemainingSteps();
            }
            // Positional predicates are never moved, so only predicates whose result does not
            // depend on position within the last step are lifted out.
            if (rest as net.sf.saxon.expr.FilterExpression != null && !((net.sf.saxon.expr.FilterExpression)rest).isPositional(th))
            {
                var filter = ((net.sf.saxon.expr.FilterExpression)rest).getFilter();

                var controlling = ((net.sf.saxon.expr.FilterExpression)rest).getControllingExpression();

                // Records, before rebuilding, whether the base of the filter was itself a filter,
                // as in c[q][p]. The inner predicate q then stays inside the rebuilt path and
                // needs its own lift.
                var nestedFilter = controlling as net.sf.saxon.expr.FilterExpression != null;

                for (int i = ((java.util.List)steps).size() - 1; i >= 0; i--)
                {
                    controlling = new net.sf.saxon.expr.PathExpression((net.sf.saxon.expr.Expression)((java.util.List)steps).get(i), controlling);
                    net.sf.saxon.expr.ExpressionTool.copyLocationInfo(pathExp, (net.sf.saxon.expr.PathExpression)controlling);
                }
                // controlling is always a rebuilt path here because steps holds at least the first
                // step. The recursive call lifts the inner predicate the same way, and if it
                // returns null the rebuilt path is kept.
                if (controlling as net.sf.saxon.expr.PathExpression != null && nestedFilter)
                {
                    var converted = convertToFilterExpression((net.sf.saxon.expr.PathExpression)controlling, th);
                    if (converted != null)
                    {
                        controlling = converted;
                    }
                }
                // A BooleanExpression predicate is split into one filter per component by
                // expandComplexFilter. That result is returned directly, without the trace below.
                if (filter as net.sf.saxon.expr.BooleanExpression != null)
                {
                    return expandComplexFilter(controlling, filter);
                }
                var result = new net.sf.saxon.expr.FilterExpression(controlling, filter);

                net.sf.saxon.expr.ExpressionTool.copyLocationInfo(pathExp, result);

                trace("Moved predicate to outer level of path expression: ", result);
                return result;
            }
            return null;
        }



        /// <summary>
        /// Builds the Selection for a streaming copy. A Venn with operator code 1 becomes a
        /// UnionSelection of its two operands, each built recursively. Axis and path expressions go
        /// to SelectionParser.makePathSelection with the same explainer. Anything else adds a
        /// reason and returns null.
        /// </summary>
        [LineNumberTable(new byte[]{
            160, 107, 124, 108, 106, 106, 108, 130, 106, 107, 
            106, 107, 138, 108
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static com.weldelia.stream.Selection makeSelection(net.sf.saxon.expr.Expression exp, java.util.List explainer)
        {
            if (exp as net.sf.saxon.expr.VennExpression != null && ((net.sf.saxon.expr.VennExpression)exp).getOperator() == 1)
            {
                var operands = ((net.sf.saxon.expr.VennExpression)exp).getOperands();

                // Both sides are built even when the left one fails, so explainer may gather
                // reasons from each. A null on either side makes the whole union null.
                var left = makeSelection(operands[0], explainer);

                var right = makeSelection(operands[1], explainer);

                if (left == null || right == null)
                {
                    return null;
                }
                return new com.weldelia.stream.UnionSelection(left, right);
            }
            if (exp as net.sf.saxon.expr.AxisExpression != null)
            {
                return com.weldelia.sdoc.SelectionParser.makePathSelection(exp, explainer);
            }
            if (exp as net.sf.saxon.expr.PathExpression != null)
            {
                return com.weldelia.sdoc.SelectionParser.makePathSelection(exp, explainer);
            }
            explainer.add("Expression must be a union, path, or axis expression");
            return null;
        }



        /// <summary>
        /// Flattens nested Venn expressions with operator code 1 into list, left operand before
        /// right, so (a|b)|c yields [a, b, c]. Any other expression, including a Venn with another
        /// operator, is added as one entry.
        /// </summary>
        [LineNumberTable(new byte[]{
            160, 97, 124, 108, 105, 105, 101, 136
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void gatherUnionOperands(net.sf.saxon.expr.Expression exp, java.util.List list)
        {
            if (exp as net.sf.saxon.expr.VennExpression != null && ((net.sf.saxon.expr.VennExpression)exp).getOperator() == 1)
            {
                var operands = ((net.sf.saxon.expr.VennExpression)exp).getOperands();

                gatherUnionOperands(operands[0], list);
                gatherUnionOperands(operands[1], list);
                return;
            }
            ((java.util.List)list).add(exp);
        }



        /// <summary>
        /// Splits boolExp into the components listed by BooleanExpression.listAndComponents and
        /// wraps inner in one FilterExpression per component, in list order. The first component
        /// therefore becomes the innermost predicate and the last the outermost. Example: inner x
        /// with components [p, q] gives x[p][q], with the location copied from the current inner at
        /// each step.
        /// </summary>
        [LineNumberTable(new byte[]{
            162, 14, 103, 103, 110, 115, 103, 227, 61, 230, 
            69, 108
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private net.sf.saxon.expr.FilterExpression expandComplexFilter(net.sf.saxon.expr.Expression inner, net.sf.saxon.expr.Expression boolExp)
        {

            var components = new java.util.ArrayList(4);

            net.sf.saxon.expr.BooleanExpression.listAndComponents(boolExp, (java.util.List)components);

            for (int i = 0; i < ((java.util.List)components).size(); i++)
            {
                var filterExp = new net.sf.saxon.expr.FilterExpression(inner, (net.sf.saxon.expr.Expression)((java.util.List)components).get(i));

                net.sf.saxon.expr.ExpressionTool.copyLocationInfo(inner, filterExp);

                inner = filterExp;
            }
            trace("Split composite predicate into multiple predicates: ", inner);
            return (net.sf.saxon.expr.FilterExpression)inner;
        }



        /// <summary>
        /// Replaces a filter by a call on a generated key. The controlling expression becomes the
        /// key's match through a PathFinder, the focus-dependent operand of the predicate becomes
        /// the use expression, and the other operand becomes the value looked up. start is the
        /// expression the key is searched from. A predicate that is not indexable is retried one
        /// level in through tryConvertingInnerPredicate; other failed preconditions return null.
        /// </summary>
        [LineNumberTable(new byte[]{
            161, 23, 112, 148, 108, 109, 102, 108, 130, 138, 
            143, 135, 241, 69, 170, 109, 105, 114, 178, 146, 
            226, 69, 104, 218, 162, 109, 104, 104, 163, 104, 
            138, 108, 111, 104, 106, 113, 226, 79, 137, 135, 
            111, 191, 8, 159, 38, 105, 119, 135, 127, 2, 
            159, 43, 105, 119, 135, 223, 2, 104, 103, 143, 
            162, 109, 113, 140, 109, 154, 115, 105, 105, 191, 
            26, 112, 200, 191, 23, 5, 98, 173, 144, 208, 
            103, 121, 127, 23, 99, 146, 137, 137, 105, 116, 
            105, 100, 101, 147, 104, 109
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private net.sf.saxon.expr.Expression convertFilterExpressionToKey(net.sf.saxon.expr.FilterExpression exp, net.sf.saxon.expr.ExpressionVisitor visitor, net.sf.saxon.expr.Expression start)
        {

            // Composite predicates are split first, so exp becomes the outer filter of the split
            // chain and only its last component is tested below. Earlier components are reached
            // through tryConvertingInnerPredicate.
            if (exp.getFilter() as net.sf.saxon.expr.BooleanExpression != null)
            {
                exp = expandComplexFilter(exp.getControllingExpression(), exp.getFilter());
            }
            var th = visitor.getConfiguration().getTypeHierarchy();

            // isIndexableFilter returns 1 when the left operand holds the key values, -1 when the
            // right one does, and 0 when neither qualifies.
            var indexable = isIndexableFilter(exp.getFilter());

            if (indexable == 0)
            {
                // Positional predicates end the search with null; other non-indexable predicates
                // are tried one filter level in.
                if (exp.isPositional(th))
                {
                    return null;
                }
                return tryConvertingInnerPredicate(exp, visitor, start);
            }
            var firstOperandIsKey = indexable > 0;
            var controlling = exp.getControllingExpression();

            // Any dependency bit outside mask -1043 on the controlling expression sends the work
            // to the inner predicate. The use expression is checked against mask -1027 below, and
            // there a hit returns null.
            if ((controlling.getDependencies() & -1043) != 0)
            {
                return tryConvertingInnerPredicate(exp, visitor, start);
            }
            var comparison = (net.sf.saxon.expr.ComparisonExpression)exp.getFilter();

            var operands = comparison.getOperands();

            // Example: for a predicate E = K where only E depends on the focus, indexable is 1, so
            // E becomes useExp and K becomes keyValue; for K = E the roles swap.
            var useExp = operands[firstOperandIsKey ? 0 : 1];

            var keyValue = operands[firstOperandIsKey ? 1 : 0];

            if ((useExp.getDependencies() & -1027) != 0)
            {
                return null;
            }
            var properties = controlling.getSpecialProperties();

            // Both special property bits 4194304 and 8388608 must be set on the controlling
            // expression; if either is missing, no key is made.
            if ((properties & 4194304) == 0 || (properties & 8388608) == 0)
            {
                return null;
            }
            // When property bit 131072 is absent, the match expression is wrapped in a
            // DocumentSorter and the location is copied onto the wrapper before PathFinder sees
            // it.
            if ((properties & 131072) == 0)
            {
                var sorter = new net.sf.saxon.sort.DocumentSorter(controlling);

                net.sf.saxon.expr.ExpressionTool.copyLocationInfo(controlling, sorter);

                controlling = sorter;
            }
            var finder = new PathFinder(controlling);

            var useType = useExp.getItemType(th);

            // A non-atomic use expression is atomized and simplified, and its type is read again.
            // If the atomized type is external, no key is made.
            if (!useType.isAtomicType())
            {
                useExp = new net.sf.saxon.expr.Atomizer(useExp).simplify(visitor);
                net.sf.saxon.expr.ExpressionTool.copyLocationInfo(exp, useExp);
                useType = useExp.getItemType(th);
                if (((net.sf.saxon.type.SimpleType)(net.sf.saxon.type.AtomicType)useType).isExternalType())
                {
                    return null;
                }
            }
            // When the comparison converts untyped values, the side typed anyAtomic or
            // untypedAtomic is wrapped in a converter to the other side's type, with numeric types
            // widened to double. Example: an untyped use expression compared with an xs:integer
            // value converts the use values to xs:double. Nothing is converted when both sides are
            // anyAtomic, or when the other side is untyped or a string subtype.
            var convertUntyped = comparison.convertsUntypedToOther();

            if (convertUntyped)
            {
                var otherType = keyValue.getItemType(th).getAtomizedItemType();

                if (!(useType.Equals(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC) && otherType.Equals(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC)))
                {
                    if ((useType.Equals(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC) || useType.Equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC)) && !otherType.Equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) && !th.isSubType(otherType, net.sf.saxon.type.BuiltInAtomicType.STRING))
                    {
                        net.sf.saxon.type.AtomicType targetType = otherType;

                        if (th.isSubType(targetType, net.sf.saxon.type.BuiltInAtomicType.NUMERIC))
                        {
                            targetType = net.sf.saxon.type.BuiltInAtomicType.DOUBLE;
                        }
                        useExp = new net.sf.saxon.expr.AtomicSequenceConverter(useExp, targetType);
                    }
                    else if ((otherType.Equals(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC) || otherType.Equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC)) && !useType.Equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) && !th.isSubType(useType, net.sf.saxon.type.BuiltInAtomicType.STRING))
                    {
                        net.sf.saxon.type.AtomicType targetType = otherType;

                        if (th.isSubType(targetType, net.sf.saxon.type.BuiltInAtomicType.NUMERIC))
                        {
                            targetType = net.sf.saxon.type.BuiltInAtomicType.DOUBLE;
                        }
                        keyValue = new net.sf.saxon.expr.AtomicSequenceConverter(keyValue, targetType);
                    }
                }
            }
            // A missing executable is reported on standard error and the filter is left as it was
            // by returning null.
            var executable = visitor.getExecutable();

            if (executable == null)
            {
                java.lang.System.err.println("Internal problem prevents optimization using an index: please report");
                return null;
            }
            // One fresh slot manager holds the local slots of the match expression first, then
            // those of the use expression starting at the number returned for the match, and it
            // becomes the key's stack frame map.
            var slotManager = visitor.getConfiguration().makeSlotManager();

            var nextSlot = net.sf.saxon.expr.ExpressionTool.allocateSlots(finder.getSelectionExpression(), 0, (net.sf.saxon.instruct.SlotManager)slotManager);

            net.sf.saxon.expr.ExpressionTool.allocateSlots(useExp, nextSlot, (net.sf.saxon.instruct.SlotManager)slotManager);

            var collationName = visitor.getStaticContext().getDefaultCollationName();

            // The key uses the default collation name of the static context, resolved through the
            // executable's named collations.
            var keyDefinition = new net.sf.saxon.trans.KeyDefinition(finder, useExp, collationName, visitor.getExecutable().getNamedCollation(collationName));

            keyDefinition.setIndexedItemType((net.sf.saxon.type.BuiltInAtomicType)useType.getPrimitiveItemType());
            keyDefinition.setConvertUntypedToOther(convertUntyped);
            keyDefinition.setStackFrameMap((net.sf.saxon.instruct.SlotManager)slotManager);

            // The local part is kk followed by 100 plus the current number of key definitions.
            // Example: with two existing definitions the name is kk102.
            var keyName = new net.sf.saxon.om.StructuredQName("saxon", "http://saxon.sf.net/", "kk" + (100 + executable.getKeyManager().getNumberOfKeyDefinitions()));
            // A ValueComparison predicate makes the key compare strictly; for other comparison
            // kinds the key is left at its default.
            if (exp.getFilter() as net.sf.saxon.expr.ValueComparison != null)
            {
                keyDefinition.setStrictComparison(true);
            }
            try
            {
                executable.getKeyManager().addKeyDefinition((net.sf.saxon.om.StructuredQName)keyName, (net.sf.saxon.trans.KeyDefinition)keyDefinition, visitor.getConfiguration());
            }

            catch (net.sf.saxon.trans.XPathException err)
            {
                // A failure to register the key is rethrown as an AssertionError instead of being
                // turned into a null result.
                throw new java.lang.AssertionError(err);
            }
            // The definition set is looked up again by the generated name, and that set is what
            // the key call below refers to.
            var keySet = executable.getKeyManager().getKeyDefinitionSet((net.sf.saxon.om.StructuredQName)keyName);

            net.sf.saxon.expr.Expression result;
            // When the cardinality of start is anything but code 16384, the key call is placed in
            // a for expression over start, wrapped in a DocumentSorter unless it has property bit
            // 131072. Each item is then searched in turn. Otherwise the key is searched directly
            // from start.
            if (start.getCardinality() != 16384)
            {
                var forExp = new net.sf.saxon.expr.ForExpression();
                forExp.setRequiredType(net.sf.saxon.value.SequenceType.makeSequenceType(start.getItemType(th), start.getCardinality()));
                // The range variable is named dd followed by this for expression's hash code.
                forExp.setVariableQName(new net.sf.saxon.om.StructuredQName("dd", "http://saxon.sf.net/", "dd" + forExp.GetHashCode()));
                net.sf.saxon.expr.Expression sequence = start;
                if ((sequence.getSpecialProperties() & 131072) == 0)
                {
                    sequence = new net.sf.saxon.sort.DocumentSorter(sequence);
                }
                forExp.setSequence(sequence);

                var rangeVariable = new net.sf.saxon.expr.LocalVariableReference(forExp);

                var keyCall = net.sf.saxon.functions.KeyFn.internalKeyCall(keySet, ((net.sf.saxon.om.StructuredQName)keyName).getDisplayName(), keyValue, rangeVariable);

                forExp.setAction(keyCall);
                result = forExp;
            }
            else
            {
                result = net.sf.saxon.functions.KeyFn.internalKeyCall(keySet, ((net.sf.saxon.om.StructuredQName)keyName).getDisplayName(), keyValue, start);
            }
            // The location is copied from the original filter so that the trace and any later
            // error point at the source expression.
            net.sf.saxon.expr.ExpressionTool.copyLocationInfo(exp, result);

            trace("Replaced filter expression with call to key function: ", result);
            return result;
        }



        /// <summary>
        /// Looks through the controlling expression for a path that can anchor a key search. A
        /// let-bound variable reference is replaced by its let sequence, and DocumentSorter and
        /// LazyExpression wrappers are unwrapped. When a path is reached and it can be made
        /// absolute, its first step is passed as start to convertFilterExpressionToKey. A path that
        /// can't be made absolute, or a variable bound by anything but a let, gives null. If the
        /// chain ends at another filter, the search restarts with that filter as exp.
        /// </summary>
        [LineNumberTable(new byte[]{
            160, 232, 135, 107, 133, 107, 108, 107, 145, 162, 
            109, 142, 107, 142, 107, 176, 162, 103, 108, 105, 
            103, 130, 105
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private net.sf.saxon.expr.Expression tryToConvertFilterExpressionToKey(net.sf.saxon.expr.FilterExpression exp, net.sf.saxon.expr.ExpressionVisitor visitor)
        {

            var controlling = exp.getControllingExpression();

            while (true)
            {
                var path = controlling as net.sf.saxon.expr.PathExpression;
                if (path != null)
                {
                    var th = visitor.getConfiguration().getTypeHierarchy();

                    var absolutePath = path.tryToMakeAbsolute(th);

                    if (absolutePath == null)
                    {
                        return null;
                    }
                    var firstStep = absolutePath.getFirstStep();

                    return convertFilterExpressionToKey(exp, visitor, firstStep);
                }
                {
                    net.sf.saxon.expr.VariableReference varRef = controlling as net.sf.saxon.expr.VariableReference;
                    if (varRef != null)
                    {
                        var binding = varRef.getBinding();

                        if (binding is net.sf.saxon.expr.LetExpression)
                        {
                            controlling = ((net.sf.saxon.expr.LetExpression)binding).getSequence();
                            continue;
                        }
                        return null;
                    }
                }

                {
                    net.sf.saxon.sort.DocumentSorter sorter = controlling as net.sf.saxon.sort.DocumentSorter;
                    if (sorter != null)
                    {
                        controlling = sorter.getBaseExpression();
                        continue;
                    }
                }

                {
                    net.sf.saxon.expr.LazyExpression lazy = controlling as net.sf.saxon.expr.LazyExpression;
                    if (lazy != null)
                    {
                        controlling = lazy.getBaseExpression();
                        continue;
                    }
                }
                break;
            }
            if (controlling as net.sf.saxon.expr.FilterExpression != null)
            {
                return tryToConvertFilterExpressionToKey((net.sf.saxon.expr.FilterExpression)controlling, visitor);
            }
            return null;
        }



        /// <summary>
        /// Only comparisons whose singleton operator code is 50 are examined; every other predicate
        /// gives 0. The sign that isIndexableComparison returns tells which operand holds the key
        /// values.
        /// </summary>
        [LineNumberTable(new byte[]{ 162, 35, 157, 142 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int isIndexableFilter(net.sf.saxon.expr.Expression filter)
        {
            if (filter as net.sf.saxon.expr.ComparisonExpression != null && ((net.sf.saxon.expr.ComparisonExpression)filter).getSingletonOperator() == 50)
            {
                return isIndexableComparison((net.sf.saxon.expr.ComparisonExpression)filter);
            }
            return 0;
        }



        /// <summary>
        /// Handles x[p][q] where q can't drive a key. x[p] is converted with the same start, and q
        /// is put back as a filter over the key call, giving keycall[q] with the location of exp.
        /// The inner conversion may itself descend further. Returns null when the base is not a
        /// filter or the inner conversion fails.
        /// </summary>
        [LineNumberTable(new byte[]{
            161, 192, 103, 139, 103, 111, 102, 104, 103, 130, 
            162
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private net.sf.saxon.expr.Expression tryConvertingInnerPredicate(net.sf.saxon.expr.FilterExpression exp, net.sf.saxon.expr.ExpressionVisitor visitor, net.sf.saxon.expr.Expression start)
        {

            var controlling = exp.getControllingExpression();

            if (controlling as net.sf.saxon.expr.FilterExpression != null)
            {
                var outerFilter = exp.getFilter();

                var keyExp = convertFilterExpressionToKey((net.sf.saxon.expr.FilterExpression)controlling, visitor, start);

                if (keyExp != null)
                {
                    var result = new net.sf.saxon.expr.FilterExpression(keyExp, outerFilter);

                    net.sf.saxon.expr.ExpressionTool.copyLocationInfo(exp, result);

                    return result;
                }
                return null;
            }
            return null;
        }



        /// <summary>
        /// Returns 1 when only the left operand depends on the focus and the left lacks dependency
        /// bit 128, and -1 for the mirror case on the right. It returns 0 otherwise, including when
        /// both operands or neither depend on the focus. Example: a focus-dependent left side
        /// compared with a constant gives 1 unless the left carries bit 128.
        /// </summary>
        [LineNumberTable(new byte[]{
            162, 51, 105, 105, 103, 121, 104, 154, 115, 130, 
            116, 130
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int isIndexableComparison(net.sf.saxon.expr.ComparisonExpression exp)
        {

            var left = exp.getOperands()[0];

            var right = exp.getOperands()[1];

            var leftDependsOnFocus = net.sf.saxon.expr.ExpressionTool.dependsOnFocus(left);

            var leftDependsOnVariables = (left.getDependencies() & 128) != 0;

            var rightDependsOnFocus = net.sf.saxon.expr.ExpressionTool.dependsOnFocus(right);

            var rightDependsOnVariables = (right.getDependencies() & 128) != 0;

            if (leftDependsOnFocus && !rightDependsOnFocus && !leftDependsOnVariables)
            {
                return 1;
            }
            if (rightDependsOnFocus && !leftDependsOnFocus && !rightDependsOnVariables)
            {
                return -1;
            }
            return 0;
        }



        /// <summary>
        /// Searches body and its subexpressions depth-first and returns true at the first instance
        /// of any listed instruction or function class. tryInlineFunctionCall refuses to inline any
        /// body for which this holds.
        /// </summary>
        [LineNumberTable(new byte[]{
            162, 187, 191, 46, 130, 114, 108, 107, 130, 98
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool changesXsltContext(net.sf.saxon.expr.Expression body)
        {
            if (body as net.sf.saxon.instruct.ResultDocument != null || body as net.sf.saxon.instruct.CallTemplate != null || body as net.sf.saxon.instruct.ApplyTemplates != null || body as net.sf.saxon.instruct.NextMatch != null || body as net.sf.saxon.instruct.ApplyImports != null || body as net.sf.saxon.functions.RegexGroup != null || body as net.sf.saxon.functions.CurrentGroup != null)
            {
                return true;
            }
            var subExpressions = body.iterateSubExpressions();

            while (subExpressions.hasNext())
            {
                var child = (net.sf.saxon.expr.Expression)subExpressions.next();

                if (changesXsltContext(child))
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// With backwards compatibility on, the base version decides. Otherwise only operator code
        /// 6 is changed: if either operand may yield more than one item, it becomes a
        /// GeneralComparisonEE with the same operands and operator. Singleton operands and other
        /// operators return gc unchanged.
        /// </summary>
        [LineNumberTable(new byte[]{
            159, 129, 99, 102, 107, 108, 103, 100, 100, 104, 
            104, 110, 176
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.BinaryExpression simplifyGeneralComparison(net.sf.saxon.expr.GeneralComparison gc, bool backwardsCompatible)
        {

            if (backwardsCompatible)
            {
                return base.simplifyGeneralComparison(gc, true);
            }
            if (gc.getOperator() == 6)
            {
                var operands = gc.getOperands();

                var left = operands[0];

                var right = operands[1];

                var leftMany = net.sf.saxon.value.Cardinality.expectsMany(left);

                var rightMany = net.sf.saxon.value.Cardinality.expectsMany(right);

                if (leftMany || rightMany)
                {
                    return new GeneralComparisonEE(left, gc.getOperator(), right);
                }
            }
            return gc;
        }



        /// <summary>
        /// The base optimizer's result wins when it has one. The streaming copy is tried only
        /// afterwards and only when the configuration reports multi-threading.
        /// </summary>
        [LineNumberTable(new byte[]{ 28, 104, 102, 130, 112, 162, 104, 102, 103, 171 })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression optimizeCopy(net.sf.saxon.expr.Expression select)
        {

            var baseResult = base.optimizeCopy(select);

            if (baseResult != null)
            {
                return baseResult;
            }
            if (!this.config.isMultiThreading())
            {
                return null;
            }
            var streamingCopy = optimizeStreamingCopy(select);

            // The location is copied and the trace is written only on success; a null from
            // optimizeStreamingCopy is returned as it is.
            if (streamingCopy != null)
            {
                net.sf.saxon.expr.ExpressionTool.copyLocationInfo(select, streamingCopy);
                trace("Using streaming copy");
            }
            return streamingCopy;
        }



        /// <summary>
        /// Chooses the value kind for ref. Code 1 gives a plain Closure and code 10000 gives an
        /// IndexedValue filled by iterating expression in context right away. Every other value
        /// gives a MemoClosure.
        /// </summary>
        [LineNumberTable(new byte[]{
            160, 131, 103, 109, 107, 148
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.value.Value makeClosure(net.sf.saxon.expr.Expression expression, int @ref, net.sf.saxon.expr.XPathContext context)
        {
            if (@ref == 1)
            {
                return new net.sf.saxon.value.Closure();
            }
            if (@ref == 10000)
            {
                return new IndexedValue(expression.iterate(context));
            }
            return new net.sf.saxon.value.MemoClosure();
        }



        /// <summary>
        /// Evaluates expression in context straight away. Ref 10000 keeps the items in an
        /// IndexedValue, as in makeClosure, and any other ref keeps them in a plain sequence
        /// extent.
        /// </summary>
        [LineNumberTable(new byte[]{ 160, 149, 107, 148 })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.om.ValueRepresentation makeSequenceExtent(net.sf.saxon.expr.Expression expression, int @ref, net.sf.saxon.expr.XPathContext context)
        {
            if (@ref == 10000)
            {
                return new IndexedValue(expression.iterate(context));
            }
            return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(expression.iterate(context));
        }



        /// <summary>
        /// Makes the path absolute, then looks for a filter in its remaining steps. The filter can
        /// be a direct one, split first when its predicate is a BooleanExpression, or a predicate
        /// lifted out by convertToFilterExpression. The first step of the absolute path becomes
        /// start for convertFilterExpressionToKey. Returns null if the path can't be made absolute
        /// or no filter is found.
        /// </summary>
        [LineNumberTable(new byte[]{
            160, 164, 140, 104, 102, 103, 98, 107, 103, 112, 
            152, 107, 142, 102, 177
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression convertPathExpressionToKey(net.sf.saxon.expr.PathExpression pathExp, net.sf.saxon.expr.ExpressionVisitor visitor)
        {

            var th = visitor.getConfiguration().getTypeHierarchy();

            var absolutePath = pathExp.tryToMakeAbsolute(th);

            if (absolutePath != null)
            {
                var rest = absolutePath.getRemainingSteps();

                net.sf.saxon.expr.FilterExpression filterExp = null;
                if (rest as net.sf.saxon.expr.FilterExpression != null)
                {
                    var restFilter = (net.sf.saxon.expr.FilterExpression)rest;

                    if (restFilter.getFilter() as net.sf.saxon.expr.BooleanExpression != null)
                    {
                        filterExp = expandComplexFilter(restFilter.getControllingExpression(), restFilter.getFilter());
                    }
                    else
                    {
                        filterExp = restFilter;
                    }
                }
                else
                {
                    if (rest as net.sf.saxon.expr.PathExpression != null)
                    {
                        filterExp = convertToFilterExpression((net.sf.saxon.expr.PathExpression)rest, th);
                    }
                }
                if (filterExp != null)
                {
                    return convertFilterExpressionToKey(filterExp, visitor, absolutePath.getFirstStep());
                }
            }
            return null;
        }



        /// <summary>
        /// Tries a key rewrite first. If that gives nothing and the filter runs over a variable,
        /// the binding decides the result. A let inside a looping subexpression, a user function
        /// parameter when isLoopingSubexpression(null) holds, or a global variable is marked as
        /// indexed, and the filter becomes an IndexedFilterExpression with indexFirstOperand passed
        /// through. Every other case returns f unchanged.
        /// </summary>
        [LineNumberTable(new byte[]{
            159, 65, 131, 105, 102, 191, 10, 112, 145, 156, 
            107, 191, 50, 151, 108, 191, 40, 107, 107, 255, 
            40, 72, 5, 97, 130
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression tryIndexedFilter(net.sf.saxon.expr.FilterExpression f, net.sf.saxon.expr.ExpressionVisitor visitor, bool indexFirstOperand)
        {
            try
            {
                var result = this.tryToConvertFilterExpressionToKey(f, visitor);
                if (result != null)
                {
                    return result;
                }
            }

            catch (net.sf.saxon.trans.XPathException)
            {
                // An error in the key attempt returns f at once and skips the variable-based
                // attempts below.
                return f;
            }

            if (f.getControllingExpression() as net.sf.saxon.expr.VariableReference != null)
            {
                var binding = ((net.sf.saxon.expr.VariableReference)f.getControllingExpression()).getBinding();

                try
                {
                    // Each binding kind is marked through its own setter before the
                    // IndexedFilterExpression is built; the predicate is cast to
                    // ComparisonExpression as it stands.
                    if (binding as net.sf.saxon.expr.LetExpression != null && visitor.isLoopingSubexpression((net.sf.saxon.expr.LetExpression)binding))
                    {
                        ((net.sf.saxon.expr.LetExpression)binding).setIndexedVariable();

                        return new IndexedFilterExpression((net.sf.saxon.expr.VariableReference)f.getControllingExpression(), (net.sf.saxon.expr.ComparisonExpression)f.getFilter(), indexFirstOperand);
                    }
                }

                catch (net.sf.saxon.trans.XPathException)
                {
                    return f;
                }

                try
                {
                    if (binding as net.sf.saxon.instruct.UserFunctionParameter != null && visitor.isLoopingSubexpression(null))
                    {
                        ((net.sf.saxon.instruct.UserFunctionParameter)binding).setIndexedVariable(true);

                        return new IndexedFilterExpression((net.sf.saxon.expr.VariableReference)f.getControllingExpression(), (net.sf.saxon.expr.ComparisonExpression)f.getFilter(), indexFirstOperand);
                    }
                }

                catch (net.sf.saxon.trans.XPathException)
                {
                    return f;
                }

                try
                {
                    if (binding as net.sf.saxon.instruct.GlobalVariable != null)
                    {
                        ((net.sf.saxon.instruct.GlobalVariable)binding).setIndexedVariable();

                        return new IndexedFilterExpression((net.sf.saxon.expr.VariableReference)f.getControllingExpression(), (net.sf.saxon.expr.ComparisonExpression)f.getFilter(), indexFirstOperand);
                    }
                }

                catch (net.sf.saxon.trans.XPathException)
                {
                    return f;
                }
            }
            return f;
        }



        /// <summary>
        /// Wraps iter in an IndexedValue, the same form that makeClosure and makeSequenceExtent
        /// produce for ref 10000.
        /// </summary>
        [LineNumberTable((ushort)710)]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.om.ValueRepresentation makeIndexedValue(net.sf.saxon.om.SequenceIterator iter)
        {
            return new IndexedValue(iter);
        }



        /// <summary>
        /// When the path starts at a variable reference, possibly behind an ItemChecker that
        /// requires a node test, and the remaining steps carry property bit 131072, sorter is made
        /// conditional on exists(tail(start, 2)). The sort then runs only when the start value
        /// holds at least two items. Otherwise sorter is returned unchanged.
        /// </summary>
        [LineNumberTable(new byte[]{
            162, 103, 103, 98, 159, 1, 140, 103, 103, 119, 
            104, 106, 119, 139
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression makeConditionalDocumentSorter(net.sf.saxon.sort.DocumentSorter sorter, net.sf.saxon.expr.PathExpression path)
        {

            var firstStep = path.getFirstStep();

            var start = firstStep;

            if (firstStep as net.sf.saxon.expr.ItemChecker != null && ((net.sf.saxon.expr.ItemChecker)firstStep).getRequiredType() as net.sf.saxon.pattern.NodeTest != null)
            {
                start = ((net.sf.saxon.expr.ItemChecker)firstStep).getBaseExpression();
            }
            var rest = path.getRemainingSteps();

            var restProperties = rest.getSpecialProperties();

            if (start as net.sf.saxon.expr.VariableReference != null && (restProperties & 131072) != 0)
            {
                // The copy is taken of firstStep, not of start, so an ItemChecker wrapper, when
                // present, stays in the exists test.
                var startCopy = firstStep.copy();

                var tail = new net.sf.saxon.expr.TailExpression(startCopy, 2);

                var existsCall = net.sf.saxon.functions.SystemFunction.makeSystemFunction("exists", new net.sf.saxon.expr.Expression[]{tail});

                return new net.sf.saxon.sort.ConditionalSorter(existsCall, sorter);
            }
            return sorter;
        }



        /// <summary>
        /// Inlines a user function only when gatherCalledFunctions finds no calls in its body,
        /// changesXsltContext is false, the body's expression size is at most 15, and the function
        /// is not a memo function. The copied body is wrapped in one let per parameter, from the
        /// last parameter outward. Example: f($a, $b) called as f(1, 2) becomes let $a := 1 return
        /// let $b := 2 return body. A failed copy or any XPathException returns the original call.
        /// </summary>
        [LineNumberTable(new byte[]{
            162, 133, 135, 104, 108, 255, 33, 70, 166, 191, 
            2, 5, 97, 130, 104, 111, 103, 103, 110, 110, 
            112, 104, 106, 227, 56, 232, 74, 140, 104, 127, 
            35, 127, 23, 97, 162
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression tryInlineFunctionCall(net.sf.saxon.expr.UserFunctionCall functionCall, net.sf.saxon.expr.ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
        {

            var function = functionCall.getFunction();

            var calledFunctions = new java.util.ArrayList(10);

            net.sf.saxon.expr.ExpressionTool.gatherCalledFunctions(function.getBody(), (java.util.List)calledFunctions);

            var canInline = !(!((java.util.List)calledFunctions).isEmpty() || changesXsltContext(function.getBody()) || net.sf.saxon.expr.ExpressionTool.expressionSize(function.getBody()) > 15 || function.isMemoFunction());

            if (canInline)
            {
                net.sf.saxon.expr.Expression body;
                try
                {
                    body = function.getBody().copy();
                }

                catch (java.lang.UnsupportedOperationException)
                {
                    return functionCall;
                }

                var parameters = function.getParameterDefinitions();

                for (int i = parameters.Length - 1; i >= 0; i--)
                {
                    var parameter = parameters[i];

                    var let = new net.sf.saxon.expr.LetExpression();
                    let.setRequiredType(parameter.getRequiredType());
                    let.setVariableQName(parameter.getVariableQName());
                    let.setSequence(functionCall.getArguments()[i]);
                    let.setAction(body);
                    // References to this parameter are rebound to the new let inside body, which
                    // at this point also holds the lets already built for later parameters.
                    net.sf.saxon.expr.ExpressionTool.rebindVariableReferences(body, parameter, let);

                    body = let;
                }
                // Only the outermost let receives the container, taken from the call site.
                body.setContainer(functionCall.getContainer());
                try
                {
                    var functionName = function.getFunctionName();

                    trace("Moved function " + (functionName != null ? functionName.getDisplayName() : "(anonymous)") + " inline: ", body);
                    // The inlined tree is simplified, type-checked against contextItemType and
                    // optimized again before it replaces the call.
                    return body.simplify(visitor).typeCheck(visitor, contextItemType).optimize(visitor, contextItemType);
                }

                catch (net.sf.saxon.trans.XPathException)
                {
                    return functionCall;
                }
            }
            return functionCall;
        }



        /// <summary>
        /// Offers body to the promotion mechanism with action code 15. It returns the promoted
        /// expression, or body itself when promote gives null. containingExpression is set only
        /// when notTopLevel is true.
        /// </summary>
        [LineNumberTable(new byte[]{
            158, 189, 131, 103, 104, 103, 102, 135, 105, 102, 
            130
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression promoteExpressionsToGlobal(net.sf.saxon.expr.Expression body, net.sf.saxon.expr.ExpressionVisitor visitor, bool notTopLevel)
        {

            var offer = new net.sf.saxon.expr.PromotionOffer(this);
            offer.action = 15;
            offer.visitor = visitor;
            if (notTopLevel)
            {
                offer.containingExpression = body;
            }
            var promoted = body.promote(offer, null);

            if (promoted != null)
            {
                return promoted;
            }
            return body;
        }



        /// <summary>
        /// Turns a choose with at least four branches into a SwitchExpression. Every condition
        /// except a final constant-true otherwise must compare the same left expression, with
        /// singleton operator code 50, against an atomic literal of one ordered primitive type.
        /// Each literal becomes a lookup key through getXPathComparable, using the default
        /// collation and an early evaluation context. Any branch that fails these tests leaves
        /// choose unchanged.
        /// </summary>
        [LineNumberTable(new byte[]{
            162, 233, 191, 1, 130, 103, 135, 104, 162, 108, 
            98, 99, 104, 105, 110, 108, 108, 102, 127, 2, 
            103, 139, 108, 130, 108, 130, 115, 130, 110, 102, 
            102, 108, 130, 103, 99, 116, 108, 194, 109, 130, 
            121, 194, 157, 103, 127, 13, 110, 255, 4, 69, 
            5, 97, 226, 18, 235, 114
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression trySwitch(net.sf.saxon.instruct.Choose choose, net.sf.saxon.expr.StaticContext env)
        {
            {
                // A query module that generates Java code keeps its choose unchanged.
                net.sf.saxon.query.QueryModule module = env as net.sf.saxon.query.QueryModule;
                if (module != null)
                {
                    var queryContext = module.getUserQueryContext();
                    if (queryContext.isGeneratingJavaCode())
                    {
                        return choose;
                    }
                }
            }
            var conditions = choose.getConditions();

            var actions = choose.getActions();

            if (conditions.Length < 4)
            {
                return choose;
            }
            var th = getConfiguration().getTypeHierarchy();

            net.sf.saxon.expr.Expression switchExp = null;
            net.sf.saxon.type.BuiltInAtomicType switchType = null;
            var earlyContext = env.makeEarlyEvaluationContext();

            var cases = new java.util.HashMap(conditions.Length);

            var collator = env.getCollation(env.getDefaultCollationName());

            // Without an otherwise branch the default action is the empty sequence.
            net.sf.saxon.expr.Expression defaultAction = new net.sf.saxon.expr.Literal(net.sf.saxon.value.EmptySequence.getInstance());

            for (int i = 0; i < conditions.Length; i++)
            {
                var condition = conditions[i];

                // Only the last condition can act as the otherwise branch; a constant true earlier
                // in the chain fails the comparison test below.
                var isOtherwise = i == conditions.Length - 1 && net.sf.saxon.expr.Literal.isConstantBoolean(condition, true);

                if (isOtherwise)
                {
                    defaultAction = actions[i];
                }
                else
                {
                    net.sf.saxon.expr.ComparisonExpression comparison = condition as net.sf.saxon.expr.ComparisonExpression;
                    if (comparison == null)
                    {
                        return choose;
                    }
                    // Every GeneralComparison is refused even though it is a ComparisonExpression,
                    // so only the other comparison kinds get through.
                    net.sf.saxon.expr.GeneralComparison generalComparison = condition as net.sf.saxon.expr.GeneralComparison;
                    if (generalComparison != null)
                    {
                        return choose;
                    }
                    if (comparison.getSingletonOperator() != 50)
                    {
                        return choose;
                    }
                    var operands = comparison.getOperands();

                    var left = operands[0];

                    var right = operands[1];

                    if (!net.sf.saxon.expr.Literal.isAtomic(right))
                    {
                        return choose;
                    }
                    // The first branch fixes the switch expression and its type. Later branches
                    // must match both, compared with Equals, and an unordered type stops the
                    // rewrite.
                    if (i == 0)
                    {
                        switchExp = left;
                        switchType = (net.sf.saxon.type.BuiltInAtomicType)right.getItemType(th).getPrimitiveItemType();
                        if (!switchType.isOrdered())
                        {
                            return choose;
                        }
                    }
                    else
                    {
                        if (!switchExp.Equals(left))
                        {
                            return choose;
                        }
                        if (!switchType.Equals(right.getItemType(th).getPrimitiveItemType()))
                        {
                            return choose;
                        }
                    }
                    try
                    {
                        var comparable = ((net.sf.saxon.value.AtomicValue)((net.sf.saxon.expr.Literal)right).getValue()).getXPathComparable(false, (net.sf.saxon.sort.StringCollator)collator, (net.sf.saxon.expr.XPathContext)earlyContext);

                        // A literal with no comparable form leaves choose unchanged.
                        if (comparable == null)
                        {
                            return choose;
                        }
                        try
                        {
                            // When two branches test equal values, the action of the first one is
                            // kept, matching the order in which choose would test them.
                            if (cases.get(comparable) == null)
                            {
                                cases.put(comparable, actions[i]);
                            }
                        }

                        catch (net.sf.saxon.trans.NoDynamicContextException)
                        {
                            return choose;
                        }
                    }

                    catch (net.sf.saxon.trans.NoDynamicContextException)
                    {
                        return choose;
                    }
                }
            }
            // cases is a HashMap, so branch order is lost. That order only mattered for equal
            // values, which were settled above.
            return new SwitchExpression(switchExp, (java.util.Map)cases, defaultAction, (net.sf.saxon.sort.StringCollator)collator);
        }



        /// <summary>
        /// Replaces body with a reference to a global variable that holds the same expression. It
        /// reuses an existing global that is not a parameter, is not assignable and has a select
        /// expression that Equals body. Otherwise it compiles a new definition into the executable
        /// under a generated name and returns a fresh reference to it. A LazyExpression wrapper is
        /// removed first.
        /// </summary>
        [LineNumberTable(new byte[]{
            163, 60, 139, 141, 103, 108, 108, 110, 116, 159, 
            30, 105, 116, 118, 227, 57, 233, 74, 103, 104, 
            109, 109, 104, 159, 4, 159, 18, 105, 111, 103, 
            105, 140, 103, 136, 106, 108
        })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression extractGlobalVariables(net.sf.saxon.expr.Expression body, net.sf.saxon.expr.ExpressionVisitor visitor)
        {

            {
                net.sf.saxon.expr.LazyExpression lazy = body as net.sf.saxon.expr.LazyExpression;
                if (lazy != null)
                {
                    body = lazy.getBaseExpression();
                }
            }
            var executable = visitor.getExecutable();

            var th = visitor.getConfiguration().getTypeHierarchy();

            var variableNames = executable.getGlobalVariableMap().getVariableMap();

            for (int i = 0; i < variableNames.size(); i++)
            {
                var globalVariable = executable.getGlobalVariable((net.sf.saxon.om.StructuredQName)variableNames.get(i));
                if (globalVariable != null && !(globalVariable as net.sf.saxon.instruct.GlobalParam != null) && !globalVariable.isAssignable() && globalVariable.getSelectExpression() != null && globalVariable.getSelectExpression().Equals(body))
                {
                    var reference = new net.sf.saxon.expr.VariableReference(globalVariable);

                    // The reused reference takes its static type from body, with property bit
                    // 4194304 added to body's own special properties.
                    var staticType = net.sf.saxon.value.SequenceType.makeSequenceType(body.getItemType(th), body.getCardinality());

                    reference.setStaticType(staticType, null, body.getSpecialProperties() | 4194304);
                    return reference;
                }
            }
            var definition = new net.sf.saxon.query.GlobalVariableDefinition();

            definition.setIsParameter(false);
            definition.setSystemId(body.getSystemId());
            definition.setLineNumber(body.getLineNumber());
            definition.setValueExpression(body);

            definition.setRequiredType(net.sf.saxon.value.SequenceType.makeSequenceType(body.getItemType(executable.getConfiguration().getTypeHierarchy()), body.getCardinality()));

            // The local part is gg followed by the new definition's hash code.
            var variableName = new net.sf.saxon.om.StructuredQName("gg", "http://saxon.sf.net/generated-global-variable", "gg" + definition.GetHashCode());

            definition.setVariableQName(variableName);

            // A global slot is reserved under the generated name, and it is passed to compile
            // below.
            var slot = executable.getGlobalVariableMap().allocateSlotNumber((net.sf.saxon.om.StructuredQName)variableName);

            var newReference = new net.sf.saxon.expr.VariableReference();

            // The new reference is registered on the definition before it is compiled and
            // type-checked, and it is what the method returns.
            definition.registerReference(newReference);

            var compiled = definition.compile(executable, slot);

            visitor.setExecutable(executable);
            definition.typeCheck(visitor);
            // The compiled variable is initialised with body, the expression with any
            // LazyExpression wrapper already removed.
            compiled.init(body, variableName);
            trace("Extracted global variable: ", body);
            return newReference;
        }



        /// <summary>
        /// Wraps inst directly in a StreamingApplyTemplates without further checks.
        /// </summary>
        [LineNumberTable((ushort)988)]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.expr.Expression makeStreamingApplyTemplates(net.sf.saxon.instruct.ApplyTemplates inst)
        {
            return new com.weldelia.stream.StreamingApplyTemplates(inst);
        }



        /// <summary>
        /// Builds a TemplateInversion of the template body, inverts it for nodeTest, and gives it
        /// the template's stack frame map.
        /// </summary>
        [LineNumberTable(new byte[]{ 163, 118, 113, 103, 108 })]
        [Throws(new string[]{
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.trans.RuleTarget makeInversion(net.sf.saxon.instruct.Template template, net.sf.saxon.pattern.NodeTest nodeTest)
        {

            var inversion = new com.weldelia.stream.TemplateInversion(template.getBody());

            inversion.invert(nodeTest);
            inversion.setStackFrame(template.getStackFrameMap());
            return inversion;
        }

        /// <summary>
        /// Serialization constructor; forwards the serialized data to the base class.
        /// </summary>
        [HideFromJava]
        protected OptimizerEE(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            :base(info, context)
        {
        }
    }
}
