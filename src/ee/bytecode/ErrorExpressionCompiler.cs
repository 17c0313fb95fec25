/*
 * Compiles an error expression to the same code in every evaluation mode. That code calls
 * generateDynamicError with the expression's message, local error-code part, location and
 * type-error flag.
 */
namespace com.weldelia.ee.bytecode
{
	using Expression = net.sf.saxon.expr.Expression;
	using ErrorExpression = net.sf.saxon.expr.ErrorExpression;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;

	/// <summary>
	/// Compiler for error expressions. 
	/// </summary>
	public class ErrorExpressionCompiler : ExpressionCompiler
	{
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
				ErrorExpression error = (ErrorExpression)expression;
				compiler.generateDynamicError(error.getMessage(), error.getErrorCodeLocalPart(), error.getLocation(), error.isTypeError());
		}

		/// <summary>
		/// The iterator, boolean, push and primitive modes all delegate to compileToItem, so the
		/// error is produced identically whatever result form the caller asked for.
		/// </summary>
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			compileToItem(compiler, expression);
		}

		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			compileToItem(compiler, expression);
		}

		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			compileToItem(compiler, expression);
		}

		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			compileToItem(compiler, expression);
		}
	}
}
