using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.compat;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Console=System.Console;
namespace com.weldelia.expr.compat {
    /**
 * Type checker used in backwards-compatible mode.
 * <p/>
 * Where a single <code>xs:string</code> is required, the supplied value is converted using the
 * <code>string()</code> function; where a number or a single <code>xs:double</code> is required,
 * it is converted using the <code>number()</code> function. Arithmetic expressions and general
 * comparisons are created in their backwards-compatible form.
 */

    public class TypeChecker10 : net.sf.saxon.expr.parser.TypeChecker {
        public TypeChecker10() {
        }

        public override net.sf.saxon.expr.Expression staticTypeCheck(net.sf.saxon.expr.Expression supplied,
            net.sf.saxon.value.SequenceType req,
            net.sf.saxon.expr.parser.RoleDiagnostic role,
            net.sf.saxon.expr.parser.ExpressionVisitor visitor) /*throws net.sf.saxon.trans.XPathException*/ {
            // Expressions that do their own static type checking are delegated to, with
            // backwards-compatible mode passed as true, so none of the conversions below are
            // applied to them.
            if (supplied.implementsStaticTypeCheck()) {
                return supplied.staticTypeCheck(req, true, role, visitor);
            }
            Configuration config = visitor.getConfiguration();
            TypeHierarchy th = config.getTypeHierarchy();
            // In backwards-compatible mode a sequence supplied where at most one item is required
            // is reduced to its first item rather than rejected, so the later checks see a
            // singleton.
            if (!Cardinality.allowsMany(req.getCardinality()) && Cardinality.allowsMany(supplied.getCardinality())) {
                Expression fie = FirstItemExpression.makeFirstItemExpression(supplied);
                fie.adoptChildExpression(supplied);
                supplied = fie;
            }
            net.sf.saxon.type.ItemType reqItemType = req.getPrimaryType();
            // Only a single xs:string requirement triggers the string() conversion; a supplied
            // type that is already a subtype of xs:string passes through to the standard check.
            if (reqItemType == net.sf.saxon.type.BuiltInAtomicType.STRING &&
                !Cardinality.allowsMany(req.getCardinality()) &&
                !th.isSubType(supplied.getItemType(), net.sf.saxon.type.BuiltInAtomicType.STRING)) {
                // convert using string() function
                net.sf.saxon.expr.parser.RetainedStaticContext env =
                    new net.sf.saxon.expr.parser.RetainedStaticContext(config);
                net.sf.saxon.expr.Expression converter = net.sf.saxon.functions.SystemFunction.makeCall(
                    "string", env, new net.sf.saxon.expr.Expression[] { supplied });
                // Errors raised while type-checking the conversion call are reported at the
                // supplied expression's location and marked static, so they surface at compile
                // time.
                try {
                    return converter.typeCheck(visitor, config.getDefaultContextItemStaticInfo());
                } catch (net.sf.saxon.trans.XPathException err) {
                    err.maybeSetLocation(supplied.getLocation());
                    err.setIsStaticError(true);
                    throw err;
                }
            }
            // Any numeric requirement converts through number(), but xs:double does so only when a
            // single item is required and the supplied type is not already a subtype of xs:double.
            if (reqItemType ==
                net.sf.saxon.type.NumericType.getInstance() ||
                (reqItemType == net.sf.saxon.type.BuiltInAtomicType.DOUBLE &&
                !Cardinality.allowsMany(req.getCardinality()) &&
                !th.isSubType(supplied.getItemType(), net.sf.saxon.type.BuiltInAtomicType.DOUBLE))) {
                // convert using number() function
                net.sf.saxon.expr.parser.RetainedStaticContext env =
                    new net.sf.saxon.expr.parser.RetainedStaticContext(config);
                net.sf.saxon.expr.Expression converter = net.sf.saxon.functions.SystemFunction.makeCall(
                    "number", env, new net.sf.saxon.expr.Expression[] { supplied });
                try {
                    return converter.typeCheck(visitor, config.getDefaultContextItemStaticInfo());
                } catch (net.sf.saxon.trans.XPathException err) {
                    err.maybeSetLocation(supplied.getLocation());
                    err.setIsStaticError(true);
                    throw err;
                }
            }

            // All other requirements fall back to the standard type checking rules.
            return base.staticTypeCheck(supplied, req, role, visitor);
        }

        public override net.sf.saxon.expr.Expression makeArithmeticExpression(
            net.sf.saxon.expr.Expression lhs, int @operator, net.sf.saxon.expr.Expression rhs) {
            // Arithmetic is built in its backwards-compatible form.
            return new ArithmeticExpression10(lhs, @operator, rhs);
        }

        public override net.sf.saxon.expr.Expression makeGeneralComparison(
            net.sf.saxon.expr.Expression lhs, int @operator, net.sf.saxon.expr.Expression rhs) {
            // General comparisons are built in their backwards-compatible form.
            return new GeneralComparison10(lhs, @operator, rhs);
        }

        /**
     * Add a representation of "value-of(X)": the value is atomized if necessary, reduced to its
     * first item, and converted to a string if it is not already one.
     *
     * @param select        the base expression before atomization
     * @param config the Configuration
     * @return an expression that computes the string value of the first item
     */
        public override Expression processValueOf(Expression select, Configuration config) {
            TypeHierarchy th = config.getTypeHierarchy();
            // Atomization comes first, so that the first-item reduction and the string conversion
            // act on atomic values rather than nodes.
            if (!select.getItemType().isPlainType()) {
                select = Atomizer.makeAtomizer(select);
            }
            // Only the first atomized value is kept; for example, a select yielding three nodes
            // gives the string value of the first node only.
            if (net.sf.saxon.value.Cardinality.allowsMany(select.getCardinality())) {
                select = FirstItemExpression.makeFirstItemExpression(select);
            }
            // The cast is skipped when the item type is already a subtype of xs:string, which
            // avoids a redundant converter.
            if (!th.isSubType(select.getItemType(), net.sf.saxon.type.BuiltInAtomicType.STRING)) {
                Expression cast = new AtomicSequenceConverter(select, net.sf.saxon.type.BuiltInAtomicType.STRING);
                ((net.sf.saxon.expr.AtomicSequenceConverter) cast).allocateConverter(config, false);
                select = cast;
            }
            return select;
        }
    }
}
