/*
 * Generates JVM bytecode, through the compiler's current generator, for two kinds of expression:
 * array blocks and try/catch expressions. ArrayBlockCompiler emits code that gathers each member's
 * value into a new ArrayList and wraps the list in a SimpleArrayItem, which is left on the operand
 * stack. TryCatchExpressionCompiler emits, in both an item form and an iterator form, a protected
 * range that eagerly evaluates the try expression in a new context. It also emits a handler that
 * rethrows global errors and tests the error code against each catch clause in order. When no
 * clause matches, the handler rethrows the caught exception. Both compilers take labels and locals
 * from the current GeneratedMethodInfo, placing and releasing them as code is emitted.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Each operand of the block becomes exactly one member of the resulting array, in operand
	/// order.
	/// </summary>
	public class ArrayBlockCompiler : ToItemCompiler
	{
		[LineNumberTable((ushort)25)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArrayBlockCompiler() : base()
		{
		}
		/// <summary>
		/// The emitted code leaves one array item on the stack. Any expression that is not an
		/// ArrayBlock fails at the cast when the operands are read.
		/// </summary>
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			182,
			103,
			103,
			108,
			107,
			104,
			144,
			104,
			108,
			107,
			102,
			107,
			102,
			113,
			103,
			127,
			8,
			105,
			103,
			105,
			116,
			110,
			138,
			104,
			158,
			126,
			102,
			101,
			103,
			155
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			net.sf.saxon.expr.oper.OperandArray operands_array = ((net.sf.saxon.ma.arrays.ArrayBlock)expression).getOperanda();
			com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(compiler, "ArrayBlockCompiler");
			// With no operands, no list is built: the code only loads the static value
			// SimpleArrayItem.gen.
			if (operands_array.getNumberOfOperands() == 0)
			{
				com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.ma.arrays.SimpleArrayItem.gen);
			}
			else
			{
				com.weldelia.ee.bytecode.ExpressionCompiler.visitLineNumber(compiler, generator, expression);
				// The list lives in a local because the two SimpleArrayItem references stay on the
				// stack until the final constructor call.
				int cocoLocal = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<java.util.ArrayList>.Value);
				// Both dups matter. After these steps the stack holds two SimpleArrayItem
				// references, and the list is in cocoLocal. The ArrayList dup lets its constructor
				// consume one copy while the other is stored. The SimpleArrayItem dup keeps a
				// reference that survives the final constructor call.
				generator.@newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.ma.arrays.SimpleArrayItem>.Value);
				generator.dup();
				generator.@newInstance(ikvm.@internal.ClassLiteral<java.util.ArrayList>.Value);
				generator.dup();
				generator.invokeConstructor(ikvm.@internal.ClassLiteral<java.util.ArrayList>.Value, new java.lang.Class[0]);
				generator.storeLocal(cocoLocal);
				java.util.Iterator operandIterator = expression.operands().iterator();
				while (operandIterator.hasNext())
				{
					net.sf.saxon.expr.Operand oper = (net.sf.saxon.expr.Operand)operandIterator.next();
					net.sf.saxon.expr.Expression child = oper.getChildExpression();
					// The list is loaded first so that it sits below the member value when
					// List.add is invoked.
					generator.loadLocal(cocoLocal);
					// A literal member is not evaluated at run time. Its value is loaded as a
					// static constant.
					if (child is net.sf.saxon.expr.Literal)
					{
						com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.expr.Literal)child).getValue());
					}
					else
					{
						// When the child's cardinality equals 16384, it is compiled straight to
						// one item. Otherwise its iterator is materialised by
						// SequenceExtent.makeSequenceExtent. For example, [1, (2,3)] yields two
						// members, the second being the whole sequence (2,3).
						if ((int)child.getCardinality() == 16384)
						{
							compiler.compileToItem(child);
						}
						else
						{
							compiler.compileToIterator(child);
							generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, "makeSequenceExtent", new java.lang.Class[]
							{
								ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value
							});
						}
					}
					// List.add returns a boolean, which is popped so that only the two array
					// references remain before the next member.
					generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.util.List>.Value, "add", new java.lang.Class[]
					{
						ikvm.@internal.ClassLiteral<java.lang.Object>.Value
					});
					generator.pop();
				}
				// The constructor consumes one array reference and the list, leaving the other
				// initialized SimpleArrayItem as the expression's value.
				generator.loadLocal(cocoLocal);
				generator.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.ma.arrays.SimpleArrayItem>.Value, new java.lang.Class[]
				{
					ikvm.@internal.ClassLiteral<java.util.List>.Value
				});
			}
		}
	}

	/// <summary>
	/// Overrides both compileToItem and compileToIterator. The two methods build the same handler
	/// layout and differ only in how the try result and the catch results are delivered.
	/// </summary>
	public class TryCatchExpressionCompiler : ToIteratorCompiler
	{
		[LineNumberTable((ushort)19)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TryCatchExpressionCompiler() : base()
		{
		}
		/// <summary>
		/// Every path that reaches endLab leaves one item on the stack. The try result is converted
		/// with SequenceTool.asItem, and each catch body is compiled with compileToItem.
		/// </summary>
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			178,
			103,
			103,
			139,
			108,
			108,
			109,
			237,
			73,
			102,
			150,
			144,
			199,
			113,
			102,
			223,
			7,
			126,
			104,
			172,
			104,
			203,
			109,
			104,
			104,
			102,
			109,
			109,
			118,
			104,
			103,
			126,
			104,
			104,
			118,
			109,
			104,
			109,
			113,
			112,
			127,
			4,
			109,
			104,
			158,
			104,
			102,
			118,
			109,
			104,
			104,
			104,
			126,
			105,
			114,
			102,
			104,
			108,
			232,
			44,
			235,
			86,
			104,
			104,
			103,
			126,
			104,
			102,
			140,
			103,
			104,
			170
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(compiler, "TryCatch-Item");
			// endLab joins the success path and every matching catch body. The L0 and L1 labels
			// bound the protected range, and L2 is the handler entry.
			com.weldelia.ee.bytecode.util.LabelInfo endLab = currentMethod.newLabel("endTryCatch");
			com.weldelia.ee.bytecode.util.LabelInfo startTryCatch = currentMethod.newLabel("L0");
			com.weldelia.ee.bytecode.util.LabelInfo endTryCatch = currentMethod.newLabel("L1");
			com.weldelia.ee.bytecode.util.LabelInfo startCatch = currentMethod.newLabel("L2");
			// The new minor context is pushed before the protected range starts. It stays on the
			// stack until the swap hands it to eagerEvaluate.
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext", new java.lang.Class[0]);
			// Only XPathException is handled here, so other exception types propagate unchanged.
			generator.visitTryCatchBlock(startTryCatch, endTryCatch, startCatch, "net/sf/saxon/trans/XPathException");
			currentMethod.placeLabel(startTryCatch);
			com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.expr.TryCatch)expression).getTryExpr());
			// The swap turns the stack into (expression, context), the argument order that
			// eagerEvaluate expects.
			generator.swap();
			// Evaluating eagerly makes errors raised by the try expression surface inside the
			// protected range, rather than later when the result is consumed.
			generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.ExpressionTool>.Value, "eagerEvaluate", new java.lang.Class[]
			{
				ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Expression>.Value,
				ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
			});
			generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "asItem", new java.lang.Class[]
			{
				ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value
			});
			// The protected range ends before the jump, and the success path skips over the whole
			// handler.
			currentMethod.placeLabel(endTryCatch);
			generator.goTo(endLab.label());
			// On entry to the handler, the JVM has placed the caught XPathException alone on the
			// stack.
			currentMethod.placeLabel(startCatch);
			com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Catch");
			// The exception is kept in a local for reuse by each clause and by the rethrow. Two
			// copies are then left on the stack: isGlobalError consumes one, and the other goes to
			// either setIsGlobalError or getErrorCodeQName.
			int xpathExceptionLocalVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value);
			generator.storeLocal(xpathExceptionLocalVar);
			generator.loadLocal(xpathExceptionLocalVar);
			generator.dup();
			com.weldelia.ee.bytecode.util.LabelInfo notGlobalLab = currentMethod.newLabel("notGlobal_TryCatch");
			com.weldelia.ee.bytecode.util.LabelInfo throwError = currentMethod.newLabel("throwErrLab_TryCatch");
			// A global error bypasses every catch clause. Its flag is cleared to false, and it is
			// rethrown at throwError.
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "isGlobalError", new java.lang.Class[0]);
			generator.ifFalse(notGlobalLab);
			generator.push(false);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsGlobalError", new java.lang.Class[]
			{
				java.lang.Boolean.TYPE
			});
			generator.goTo(throwError);
			currentMethod.placeLabel(notGlobalLab);
			// The error code is stored once and compared against each clause's name test.
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "getErrorCodeQName", new java.lang.Class[0]);
			int qnameVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.StructuredQName>.Value);
			generator.storeLocal(qnameVar);
			java.util.List catchClauses = ((net.sf.saxon.expr.TryCatch)expression).getCatchClauses();
			// Clauses are tried in list order, and the first match wins because its code jumps to
			// endLab. With an empty list, every non-global error reaches throwError.
			for (int ccIndex = 0; ccIndex < catchClauses.size(); ccIndex++)
			{
				net.sf.saxon.expr.TryCatch.CatchClause cc = (net.sf.saxon.expr.TryCatch.CatchClause)catchClauses.get(ccIndex);
				com.weldelia.ee.bytecode.util.LabelInfo skipLabel = currentMethod.newLabel(new java.lang.StringBuilder().append("noMatch").append(ccIndex).toString());
				// QNameTest.matches is called on the clause's constant name test with the stored
				// error code. A false result jumps to this clause's noMatch label and moves on to
				// the next clause.
				com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, cc.nameTest);
				generator.loadLocal(qnameVar);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.QNameTest>.Value, "matches", new java.lang.Class[]
				{
					ikvm.@internal.ClassLiteral<net.sf.saxon.om.StructuredQName>.Value
				});
				generator.ifFalse(skipLabel);
				// Each matching clause gets a fresh context carrying the caught exception through
				// setCurrentException, so the catch body can read it.
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[0]);
				int minorContextVar = generator.newLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value);
				generator.storeLocal(minorContextVar);
				generator.loadLocal(minorContextVar);
				generator.loadLocal(xpathExceptionLocalVar);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentException", new java.lang.Class[]
				{
					ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value
				});
				// The catch body is compiled against the new context local, and the pop restores
				// the outer context before the next clause is compiled.
				currentMethod.pushContextVariableInfo(minorContextVar, false);
				compiler.compileToItem(cc.catchOp.getChildExpression());
				currentMethod.popContextVariableInfo();
				currentMethod.releaseLocal(minorContextVar);
				generator.goTo(endLab.label());
				currentMethod.placeLabel(skipLabel);
			}
			// This point is reached when the error is global or no clause matched. The same
			// exception object is rethrown after setHasBeenReported(false).
			currentMethod.placeLabel(throwError);
			generator.loadLocal(xpathExceptionLocalVar);
			generator.push(false);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setHasBeenReported", new java.lang.Class[]
			{
				java.lang.Boolean.TYPE
			});
			generator.loadLocal(xpathExceptionLocalVar);
			generator.throwException();
			generator.goTo(endLab.label());
			// The results from all successful paths converge here, after which the error-code and
			// exception locals are released.
			currentMethod.placeLabel(endLab);
			currentMethod.releaseLocal(qnameVar);
			currentMethod.releaseLocal(xpathExceptionLocalVar);
		}
		/// <summary>
		/// Mirrors compileToItem but yields an iterator. It uses a major context with a thread
		/// manager, calls iterate on the eagerly evaluated try result, and compiles each catch body
		/// with compileToIterator.
		/// </summary>
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		[LineNumberTable(new byte[]
		{
			83,
			139,
			103,
			135,
			108,
			108,
			109,
			237,
			73,
			102,
			118,
			107,
			102,
			118,
			102,
			144,
			199,
			113,
			102,
			223,
			7,
			118,
			102,
			118,
			104,
			140,
			200,
			109,
			104,
			104,
			102,
			109,
			109,
			118,
			104,
			103,
			126,
			104,
			104,
			118,
			109,
			104,
			109,
			113,
			112,
			127,
			4,
			109,
			104,
			158,
			104,
			102,
			118,
			109,
			104,
			104,
			104,
			126,
			105,
			114,
			102,
			104,
			140,
			232,
			43,
			235,
			87,
			104,
			104,
			103,
			126,
			104,
			166,
			103,
			104,
			170
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(compiler, "TryCatchExpr-Iter");
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			com.weldelia.ee.bytecode.util.LabelInfo endLab = currentMethod.newLabel("endTryCatch");
			com.weldelia.ee.bytecode.util.LabelInfo startTryCatch = currentMethod.newLabel("L0");
			com.weldelia.ee.bytecode.util.LabelInfo endTryCatch = currentMethod.newLabel("L1");
			com.weldelia.ee.bytecode.util.LabelInfo startCatch = currentMethod.newLabel("L2");
			compiler.generateGetContext();
			// The new context is checked to be XPathContextMajor. The stack steps that follow
			// leave one copy of it beneath the try result, so after the second swap
			// waitForChildThreads runs on it and the iterator stays on top.
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[0]);
			generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value);
			generator.dup();
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "createThreadManager", new java.lang.Class[0]);
			generator.dup();
			generator.visitTryCatchBlock(startTryCatch, endTryCatch, startCatch, "net/sf/saxon/trans/XPathException");
			currentMethod.placeLabel(startTryCatch);
			com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.expr.TryCatch)expression).getTryExpr());
			generator.swap();
			generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.ExpressionTool>.Value, "eagerEvaluate", new java.lang.Class[]
			{
				ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Expression>.Value,
				ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
			});
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate", new java.lang.Class[0]);
			generator.swap();
			// This call is still inside the protected range, because the range only closes at
			// endTryCatch.
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "waitForChildThreads", new java.lang.Class[0]);
			currentMethod.placeLabel(endTryCatch);
			generator.goTo(endLab.label());
			currentMethod.placeLabel(startCatch);
			int xpathExceptionLocalVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value);
			generator.storeLocal(xpathExceptionLocalVar);
			generator.loadLocal(xpathExceptionLocalVar);
			generator.dup();
			com.weldelia.ee.bytecode.util.LabelInfo notGlobalLab = currentMethod.newLabel("notGlobal_TryCatch");
			com.weldelia.ee.bytecode.util.LabelInfo throwError = currentMethod.newLabel("throwErrLab_TryCatch");
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "isGlobalError", new java.lang.Class[0]);
			generator.ifFalse(notGlobalLab);
			generator.push(false);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsGlobalError", new java.lang.Class[]
			{
				java.lang.Boolean.TYPE
			});
			generator.goTo(throwError);
			currentMethod.placeLabel(notGlobalLab);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "getErrorCodeQName", new java.lang.Class[0]);
			int qnameVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.StructuredQName>.Value);
			generator.storeLocal(qnameVar);
			java.util.List catchClauses = ((net.sf.saxon.expr.TryCatch)expression).getCatchClauses();
			for (int ccIndex = 0; ccIndex < catchClauses.size(); ccIndex++)
			{
				net.sf.saxon.expr.TryCatch.CatchClause cc = (net.sf.saxon.expr.TryCatch.CatchClause)catchClauses.get(ccIndex);
				com.weldelia.ee.bytecode.util.LabelInfo skipLabel = currentMethod.newLabel(new java.lang.StringBuilder().append("noMatch").append(ccIndex).toString());
				com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, cc.nameTest);
				generator.loadLocal(qnameVar);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.QNameTest>.Value, "matches", new java.lang.Class[]
				{
					ikvm.@internal.ClassLiteral<net.sf.saxon.om.StructuredQName>.Value
				});
				generator.ifFalse(skipLabel);
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[0]);
				int minorContextVar = generator.newLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value);
				generator.storeLocal(minorContextVar);
				generator.loadLocal(minorContextVar);
				generator.loadLocal(xpathExceptionLocalVar);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentException", new java.lang.Class[]
				{
					ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value
				});
				currentMethod.pushContextVariableInfo(minorContextVar, false);
				// The catch bodies produce iterators, which matches the stack shape that the try
				// path leaves at endLab.
				compiler.compileToIterator(cc.catchOp.getChildExpression());
				currentMethod.popContextVariableInfo();
				currentMethod.releaseLocal(minorContextVar);
				generator.goTo(endLab.label());
				currentMethod.placeLabel(skipLabel);
			}
			currentMethod.placeLabel(throwError);
			generator.loadLocal(xpathExceptionLocalVar);
			generator.push(false);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setHasBeenReported", new java.lang.Class[]
			{
				java.lang.Boolean.TYPE
			});
			generator.loadLocal(xpathExceptionLocalVar);
			generator.throwException();
			currentMethod.placeLabel(endLab);
			currentMethod.releaseLocal(qnameVar);
			currentMethod.releaseLocal(xpathExceptionLocalVar);
		}
	}
}
