/*
 * Compiles fn:not by compiling its single argument as a boolean and then emitting a logical
 * negation of that value.
 */
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;

namespace com.weldelia.ee.bytecode {
	public class NotFnCompiler : ToBooleanCompiler {

		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Expression arg = ((SystemFunctionCall)expression).getArg(0);
			Generator currentGenerator = compiler.getCurrentGenerator();
			compiler.compileToBoolean(arg);
			currentGenerator.not();
		}
	}
}
