using System.Runtime.CompilerServices;
using com.weldelia.ee.stream;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.optim
{
/// <summary>
/// The purpose of this class is to analyze the paths within a query for common subexpressions,
/// and to identify expressions that can be promoted - for example by evaluating the expression
/// once outside a loop. This can have a dramatic effect (for example, selecting every 10th
/// paragraph in a book will take quadratic time unless the expression //chapter/para[order mod 10 eq 1]
/// is evaluated once, outside the for-each loop that is iterating over chapters.
/// </summary>

public class CommonSubexpressionPromoter
{

    private const int SINGLETON_CLOSURE_MODE = 13;
    private const int MEMO_CLOSURE_MODE = 4;

    private OptimizerEE optimizer;
    
    public CommonSubexpressionPromoter(OptimizerEE opt) {
        this.optimizer = opt;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void gatherEligibles(Expression @in, Map map)  {
        // Expressions cheaper than 2 are not worth binding, and their subtrees are not searched
        // either.
        if (@in.getCost() < 2) {
            return;
        }
        if (@in is StreamInstr) {
            // xsl:stream is promotable when it occurs in the initial match selection, but
            // not in any other context; no value in promotion, and it causes trouble because
            // the StreamInstr gets copied
        } else if (@in.isLiftable(false)) {
            // Local bindings, blocks starting with local params, and expressions that refuse
            // extraction are not candidates themselves; each child is instead searched
            // independently for its own common subexpressions.
            if (!@in.allowExtractingCommonSubexpressions() || @in is LocalBinding || isBlockWithLocalParams(@in)) {
                processChildren(@in);
            } else {
                // Each branch is promotable. If the same expression occurs as a child of
                // several distinct parents, collect the operands in a single list
                // keyed on the expression.

                Iterator operands = @in.operands().iterator();
                while (operands.hasNext()) {
                    Operand o = (Operand)operands.next();
                    Expression child = o.getChildExpression();
                    // Only operands evaluated with the parent's focus can share one binding
                    // outside it; other operands are searched as separate scopes.
                    if (o.hasSameFocus() && !(o.getOperandRole().isConstrainedClass())) {
                        // Keys depend on the expression's equals and hashCode, so structurally
                        // equal expressions under different parents gather into one operand list.
                        if (map.containsKey(child)) {
                            ((List)map.@get(child)).add(o);
                        } else {
                            List newlist = new ArrayList(2);
                            newlist.add(o);
                            map.put(child, newlist);
                        }
                        // Candidates nest, so a subexpression of a candidate can itself be chosen
                        // if it scores higher.
                        gatherEligibles(child, map);
                    } else {
                        o.setChildExpression(promoteCommonSubexpressions(child));
                    }
                }
            }
        }
    }

    /**
     * Test whether an expression is a Block that declares local parameters
     * @param exp the expression to be tested
     * @return true if the expression is a Block that has LocalParam instructions as it subexpressions
     */

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool isBlockWithLocalParams(Expression exp) {
        if (exp is Block) {
            Operand[] ops = ((Block)exp).getOperanda();
            return ops.Length > 0 && ops[0].getChildExpression() is LocalParam;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void processChildren(Expression @in)  {
        Iterator operands = @in.operands().iterator();
        while (operands.hasNext()) {
            Operand cso = (Operand)operands.next();
            Expression child = cso.getChildExpression();
            cso.setChildExpression(promoteCommonSubexpressions(child));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool containsExact(List elist, Expression exp)  {
        Iterator it = elist.iterator();
        while (it.hasNext()) {
            Expression e = (Expression)it.next();
            if ((object)e == (object)exp) {
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Expression promoteCommonSubexpressions(Expression @in)  {

        // One promotion per call: a fresh map is gathered, only the single best-scoring candidate
        // is bound, and the rest are left for a later pass over the result.
        HashMap map = new HashMap();
        gatherEligibles(@in, map);
        double highestCost = 0;
        Expression highest = null;

        Iterator entries = map.entrySet().iterator();
        while (entries.hasNext()) {
            Map.Entry pair = (Map.Entry)entries.next();
            int instanceCount = ((List)pair.getValue()).size();
            // A single occurrence gains nothing from a binding. Score is occurrences times cost,
            // e.g. 3 occurrences of cost 5 give 15.
            if (instanceCount > 1) {
                double score = instanceCount *
                        ((Expression)pair.getKey()).getCost();
                if (score > highestCost) {
                    highestCost= score;
                    highest = (Expression)pair.getKey();
                }
            }
        }

        // Scores of 10 or less are left in place, e.g. 2 occurrences of cost 5 score exactly 10
        // and are not promoted.
        if (highestCost > 10) {

                List list = (List)map.@get(highest);
                optimizer.trace("Identified commmon subexpression", highest);

                // Compute the cardinality and item type of the let variable (doing it this way avoids
                // premature commitment to a static type before the containing expression has its final static type)
                int card = 0;
                // Starts from the empty union so the loop's first operand sets the type; card
                // starts at 0 for the same reason.
                UType type = UType.VOID;
                Iterator ops = list.iterator();
                while (ops.hasNext()) {
                    Operand op = (Operand)ops.next();
                    Expression child = op.getChildExpression();
                    card = Cardinality.union(card, child.getCardinality());
                    type = type.union(child.getItemType().getUType());
                }
                SequenceType seqType = SequenceType.makeSequenceType(type.toItemType(), card);

                LetExpression let = new LetExpression();
                let.setSequence(highest);
                let.setVariableQName(new StructuredQName(
                        "vv",
                        NamespaceConstant.SAXON_GENERATED_VARIABLE,
                        "cc" + highest.hashCode()));
                let.setRequiredType(seqType);
                // Lazy evaluation means the bound expression runs only if a reference is reached,
                // as it would have inline.
                let.setNeedsLazyEvaluation(true);
                // A result of at most one item is held in a single-item closure; a sequence uses a
                // memo closure so repeated reads do not re-evaluate it.
                let.setEvaluationMode(
                        (!Cardinality.allowsMany(highest.getCardinality()) ?
                                 SINGLETON_CLOSURE_MODE :
                                 MEMO_CLOSURE_MODE));
                Iterator targets = list.iterator();
                while (targets.hasNext()) {
                    Operand op = (Operand)targets.next();
                    if (Cardinality.allowsMany(highest.getCardinality())) {
                        op.setChildExpression(new LocalVariableReference(let));
                    } else {
                        op.setChildExpression(new LocalVariableReference(let));
                    }
                }
                // Set the action only after every occurrence is replaced, so the let body already
                // holds the references.
                let.setAction(@in);
                // Replacing operands changes cardinality and dependencies, so cached properties in
                // the tree must be recomputed before the reference list is rebuilt.
                ExpressionTool.resetPropertiesWithinSubtree(@in);
                let.rebuildReferenceList(true);
                return let;
        }

        return @in;
    }
    
}
}
