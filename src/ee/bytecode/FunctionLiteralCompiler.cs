using java.lang;

using com.weldelia.ee.bytecode.util;
using com.weldelia.functions.hof;

using net.sf.saxon.expr;
using net.sf.saxon.om;

using Label = org.objectweb.asm.Label;

using Builder = org.objectweb.asm.commons.GeneratorAdapter;


using com.weldelia.ee.bytecode;

namespace com.weldelia.ee.bytecode
{
    /// <summary>
    /// Compile a function literal to bytecode that returns the function item.
    /// </summary>
    public class FunctionLiteralCompiler : ToItemCompiler {

         /// <summary>
         /// Generate code to evaluate the expression as an ordinary Java expression,
         /// leaving the value of the function literal on the stack.
         /// </summary>
         /// <param name="compiler">CompilerService used for current generation process</param>
         /// <param name="expression">Item to be converted to Java form</param>
         /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException">For example if the Expression is an ExternalObject
         /// (but these should be handled by another subclass)</exception>
         public override void compileToItem(CompilerService compiler, Expression expression) {
             // A function literal's value is fixed at compile time, so it is stored once as a
             // static and loaded instead of being rebuilt.
             allocateStatic(compiler, ((FunctionLiteral)expression).getValue());
         }
     }
}
