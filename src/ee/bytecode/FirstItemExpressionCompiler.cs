using System.Runtime.CompilerServices;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using net.sf.saxon.expr;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;

using ikvm.@internal;
using IKVM.Attributes;
using JavaClass = java.lang.Class;

namespace com.weldelia.ee.bytecode
{

	/// <summary>
	///  FirstItemExpression is a subclass of expression used to represent the item()[1]
	/// This is often used in for-each loops. It is represented by a FirstItemExpression
	/// node to avoid the need to do general iterator subscripting
	/// </summary>

	public class FirstItemExpressionCompiler : ToItemCompiler
	{
		[LineNumberTable(14)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FirstItemExpressionCompiler() : base()
		{
		}

		/* Here we compile the FirstItemExpression.
		 * <p/>
		 * State on entry - the current generator is : <code>... </code>
		 * <br/>
		 * State on exit - the current generator is :
		 * <code>..., first item </code>
		 */
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 159, 171, 103, 107, 108, 103, 104, 102, 118, 102, 120 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			// The operand stack gains exactly one value, the first item, which is whatever next()
			// returns for the base iterator, including its result for an empty sequence.
			Generator generator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "FirstItemExpression");
			Expression expr = ((FirstItemExpression) expression).getBaseExpression();
			compiler.compileToIterator(expr);
		/*stack ...,iterator */
			ExpressionCompiler.visitLineNumber(compiler,generator,expression);
			// The iterator is duplicated so one copy yields the first item and the other stays
			// below it to be closed, letting the base sequence release its resources without being
			// read further.
			generator.dup();
		/*stack ...,iterator,iterator */
			generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new JavaClass[0]);
		/*stack ...,iterator,first */
			generator.swap();
		/*stack ...,first,iterator */
			generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "close", new JavaClass[0]);
		}

	}
}
