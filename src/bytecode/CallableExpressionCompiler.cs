/*
 * Emits bytecode that evaluates the expression as a Callable: each subexpression's value goes into
 * a Sequence array, and the code calls call with the dynamic context and that array.
 * Subexpressions allowing at most one item are compiled to an item. Other subexpressions are
 * compiled to an iterator and wrapped as a lazy sequence. The generated code leaves the result's
 * iterator on the operand stack.
 */
using System;
using com.weldelia.bytecode.util;
using IKVM.Attributes;
using ikvm.@internal;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;
namespace com.weldelia.bytecode
{
	public class CallableExpressionCompiler : ToIteratorCompiler
	{
		[LineNumberTable(23)]
		public CallableExpressionCompiler()
		{
		}

		[Throws(new string[]
		{
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			170,
			103,
			111,
			143,
			103,
			103,
			104,
			127,
			6,
			104,
			103,
			112,
			110,
			104,
			107,
			99,
			127,
			3,
			104,
			110,
			110,
			104,
			113,
			102,
			110,
			109,
			102,
			107,
			105,
			130,
			104,
			158,
			127,
			4,
			112,
			101,
			103,
			102,
			104,
			127,
			7,
			118,
			127,
			2
		})]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			// Subexpressions are collected first so their count can size the argument array before
			// any element is stored.
			ArrayList arrayList = new ArrayList(5);
			Iterator iterator = expression.iterateSubExpressions();
			while (iterator.hasNext())
			{
				arrayList.add(iterator.next());
			}
			int num = arrayList.size();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "CallableExpressionCompiler - " + expression.getExpressionName());
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			// For three subexpressions this creates a Sequence[3], kept in a new local so each
			// store can reload it.
			currentGenerator.push(num);
			currentGenerator.newArray(org.objectweb.asm.Type.getType(ClassLiteral<Sequence>.Value));
			int num2 = currentMethod.allocateLocal(ClassLiteral<Sequence[]>.Value);
			currentGenerator.storeLocal(num2);
			ExpressionCompiler.visitAnnotation(compiler, "CallableCompiler-ArrayCreated");
			int num3 = 0;
			Iterator iterator2 = arrayList.iterator();
			while (iterator2.hasNext())
			{
				Expression expression2 = (Expression)iterator2.next();
				// Stack order array, index, value matches arrayStore; the post-increment gives the
				// first argument index 0.
				currentGenerator.loadLocal(num2);
				Generator generator = currentGenerator;
				int num4 = num3;
				num3++;
				generator.push(num4);
				if (!Cardinality.allowsMany(expression2.getCardinality()))
				{
					compiler.compileToItem(expression2);
					if (Cardinality.allowsZero(expression2.getCardinality()))
					{
						// The duplicate is consumed by the null test; a null item is popped and
						// replaced by the empty sequence, so no slot stays null.
						currentGenerator.dup();
						LabelInfo labelInfo = currentMethod.newLabel("notNull");
						currentGenerator.ifNonNull(labelInfo.label());
						currentGenerator.pop();
						ExpressionCompiler.allocateStatic(compiler, EmptySequence.getInstance());
						currentMethod.placeLabel(labelInfo);
					}
				}
				else
				{
					compiler.compileToIterator(expression2);
					currentGenerator.invokeStaticMethod(ClassLiteral<SequenceTool>.Value, "toLazySequence", new java.lang.Class[]
					{
						ClassLiteral<SequenceIterator>.Value
					});
				}
				// num3 was already incremented, so subtracting one labels the slot just filled.
				ExpressionCompiler.visitAnnotation(compiler, "CallableCompiler-SetArg" + (num3 - 1));
				currentGenerator.arrayStore(org.objectweb.asm.Type.getType(ClassLiteral<Sequence>.Value));
			}
			// Receiver, context, then array must be pushed in this order to match
			// call(XPathContext, Sequence[]).
			ExpressionCompiler.allocateStatic(compiler, expression);
			compiler.generateGetContext();
			currentGenerator.loadLocal(num2);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Callable>.Value, "call", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value,
				ClassLiteral<Sequence[]>.Value
			});
			currentGenerator.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "iterate", new java.lang.Class[0]);
			ExpressionCompiler.visitAnnotation(compiler, "CallableCompiler-Done" + num3);
		}
	}
}
