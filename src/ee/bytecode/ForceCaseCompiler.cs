using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;


using net.sf.saxon.functions;
using net.sf.saxon.expr;

using Label = org.objectweb.asm.Label;

using Generator = com.weldelia.ee.bytecode.util.Generator;


namespace com.weldelia.ee.bytecode
{
    /// <summary>
    /// Compile expressions that are calls to the system functions upper- and lower- case
    /// </summary>
    public class ForceCaseCompiler : ToStringCompiler {


        /// <summary>
        /// Generate code to evaluate the expression as an ordinary Java expression,
        /// leaving the result as a primitive value  on the stack.
        /// </summary>
        /// <param name="compiler">CompilerService used for current generation process</param>
        /// <param name="expression">Expression to be evaluated</param>
        /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException">If this expression cannot be compiled</exception>
        public override void compileToPrimitive(  CompilerService compiler, Expression expression,
                                                java.lang.Class requiredClass, OnEmpty onEmpty) {
            Generator g = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "ForceCase-str");
            SystemFunctionCall call = (SystemFunctionCall)expression;
            // The argument is compiled straight to a Java string, and OnEmpty.RETURN_EMPTY_STRING decides what an
            // empty argument becomes.
            compiler.compileToPrimitive(call.getArg(0), typeof(string), OnEmpty.RETURN_EMPTY_STRING);
            // Any target function other than UpperCase is treated as lower-case, so only these two
            // functions may reach this compiler.
            if (call.getTargetFunction() is UpperCase) {
                g.invokeInstanceMethod(typeof(string), "toUpperCase", new java.lang.Class[0]);
            } else {
                g.invokeInstanceMethod(typeof(string), "toLowerCase", new java.lang.Class[0]);
            }
        }
    }
}
