/*
 * Emits bytecode for a partial function application. First the base expression is compiled to a
 * FunctionItem. Then a Sequence[] is filled with one slot per bound argument, where a null
 * argument becomes a null entry. Finally a CurriedFunction is constructed from the function and
 * that array. The construction runs inside a try block: an XPathException raised there gets this
 * expression's location and the dynamic context added before it is rethrown.
 */
using System;
using IKVM.Attributes;
using com.weldelia.bytecode.util;
using com.weldelia.functions.hof;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using org.objectweb.asm.commons;

namespace com.weldelia.bytecode
{
	public class PartialApplyCompiler : ToItemCompiler
	{
		[LineNumberTable(20)]
		public PartialApplyCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 167, 103, 103, 127, 6, 136, 103, 135, 108, 
			235, 72, 104, 112, 109, 104, 139, 99, 123, 100, 
			104, 110, 108, 146, 104, 110, 104, 126, 240, 53, 
			235, 78, 109, 109, 109, 109, 145, 136, 107, 134, 
			102, 134, 136, 159, 2, 104, 173, 104, 107, 102, 
			103, 126, 102, 102, 126, 102, 104, 104
		})]
		[Throws(new string[]
		{
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "PartialApplyCompiler - " + expression.getExpressionName());
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			PartialApply partialApply = (PartialApply)expression;
			Expression[] boundArguments = partialApply.getBoundArguments();
			compiler.compileToItem(partialApply.getBaseExpression());
			// The cast gives the verifier the FunctionItem type the CurriedFunction constructor
			// expects.
			currentGenerator.checkClass(typeof(FunctionItem));
			currentGenerator.push(boundArguments.Length);
			currentGenerator.newArray(org.objectweb.asm.Type.getType(typeof(Sequence)));
			// The array is kept in a local because the function item stays below it on the stack,
			// and every element store needs the array reference again.
			int arraySlot = currentMethod.allocateLocal(typeof(Sequence[]));
			currentGenerator.storeLocal(arraySlot);
			ExpressionCompiler.visitAnnotation(compiler, "ArrayCreated - ");
			int index = 0;
			foreach (Expression argument in boundArguments)
			{
				// A null argument leaves its position empty. For example, f(1, ?) produces an
				// array of length 2 holding [extent of 1, null].
				if (argument == null)
				{
					currentGenerator.loadLocal(arraySlot);
					currentGenerator.push(index++);
					currentGenerator.push((string)null);
					currentGenerator.arrayStore(org.objectweb.asm.Type.getType(typeof(Sequence)));
				}
				else
				{
					currentGenerator.loadLocal(arraySlot);
					currentGenerator.push(index++);
					compiler.compileToIterator(argument);
					// Each argument is evaluated as an iterator and materialised into a
					// SequenceExtent, so the array holds a complete Sequence value.
					currentGenerator.invokeStaticMethod(typeof(SequenceExtent), "makeSequenceExtent", new java.lang.Class[]
					{
						typeof(SequenceIterator)
					});
					currentGenerator.arrayStore(org.objectweb.asm.Type.getType(typeof(Sequence)));
				}
			}
			LabelInfo endLabel = currentMethod.newLabel("endPartialApply");
			LabelInfo tryStart = currentMethod.newLabel("L0");
			LabelInfo tryEnd = currentMethod.newLabel("L1");
			LabelInfo handler = currentMethod.newLabel("L2");
			currentGenerator.visitTryCatchBlock(tryStart, tryEnd, handler, "net/sf/saxon/trans/XPathException");
			currentMethod.placeLabel(tryStart);
			// This is a stack shuffle starting from [fn]. After newInstance and dup the stack is
			// [fn, obj, obj]. dup2X1 makes it [obj, obj, fn, obj, obj], and pop2 leaves [obj, obj,
			// fn]. With the array loaded, the constructor consumes obj, fn and the array, leaving
			// one initialised obj.
			currentGenerator.newInstance(typeof(CurriedFunction));
			currentGenerator.dup();
			currentGenerator.dup2X1();
			currentGenerator.pop2();
			currentGenerator.loadLocal(arraySlot);
			currentGenerator.invokeConstructor(typeof(CurriedFunction), new java.lang.Class[]
			{
				typeof(FunctionItem),
				typeof(Sequence[])
			});
			currentMethod.placeLabel(tryEnd);
			((GeneratorAdapter)currentGenerator).goTo(endLabel.label());
			currentMethod.placeLabel(handler);
			ExpressionCompiler.visitAnnotation(compiler, "PartialApply-Catch");
			// The handler starts with the caught exception on the stack. It is duplicated before
			// each setter call so a copy survives to be rethrown.
			currentGenerator.dup();
			// This pushes the PartialApply expression itself, which is used as the SourceLocator
			// argument.
			ExpressionCompiler.allocateStatic(compiler, partialApply);
			currentGenerator.invokeInstanceMethod(typeof(XPathException), "maybeSetLocation", new java.lang.Class[]
			{
				typeof(SourceLocator)
			});
			currentGenerator.dup();
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(typeof(XPathException), "maybeSetContext", new java.lang.Class[]
			{
				typeof(XPathContext)
			});
			currentGenerator.throwException();
			currentMethod.placeLabel(endLabel);
			// The array slot is freed only after the constructor has loaded it.
			currentMethod.releaseLocal(arraySlot);
		}
	}
}
