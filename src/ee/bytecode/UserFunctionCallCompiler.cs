namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Compiles a call on a user-defined function as a call on the interpreted expression: the
	/// function body is compiled on its own, so the call only has to reach it.
	/// </summary>
	public class UserFunctionCallCompiler : InterpretedExpressionCompiler
	{
		public UserFunctionCallCompiler()
		{
		}
	}
}
