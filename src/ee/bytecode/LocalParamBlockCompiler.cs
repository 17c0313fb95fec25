using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode {
    /// <summary>
    /// Assigns each parameter in the block, in operand order, by compiling it as a single parameter,
    /// which takes the supplied value or else checks and stores its default.
    /// </summary>
    public class LocalParamBlockCompiler : ToPushCompiler {
        public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.instruct.LocalParamBlock @params = (net.sf.saxon.expr.instruct.LocalParamBlock)expression;
            net.sf.saxon.Configuration config = compiler.getConfiguration();
            net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo meth = compiler.getCurrentMethod();
            visitLineNumber(compiler, generator, expression);
            visitAnnotation(compiler, "LocalParamBlock-push");
            // Each operand is cast to LocalParam; an operand of any other kind throws
            // InvalidCastException.
            for (java.util.Iterator iter = (@params.operands()).iterator(); iter.hasNext(); ) {
                net.sf.saxon.expr.Operand o = (net.sf.saxon.expr.Operand)iter.next();
                net.sf.saxon.expr.instruct.LocalParam var = (net.sf.saxon.expr.instruct.LocalParam)o.getChildExpression();
                compiler.compileToPush(var);
            }
        }
    }
}
