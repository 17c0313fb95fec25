/*
 * Generates bytecode that evaluates a FLWOR expression, either as a pull iterator or by pushing
 * results to the current receiver. Both modes build a chain of tuple streams on the operand stack.
 * Pull mode feeds the clauses front to back from a seed stream into a ReturnClauseIterator. Push
 * mode wraps a ReturnClausePush with the clauses back to front and then drives the chain. When a
 * window clause follows the first clause, pull mode instead runs push mode into a
 * SequenceOutputter and iterates over what it collected.
 */
using IKVM.Attributes;
using ikvm.@internal;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.@event;

namespace com.weldelia.ee.bytecode
{
	public class FLWORExpressionCompiler : ToIteratorCompiler
	{
		public FLWORExpressionCompiler()
			: base()
		{
		}

		/// <summary>
		/// Leaves one iterator over the expression's results on the operand stack.
		/// </summary>
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "FLWORExpressionCompiler-Iter");
			
			FLWORExpression flworExpression = (FLWORExpression)expression;
			java.util.List list = flworExpression.getClauseList();
			// Scanning starts at index 1, so a window clause in first position does not trigger
			// the buffered fallback.
			for (int i = 1; i < list.size(); i++)
			{
				if (list.get(i) is WindowClause)
				{
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController", new java.lang.Class[0]);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "allocateSequenceOutputter", new java.lang.Class[0]);
					// One copy of the new outputter supplies its pipeline configuration, and the
					// other stays on the stack to be read back later.
					generator.dup();
					generator.invokeInstanceMethod(ClassLiteral<SequenceOutputter>.Value, "getPipelineConfiguration", new java.lang.Class[0]);
					generator.push(expression.getPackageData().getHostLanguage());
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.PipelineConfiguration>.Value, "setHostLanguage", new java.lang.Class[] { java.lang.Integer.TYPE });
					// The push compilation sits between pushing and popping receiver info, and the
					// receiver is fetched before the pop.
					compiler.pushNewReceiverInfo(generator);
					compiler.compileToPush(expression);
					compiler.generateGetReceiver();
					compiler.popReceiverInfo();
					// One copy is closed before iterate turns the remaining copy into the returned
					// iterator.
					generator.dup();
					generator.invokeInstanceMethod(ClassLiteral<SequenceOutputter>.Value, "close", new java.lang.Class[0]);
					generator.invokeInstanceMethod(ClassLiteral<SequenceOutputter>.Value, "iterate", new java.lang.Class[0]);
					
					return;
				}
			}
			
			generator.newInstance(ClassLiteral<ReturnClauseIterator>.Value);
			generator.dup();
			// SingularityPull is the seed stream that the first clause reads from. The stack now
			// holds two ReturnClauseIterator copies and the seed.
			generator.invokeDefaultConstructor(ClassLiteral<SingularityPull>.Value);
			
			java.util.Iterator iterator = list.iterator();
			while (iterator.hasNext())
			{
				Clause clause = (Clause)iterator.next();
				ExpressionCompiler.allocateStatic(compiler, clause);
				// Swap orders the arguments as clause, stream and context for getPullStream, whose
				// result replaces the stream. For example, with a for clause then a where clause,
				// the chain becomes where over for over SingularityPull.
				generator.swap();
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ClassLiteral<Clause>.Value, "getPullStream", new java.lang.Class[]
				{
					ClassLiteral<TuplePull>.Value,
					ClassLiteral<XPathContext>.Value
				});
			}
			
			ExpressionCompiler.allocateStatic(compiler, flworExpression);
			compiler.generateGetContext();
			// Consumes the last stream, the expression and the context, leaving the
			// ReturnClauseIterator kept by the first dup.
			generator.invokeConstructor(ClassLiteral<net.sf.saxon.expr.flwor.ReturnClauseIterator>.Value, new java.lang.Class[]
			{
				ClassLiteral<net.sf.saxon.expr.flwor.TuplePull>.Value,
				ClassLiteral<net.sf.saxon.expr.flwor.FLWORExpression>.Value,
				ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
			});
			
		}

		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "FLWORExpressionCompiler-Push");
			
			FLWORExpression flworExpression = (FLWORExpression)expression;
			java.util.List list = flworExpression.getClauseList();
			// The return clause consumer is built first because each push stream is given its
			// downstream stream when it is created.
			generator.newInstance(ClassLiteral<ReturnClausePush>.Value);
			generator.dup();
			ExpressionCompiler.allocateStatic(compiler, flworExpression.getReturnClause());
			generator.invokeConstructor(ClassLiteral<ReturnClausePush>.Value, new java.lang.Class[] { ClassLiteral<Expression>.Value });
			
			// Walking backwards makes each clause wrap the stream of the clause after it, so the
			// first clause ends up outermost.
			for (int i = list.size() - 1; i >= 0; i--)
			{
				object clause = list.get(i);
				ExpressionCompiler.allocateStatic(compiler, clause);
				generator.swap();
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ClassLiteral<Clause>.Value, "getPushStream", new java.lang.Class[]
				{
					ClassLiteral<net.sf.saxon.expr.flwor.TuplePush>.Value,
					ClassLiteral<XPathContext>.Value
				});
			}
			// Dup keeps the outermost stream so close can be called on it after processTuple
			// starts the pipeline.
			generator.dup();
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.flwor.TuplePush>.Value, "processTuple", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.flwor.TuplePush>.Value, "close", new java.lang.Class[0]);
		}
	}
}
