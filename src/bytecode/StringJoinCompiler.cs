/*
 * Generates bytecode for a StringJoin expression, either pushing its result to the current
 * receiver or leaving it as a CharSequence on the operand stack. Both methods compile the first
 * argument to a SequenceIterator held in a local and handle the first item on its own. They then
 * loop over the rest, writing the separator (the second argument, when present) before every item
 * after the first. compileToPush streams pieces straight to a ComplexContentOutputter as
 * characters events, and for other receivers falls back to the inherited compileToItem.
 * compileToPrimitive needs no buffer for zero or one item and joins longer sequences in a
 * FastStringBuffer.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;
using com.weldelia.bytecode.util;
using System.Xml.Serialization;
using java.util;
using net.sf.saxon.@event;
using ikvm.@internal;
namespace com.weldelia.bytecode
{
	/// <summary>
	/// Inherits compileToItem from ToStringCompiler, which compileToPush uses when the receiver is
	/// not a ComplexContentOutputter.
	/// </summary>
	public class StringJoinCompiler : ToStringCompiler
	{
        /// <summary>
        /// Emits code with two runtime branches chosen by the receiver's type. Labels are created
        /// up front so that forward jumps can target them before they are placed. The iterator,
        /// item and first-string locals are released only after the end label, so they stay
        /// reserved across both branches.
        /// </summary>
        public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Expression expression2 = ((StringJoin)expression).getArguments()[0];
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-push");
			// notInstanceOf marks the fallback branch, endSJ the shared exit, and strJnotNull the
			// point reached once a second item exists.
			LabelInfo labelInfo = currentMethod.newLabel("notInstanceOf");
			LabelInfo labelInfo2 = currentMethod.newLabel("endSJ");
			LabelInfo labelInfo3 = currentMethod.newLabel("strJnotNull");
			compiler.generateGetReceiver();
			// The type test consumes the receiver reference, and receivers of any other type jump
			// to the fallback at notInstanceOf.
			currentGenerator.ifNotInstance(ClassLiteral<net.sf.saxon.@event.ComplexContentOutputter>.Value, labelInfo);
			// The receiver is loaded again because the test consumed it. A zero-length string item
			// is appended before any characters, with both int arguments 0, and the same append is
			// emitted again at trailingEmptySJ.
			compiler.generateGetReceiver();
			currentGenerator.getStaticField(ClassLiteral<StringValue>.Value, "EMPTY_STRING", ClassLiteral<StringValue>.Value);
			currentGenerator.push(0);
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "append", new java.lang.Class[]
			{
				ClassLiteral<Item>.Value,
				java.lang.Integer.TYPE,
				java.lang.Integer.TYPE
			});
			// The iterator is kept in a local because next is called from several places,
			// including both loops.
			compiler.compileToIterator(expression2);
			int num = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(num);
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			currentGenerator.loadLocal(num);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			int num2 = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
			currentGenerator.storeLocal(num2);
			currentGenerator.loadLocal(num2);
			// A null from the first next means the sequence is empty, and control jumps straight
			// to endSJ, past the trailing empty-string append.
			currentGenerator.ifNull(labelInfo2.label());
			currentGenerator.loadLocal(num2);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
			int num3 = currentMethod.allocateLocal(ClassLiteral<java.lang.CharSequence>.Value);
			currentGenerator.storeLocal(num3);
			// Writes the first item's string value with nothing before it; for items "a", "b", "c"
			// and separator "-", this emits "a".
			compiler.generateGetReceiver();
			currentGenerator.loadLocal(num3);
			currentGenerator.push(0);
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
			{
				ClassLiteral<java.lang.CharSequence>.Value,
				java.lang.Integer.TYPE,
				java.lang.Integer.TYPE
			});
			currentGenerator.loadLocal(num);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.storeLocal(num2);
			currentGenerator.loadLocal(num2);
			// A second item sends control to strJnotNull; otherwise execution falls through into
			// trailingEmptySJ, which both loops also jump to when the iterator is exhausted.
			currentGenerator.ifNonNull(labelInfo3.label());
			// Placed between the first-item code and strJnotNull, so the single-item case and both
			// loops share one tail that appends the closing empty string and jumps to endSJ.
			LabelInfo labelInfo7 = currentMethod.placeNewLabel("trailingEmptySJ");
			compiler.generateGetReceiver();
			currentGenerator.getStaticField(ClassLiteral<StringValue>.Value, "EMPTY_STRING", ClassLiteral<StringValue>.Value);
			currentGenerator.push(0);
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "append", new java.lang.Class[]
			{
				ClassLiteral<Item>.Value,
				java.lang.Integer.TYPE,
				java.lang.Integer.TYPE
			});
			currentGenerator.goTo(labelInfo2);
			currentMethod.placeLabel(labelInfo3);
			// The argument count is known at compile time, so only one of the two loop shapes is
			// emitted.
			if (((StringJoin)expression).getArguments().Length == 1)
			{
				currentGenerator.loadLocal(num2);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
				compiler.generateGetReceiver();
				// The string value is computed before the receiver is loaded, so swap reorders the
				// stack to receiver then text, the order characters expects.
				currentGenerator.swap();
				currentGenerator.push(0);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value,
					java.lang.Integer.TYPE,
					java.lang.Integer.TYPE
				});
				// Loop with no separator: each further item's text is written directly, and a null
				// from next exits to trailingEmptySJ.
				LabelInfo labelInfo4 = currentMethod.placeNewLabel("loop");
				currentGenerator.loadLocal(num);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				currentGenerator.storeLocal(num2);
				currentGenerator.loadLocal(num2);
				currentGenerator.ifNull(labelInfo7.label());
				currentGenerator.loadLocal(num2);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
				compiler.generateGetReceiver();
				currentGenerator.swap();
				currentGenerator.push(0);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value,
					java.lang.Integer.TYPE,
					java.lang.Integer.TYPE
				});
				currentGenerator.goTo(labelInfo4);
			}
			else
			{
				// The separator is evaluated once, before any loop, and an empty separator
				// sequence becomes an empty string.
				compiler.compileToPrimitive(((StringJoin)expression).getArguments()[1], ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
				ExpressionCompiler.visitAnnotation(compiler, "StringJoin-push-else");
				int num4 = currentMethod.allocateLocal(ClassLiteral<java.lang.CharSequence>.Value);
				currentGenerator.storeLocal(num4);
				// The item fetched before strJnotNull is the second one, so the separator goes
				// before it; continuing the example, this emits "-" then "b".
				compiler.generateGetReceiver();
				currentGenerator.loadLocal(num4);
				currentGenerator.push(0);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value,
					java.lang.Integer.TYPE,
					java.lang.Integer.TYPE
				});
				compiler.generateGetReceiver();
				currentGenerator.loadLocal(num2);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
				currentGenerator.push(0);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value,
					java.lang.Integer.TYPE,
					java.lang.Integer.TYPE
				});
				// Each pass writes the separator then the item, for example "-" then "c", giving
				// "a-b-c" in all; a null from next leaves through trailingEmptySJ.
				LabelInfo labelInfo5 = currentMethod.placeNewLabel("loop");
				currentGenerator.loadLocal(num);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				currentGenerator.storeLocal(num2);
				currentGenerator.loadLocal(num2);
				currentGenerator.ifNull(labelInfo7.label());
				compiler.generateGetReceiver();
				currentGenerator.loadLocal(num4);
				currentGenerator.push(0);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value,
					java.lang.Integer.TYPE,
					java.lang.Integer.TYPE
				});
				compiler.generateGetReceiver();
				currentGenerator.loadLocal(num2);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
				currentGenerator.push(0);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "characters", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value,
					java.lang.Integer.TYPE,
					java.lang.Integer.TYPE
				});
				currentGenerator.goTo(labelInfo5);
				// Frees the separator's local slot once all code that reads it has been emitted.
				currentMethod.releaseLocal(num4);
			}
			currentMethod.placeLabel(labelInfo);
			// Fallback for other receivers: the inherited compileToItem builds the joined string
			// as one item, which is appended whole.
			compiler.generateGetReceiver();
			((ToStringCompiler)this).compileToItem(compiler, expression);
			currentGenerator.push(0);
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "append", new java.lang.Class[]
			{
				ClassLiteral<Item>.Value,
				java.lang.Integer.TYPE,
				java.lang.Integer.TYPE
			});
			// Both runtime branches and the empty-sequence jump meet here.
			currentMethod.placeLabel(labelInfo2);
			currentMethod.releaseLocal(num);
			currentMethod.releaseLocal(num2);
			currentMethod.releaseLocal(num3);
		}
        /// <summary>
        /// Leaves the joined string on the operand stack, or a String when requiredClass is String.
        /// Each next result is duplicated so it survives the null test, and on exit paths the
        /// duplicate null is popped.
        /// </summary>
        public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			Expression expression2 = ((StringJoin)expression).getArguments()[0];
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-Item");
			LabelInfo labelInfo = currentMethod.newLabel("endSJ");
			LabelInfo labelInfo2 = currentMethod.newLabel("strJnotNull");
			LabelInfo labelInfo3 = currentMethod.newLabel("strJnotNull2");
			compiler.compileToIterator(expression2);
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-Item-1");
			int num = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(num);
			currentGenerator.loadLocal(num);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			// dup keeps the first item on the stack for strJnotNull, where getStringValueCS is
			// invoked on it directly.
			currentGenerator.dup();
			currentGenerator.ifNonNull(labelInfo2.label());
			currentGenerator.pop();
			// Empty input: the expression's isReturnEmptyIfEmpty flag decides whether the caller's
			// onEmpty policy supplies the value or a literal empty string is pushed.
			if (((StringJoin)expression).isReturnEmptyIfEmpty())
			{
				onEmpty.generate(currentGenerator);
			}
			else
			{
				currentGenerator.push("");
			}
			currentGenerator.goTo(labelInfo);
			currentMethod.placeLabel(labelInfo2);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
			int num2 = currentMethod.allocateLocal(ClassLiteral<java.lang.CharSequence>.Value);
			currentGenerator.storeLocal(num2);
			currentGenerator.loadLocal(num);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.dup();
			currentGenerator.ifNonNull(labelInfo3.label());
			// Single item: its string value becomes the result as is, and no buffer is allocated.
			currentGenerator.pop();
			currentGenerator.loadLocal(num2);
			currentGenerator.goTo(labelInfo);
			// Two or more items: the buffer starts with the first string, while the second item
			// still sits on the stack from the dup.
			currentMethod.placeLabel(labelInfo3);
			currentGenerator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value));
			currentGenerator.dup();
			// 64 is the buffer's initial capacity.
			currentGenerator.push(64);
			currentGenerator.invokeConstructor(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, new java.lang.Class[]
			{
				java.lang.Integer.TYPE
			});
			int num3 = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value);
			currentGenerator.storeLocal(num3);
			currentGenerator.loadLocal(num3);
			currentGenerator.loadLocal(num2);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "append", new java.lang.Class[]
			{
				ClassLiteral<java.lang.CharSequence>.Value
			});
			LabelInfo labelInfo4 = currentMethod.newLabel("doneSJ");
			// Stays -1 when there is no separator, which tells the loop code below to leave out
			// the separator append.
			int num4 = -1;
			if (((StringJoin)expression).getArguments().Length == 1)
			{
				currentGenerator.loadLocal(num3);
				// The buffer is loaded and swapped under the pending second item, so append
				// receives the buffer and then that item's text.
				currentGenerator.swap();
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "append", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value
				});
			}
			else
			{
				// The separator is evaluated once and stored; the pending second item stays
				// beneath it on the stack until the swap below.
				compiler.compileToPrimitive(((StringJoin)expression).getArguments()[1], ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
				num4 = currentMethod.allocateLocal(ClassLiteral<java.lang.CharSequence>.Value);
				currentGenerator.storeLocal(num4);
				currentGenerator.loadLocal(num3);
				currentGenerator.loadLocal(num4);
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "append", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value
				});
				currentGenerator.loadLocal(num3);
				currentGenerator.swap();
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "append", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value
				});
			}
			// Loop over the third and later items; for items "x", "y", "z" and separator ", ", the
			// buffer holds "x, y" on entry and "x, y, z" after one pass.
			LabelInfo labelInfo5 = currentMethod.placeNewLabel("loop");
			currentGenerator.loadLocal(num);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.dup();
			// When next returns null, the duplicate is left on the stack and popped at doneSJ.
			currentGenerator.ifNull(labelInfo4.label());
			currentGenerator.loadLocal(num3);
			// Compile-time choice: the separator append is emitted only when a separator local
			// exists, and the buffer is reloaded afterwards because the append consumed it.
			if (num4 >= 0)
			{
				currentGenerator.loadLocal(num4);
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "append", new java.lang.Class[]
				{
					ClassLiteral<java.lang.CharSequence>.Value
				});
				currentGenerator.loadLocal(num3);
			}
			// swap puts the buffer beneath the item, so the item's string value is taken and
			// appended to it.
			currentGenerator.swap();
			currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "append", new java.lang.Class[]
			{
				ClassLiteral<java.lang.CharSequence>.Value
			});
			currentGenerator.goTo(labelInfo5);
			// Discards the null left by the final next, then condense turns the buffer into the
			// CharSequence result.
			currentMethod.placeLabel(labelInfo4);
			currentGenerator.pop();
			currentGenerator.loadLocal(num3);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value, "condense", new java.lang.Class[0]);
			currentMethod.placeLabel(labelInfo);
			currentMethod.releaseLocal(num);
			currentMethod.releaseLocal(num3);
			currentMethod.releaseLocal(num4);
			// All three exits reach here with one value on the stack, which toString converts when
			// a String is required.
			if (requiredClass == ClassLiteral<java.lang.String>.Value)
			{
				currentGenerator.invokeInstanceMethod(ClassLiteral<java.lang.Object>.Value, "toString", new java.lang.Class[0]);
			}
		}
	}
}
