/*
 * Generates bytecode for a boolean test that is true when an indexed lookup over a variable's
 * value finds at least one matching item. The value is loaded and tested for being an
 * IndexedValue. If it is not one and the variable is a function parameter or let binding, an
 * IndexedValue is built from the value's iterator and stored back into the variable's local slot
 * in the context, so later evaluations find it already indexed. Other bindings emit diagnostic
 * messages and throw an XPathException at run time. The lookup then calls findItems and tests
 * whether the returned iterator has a first item.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;

using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.optim;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using java.lang;

using Type = org.objectweb.asm.Type;
namespace com.weldelia.ee.bytecode
{
	public class IndexedLookupExpressionCompiler : ToBooleanCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public IndexedLookupExpressionCompiler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			173,
			135,
			103,
			103,
			140,
			107,
			104,
			108,
			141,
			237,
			80,
			102,
			109,
			237,
			77,
			109,
			245,
			69,
			109,
			104,
			107,
			102,
			104,
			118,
			121,
			104,
			102,
			123,
			104,
			127,
			7,
			104,
			104,
			101,
			109,
			127,
			13,
			127,
			17,
			127,
			8,
			102,
			118,
			108,
			181,
			232,
			71,
			107,
			108,
			108,
			103,
			103,
			108,
			102,
			126,
			102,
			159,
			39,
			118,
			109,
			103,
			103,
			104,
			103,
			137
		})]
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			IndexedLookupExpression ile = (IndexedLookupExpression)expression;
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			compiler.getConfiguration().getTypeHierarchy();
			ExpressionCompiler.visitAnnotation(compiler, "IndexedLookupExpressionCompiler");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			LabelInfo done = methodInfo.newLabel("ILUdone");
			LabelInfo ilufalse = methodInfo.newLabel("ILUFalse");
			VariableReferenceCompiler.genEvaluateVariable(compiler, generator, ile.getBaseExpression());
			// The instance test consumes the copy, leaving the original value on the stack for
			// whichever path follows.
			generator.dup();
			LabelInfo isIndexedValue = methodInfo.newLabel("isIndexedValue");
			generator.ifInstance(ClassLiteral<IndexedValue>.Value, isIndexedValue);
			Binding binding = ile.getBaseExpression().getBinding();
			if (binding is UserFunctionParameter || binding is LetExpression)
			{
				// A temporary local holds first the sequence, then the new IndexedValue, so the
				// index can feed both the context update and the value left on the stack; the slot
				// is released after that last load.
				int loc = methodInfo.allocateLocal(ClassLiteral<Sequence>.Value);
				generator.storeLocal(loc);
				generator.newInstance(ClassLiteral<IndexedValue>.Value);
				generator.dup();
				generator.loadLocal(loc);
				generator.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "iterate", new Class[0]);
				generator.invokeConstructor(ClassLiteral<IndexedValue>.Value, new Class[]
				{
					ClassLiteral<SequenceIterator>.Value
				});
				generator.storeLocal(loc);
				compiler.generateGetContext();
				// Both accepted binding kinds are cast to LocalBinding to get the slot number that
				// setLocalVariable overwrites with the indexed value.
				generator.push(((LocalBinding)ile.getBaseExpression().getBinding()).getLocalSlotNumber());
				generator.loadLocal(loc);
				generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
				{
					java.lang.Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
				generator.loadLocal(loc);
				methodInfo.releaseLocal(loc);
			}
			else
			{
				Binding b = ile.getBaseExpression().getBinding();
				// These messages are built at compile time from the binding's name, line and
				// description; at run time the value's class is also shown before the exception is
				// thrown.
				generator.showMessage(compiler, new java.lang.StringBuilder().append("unindexed variable: ").append(b.getVariableQName().getDisplayName()).toString());
				generator.showMessage(compiler, new java.lang.StringBuilder().append("at line: ").append(ile.getBaseExpression().getLocation().getLineNumber()).toString());
				generator.showMessage(compiler, new java.lang.StringBuilder().append("binding = ").append(b).toString());
				generator.dup();
				generator.invokeInstanceMethod(ClassLiteral<Object>.Value, "getClass", new Class[0]);
				generator.showObject(compiler, "value");
				generator.throwException(Type.getType(ClassLiteral<XPathException>.Value), "internal error : expected indexed value");
			}
			methodInfo.placeLabel(isIndexedValue);
			// The non-indexed path rejoins here with the new IndexedValue on the stack, the same
			// as the direct jump; checkClass narrows it for the findItems call.
			generator.checkClass(ClassLiteral<IndexedValue>.Value);
			ExpressionCompiler.allocateStatic(compiler, ile.getUseExpression());
			compiler.compileToIterator(ile.getLookup());
			// Arguments are pushed in findItems' parameter order: use expression, lookup iterator,
			// two booleans, comparer, context.
			generator.push(true);
			generator.push(true);
			ExpressionCompiler.allocateStatic(compiler, ile.getAtomicComparer());
			compiler.generateGetContext();
			// The comparer is bound to the current dynamic context first, and the comparer
			// returned by provideContext is the one passed to findItems.
			generator.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "provideContext", new Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<IndexedValue>.Value, "findItems", new Class[]
			{
				ClassLiteral<Expression>.Value,
				ClassLiteral<SequenceIterator>.Value,
				java.lang.Boolean.TYPE,
				java.lang.Boolean.TYPE,
				ClassLiteral<AtomicComparer>.Value,
				ClassLiteral<XPathContext>.Value
			});
			// Only the first match is fetched: a non-null item gives true, and null, meaning no
			// match, gives false.
			generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			generator.ifNull(ilufalse.label());
			generator.push(true);
			generator.goTo(done);
			methodInfo.placeLabel(ilufalse);
			generator.push(false);
			methodInfo.placeLabel(done);
		}
	}
}
