/*
 * Compiles count() to an int or long. It reads a literal's or variable's length directly, and
 * otherwise counts items in a compiled loop. The item form reuses the int result.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.bytecode.util;
using AsmType = org.objectweb.asm.Type;
namespace com.weldelia.bytecode
{
	public class CountCompiler : ToItemCompiler
	{

		/// <summary>
		/// True means only that a length lookup might be possible. The cardinality checker still
		/// tests the iterator's property flags at run time.
		/// </summary>
		public static bool maybeLastPositionFinder(Expression expression)
		{
			return expression is AxisExpression || expression is FilterExpression || expression is SlashExpression || expression is Atomizer || expression is ItemChecker || expression is CardinalityChecker ? false : true;
		}

		public CountCompiler()
			: base()
		{
		}

		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			net.sf.saxon.functions.Count f = (net.sf.saxon.functions.Count)expression;
			Expression[] args = f.getArguments();
			Expression sequence = args[0];
			Generator gen = compiler.getCurrentGenerator();
			var methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "count");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			if (requiredClass != java.lang.Integer.TYPE && requiredClass != java.lang.Long.TYPE)
			{
				throw new java.lang.IllegalArgumentException();
			}
			if (sequence is Literal || sequence is VariableReference)
			{
				// simple case
				compiler.compileToSequence(sequence);
				// No loop is generated: the sequence is built once and SequenceTool.getLength
				// returns its length.
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<SequenceTool>.Value, "getLength", new java.lang.Class[] { ikvm.@internal.ClassLiteral<Sequence>.Value });
			}
			else
			{
				// general case
				int saveCount = ((org.objectweb.asm.commons.LocalVariablesSorter)gen).newLocal(AsmType.INT_TYPE);
				gen.push(0);
				gen.storeLocal(saveCount);
				CountLoopBody loopCompiler = new CountLoopBody(this, gen, saveCount);
				compiler.compileToLoop(sequence, loopCompiler);
				gen.loadLocal(saveCount);
			}
			if (requiredClass == java.lang.Long.TYPE)
			{
				// Both branches produce an int, which is widened only when long was requested.
				gen.cast(AsmType.INT_TYPE, AsmType.LONG_TYPE);
			}
		}

		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			compileItemFromInt(compiler, expression);
		}
	}
}
