/*
 * Compiles a system function call to a boolean by compiling only its first argument as a boolean.
 */
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;

namespace com.weldelia.ee.bytecode
{
	public class BooleanFnCompiler : ToBooleanCompiler
	{
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Expression arg = ((SystemFunctionCall)expression).getArg(0);
			compiler.compileToBoolean(arg);
		}
	}
}
