/*
 * Compiles an or expression to a boolean with short-circuiting: the right operand is evaluated
 * only when the left one is false. Both branches leave a single boolean on the stack.
 */
using IKVM.Attributes;
using net.sf.saxon.expr;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm;

namespace com.weldelia.ee.bytecode
{
    /// <summary>
    /// Compiler for the Saxon and XPath 3.0 "or" expression
    /// </summary>
    public class OrExpressionCompiler : ToBooleanCompiler
    {

        [LineNumberTable(12)]
        public OrExpressionCompiler()
        {
        }

        public override void compileToBoolean(CompilerService compiler, Expression expression)
        {
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            Expression op0 = ((OrExpression)expression).getLhsExpression();
            compiler.compileToBoolean(op0);
            LabelInfo op1Lab = currentMethod.newLabel("op1Lab");
            LabelInfo endOr = currentMethod.newLabel("endOr");
            // A zero (false) left result jumps to the right operand, whose value becomes the
            // result; otherwise true is pushed and the right side is skipped.
            generator.ifZCmp(Opcodes.IFEQ, op1Lab.label());
            generator.push(true);
            generator.goTo(endOr);
            currentMethod.placeLabel(op1Lab);
            Expression op1 = ((OrExpression)expression).getRhsExpression();
            compiler.compileToBoolean(op1);
            currentMethod.placeLabel(endOr);
        }
    }
}
