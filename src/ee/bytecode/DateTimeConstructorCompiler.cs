/*
 * Emits bytecode that builds a dateTime item from two argument expressions, compiling the first as
 * a DateValue and the second as a TimeValue, then combining them with
 * DateTimeValue.makeDateTimeValue.
 */
using ikvm.@internal;
using java.lang;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode {
    public class DateTimeConstructorCompiler : ToItemCompiler {

        public DateTimeConstructorCompiler() : base() {
        }

        public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.SystemFunctionCall callExpr = (net.sf.saxon.expr.SystemFunctionCall)expression;
            Generator generator = compiler.getCurrentGenerator();
            
            ExpressionCompiler.visitAnnotation(compiler, "DateTimeConstructor-Item");

            // The date is pushed before the time so the stack matches the (DateValue, TimeValue)
            // parameter order of the static call, and each checkClass follows its own argument so
            // the value on top has the declared type.
            compiler.compileToItem(callExpr.getArg(0));
            generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DateValue>.Value); 
            compiler.compileToItem(callExpr.getArg(1));
            generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.TimeValue>.Value);
            generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DateTimeValue>.Value, "makeDateTimeValue",
                    new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.value.DateValue>.Value,
                                ikvm.@internal.ClassLiteral<net.sf.saxon.value.TimeValue>.Value });
        }

    }
}
