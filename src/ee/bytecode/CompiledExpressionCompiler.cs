/*
 * Emits code that, inside a larger generated method, calls an already built GeneratedCode object
 * in place of compiling the expression again. Each of the four entry points expects a
 * CompiledExpression; the cast fails for any other expression type. It then registers that
 * expression's GeneratedCode through allocateStatic and loads the current XPathContext. Finally it
 * emits a call to the GeneratedCode method matching the required result: iterate for a sequence,
 * evaluateItem for a single item, effectiveBooleanValue for a boolean, and process for push
 * output.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon.expr;

namespace com.weldelia.ee.bytecode
{
	public class CompiledExpressionCompiler : ExpressionCompiler
	{
		[LineNumberTable(15)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompiledExpressionCompiler()
		{
		}

		[LineNumberTable(new byte[] { 159, 162, 103, 103, 108, 102, 127, 1 })]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			// The cast throws for any expression that is not a CompiledExpression, so this
			// compiler is only usable for those wrappers.
			CompiledExpression compiledExpression = (CompiledExpression)expression;
			Generator currentGenerator = compiler.getCurrentGenerator();
			// allocateStatic gives the emitted code access to the GeneratedCode instance held by
			// the CompiledExpression, so the call emitted below targets that same instance.
			ExpressionCompiler.allocateStatic(compiler, compiledExpression.getGeneratedCode());
			compiler.generateGetContext();

			// The emitted call goes straight to GeneratedCode.iterate with one XPathContext
			// argument, bypassing CompiledExpression.iterate. The location-adding catch in that
			// method is therefore not on this path.
			currentGenerator.invokeInstanceMethod(ClassLiteral<GeneratedCode>.Value, "iterate", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 171, 103, 103, 108, 102, 127, 1 })]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CompiledExpression compiledExpression = (CompiledExpression)expression;
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.allocateStatic(compiler, compiledExpression.getGeneratedCode());
			compiler.generateGetContext();

			// Same sequence as compileToIterator, but the emitted call is
			// GeneratedCode.evaluateItem, yielding a single item.
			currentGenerator.invokeInstanceMethod(ClassLiteral<GeneratedCode>.Value, "evaluateItem", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}

		[LineNumberTable(new byte[] { 159, 180, 103, 103, 108, 102, 127, 1 })]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			CompiledExpression compiledExpression = (CompiledExpression)expression;
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.allocateStatic(compiler, compiledExpression.getGeneratedCode());
			compiler.generateGetContext();

			// Same sequence, but it emits GeneratedCode.effectiveBooleanValue so that the result
			// is a boolean.
			currentGenerator.invokeInstanceMethod(ClassLiteral<GeneratedCode>.Value, "effectiveBooleanValue", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}

		[LineNumberTable(new byte[] { 159, 189, 103, 103, 108, 102, 127, 1 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			CompiledExpression compiledExpression = (CompiledExpression)expression;
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.allocateStatic(compiler, compiledExpression.getGeneratedCode());
			compiler.generateGetContext();

			// Same sequence, but it emits GeneratedCode.process, the push-mode entry point, which
			// returns no value.
			currentGenerator.invokeInstanceMethod(ClassLiteral<GeneratedCode>.Value, "process", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}
	}
}
