using com.weldelia.ee.bytecode.util;
using java.lang;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using ikvm.@internal;

namespace com.weldelia.ee.bytecode
{

	/// <summary>
	/// Compile an invocation of the string-join() function.
	/// </summary>
	/// <seealso cref="net.sf.saxon.@functions.StringJoin"/>
	public class StringJoinCompiler : ToStringCompiler
	{

		/// <summary>
		/// Compile an expression, generating bytecodes to push the result
		/// to the Java stack.
		/// </summary>
		/// <param name="compiler">The generator used for generating the code</param>
		/// <param name="expression">The expression to be compiled</param>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			SystemFunctionCall call = (SystemFunctionCall) expression;
			Expression arg0 = call.getArg(0);

			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();

			// The name of the method "toPush" is a lie. I'm putting the result into a Receiver.

			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-push");

			LabelInfo notInstanceOf = method.newLabel("notInstanceOf");
			LabelInfo endSJ = method.newLabel("endSJ");
			LabelInfo strJnotNull = method.newLabel("strJnotNull");

			//Set up the generator to put the result on the Receiver. The result would normally be
			// a StringValue, but the Receiver may not be interested in StringValue instances.

			compiler.generateGetReceiver();
			// Only a ComplexContentOutputter receives the joined text as separate characters()
			// events; any other receiver jumps to notInstanceOf and gets one appended item.
			gen.ifNotInstance(ClassLiteral<ComplexContentOutputter>.Value, notInstanceOf);
			compiler.generateGetReceiver();
			// Appending an empty StringValue before any characters() calls gives the output a text
			// item even when every joined string is zero-length.
			gen.getStaticField(ClassLiteral<StringValue>.Value, "EMPTY_STRING", ClassLiteral<StringValue>.Value);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			// The trailing int argument is the properties flag passed to append() and
			// characters(); zero throughout this method.
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append",
							  new Class[] {ClassLiteral<Item>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE});


			// Get an iterator for all the items to be concatenated

			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-iterate-first-arg-enter");
			// The iterator is stored in a local because it is read again at every later next()
			// call, including inside the loop.
			compiler.compileToIterator(arg0);
			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-iterate-first-arg-exit");

			int iterSlot = method.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			gen.storeLocal(iterSlot);

			ExpressionCompiler.visitLineNumber(compiler, gen, expression);

			gen.loadLocal(iterSlot);
			gen.showObject(compiler, "SequenceIterator (SJ arg 0) A: ");
			gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			int itemSlotA = method.allocateLocal(ClassLiteral<Item>.Value);
			gen.storeLocal(itemSlotA);

			// if the iterator is empty, return a zero-length string;

			gen.loadLocal(itemSlotA);
			// With no items, nothing but the empty string appended above reaches the receiver.
			gen.ifNull(endSJ.label());

			// assume first item is non-empty, set up first subresult.
			gen.loadLocal(itemSlotA);

			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-process-first");

			gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
			int charSeqSlotB = method.allocateLocal(ClassLiteral<CharSequence>.Value);
			// The first item's string goes to a local because the receiver has to be below it on
			// the stack for characters().
			gen.storeLocal(charSeqSlotB);

			compiler.generateGetReceiver();
			gen.loadLocal(charSeqSlotB);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
                            new Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE });

			// Assume more than one item.


			gen.loadLocal(iterSlot);
			gen.showObject(compiler, "SequenceIterator (SJ arg 0) B: ");
			gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			gen.storeLocal(itemSlotA);

			gen.loadLocal(itemSlotA);
			// A null from the second next() call means the sequence had one item, so the separator
			// is never written.
			gen.ifNonNull(strJnotNull.label());

			// second item is empty, return first item
			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-second-item-is-null");

			LabelInfo trailingEmpty = method.placeNewLabel("trailingEmptySJ");
			compiler.generateGetReceiver();
			gen.getStaticField(ClassLiteral<StringValue>.Value, "EMPTY_STRING", ClassLiteral<StringValue>.Value);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append",
							  new Class[] {ClassLiteral<Item>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE});
            // This jumps past the notInstanceOf branch, so the fallback append is never run after
            // the characters() events.
            gen.goTo(endSJ);

			method.placeLabel(strJnotNull);

			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-process-second");
			// second item is non-empty, concatenate the strings

			if (call.getArity() == 1)
			{
				gen.loadLocal(itemSlotA);
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
				compiler.generateGetReceiver();
				// The string is pushed before the receiver, so swap puts them in the receiver,
				// text order that characters() needs.
				gen.swap();
				ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
								  new Class[] {ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE});

				LabelInfo loop = method.placeNewLabel("loop");

				gen.loadLocal(iterSlot);
				gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
				gen.storeLocal(itemSlotA);

				gen.loadLocal(itemSlotA);
				// The loop's only exit is a null from next(); no further separator is written
				// after the last item.
				gen.ifNull(trailingEmpty.label());

				ExpressionCompiler.visitAnnotation(compiler, "StringJoin-process-next");
				gen.loadLocal(itemSlotA);
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
				compiler.generateGetReceiver();
				gen.swap();
				ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
                            new Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE });

				// This backward jump has no fall-through, so control never runs into the
				// notInstanceOf code placed after it.
				gen.goTo(loop);

			}
			else
			{
				// now evaluate the second argument.

				compiler.compileToPrimitive(call.getArg(1), ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);

				// process the item returned from the second argument

				ExpressionCompiler.visitAnnotation(compiler, "StringJoin-push-else");

				// The separator is computed once, before the loop, and kept in a local for reuse;
				// an empty separator argument gives a zero-length string.
				int charSeqElseSlot = method.allocateLocal(ClassLiteral<CharSequence>.Value);
				gen.storeLocal(charSeqElseSlot);

				compiler.generateGetReceiver();
				gen.loadLocal(charSeqElseSlot);
				ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
				gen.push(0);
				// Separator before item: for items "a","b","c" with separator "-", the events are
				// "a", "-", "b", "-", "c".
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
								  new Class[] {ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE});

				compiler.generateGetReceiver();
				gen.loadLocal(itemSlotA);
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
				ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
                            new Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE });

				LabelInfo loop = method.placeNewLabel("loop");

				gen.loadLocal(iterSlot);
				gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
				gen.storeLocal(itemSlotA);

				gen.loadLocal(itemSlotA);
				// A null item ends the loop before its separator is written, so no separator
				// follows the last item.
				gen.ifNull(trailingEmpty.label());

				compiler.generateGetReceiver();
				gen.loadLocal(charSeqElseSlot);
				ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
                                new Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE });

				compiler.generateGetReceiver();
				gen.loadLocal(itemSlotA);
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
				ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "characters",
                            new Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE });
                gen.goTo(loop);

				method.releaseLocal(charSeqElseSlot);
			}

			// the receiver is not a ComplexContentOutputter: append the result as a single item

			method.placeLabel(notInstanceOf);
			compiler.generateGetReceiver();
			// The result is built as a single item here, so this path repeats the whole join,
			// iterator included.
			compileToItem(compiler, expression);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append",
							  new Class[] {ClassLiteral<Item>.Value, ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE});
			method.placeLabel(endSJ);

			// These slots are released only after endSJ, where every path has finished using them.
			method.releaseLocal(iterSlot);
			method.releaseLocal(itemSlotA);
			method.releaseLocal(charSeqSlotB);
		}

		/**
		 * Compile an expression, generating bytecodes to push the result to the Java stack
		 * @param compiler The generator used for generating the code
		 * @param expression The expression to be compiled
		 * @param requiredClass The Class that we would like to have the result in. This should be
		 *                      an acceptable class for the XPath type of the expression, but with
		 *                      luck will be more helpful
		 * @param onEmpty Used when the result is empty and the function returns an empty sequence for empty input
		 */
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			SystemFunctionCall call = (SystemFunctionCall) expression;
			Expression arg0 = call.getArg(0);

			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();

			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-Item");

			LabelInfo endSJ = method.newLabel("endSJ");
			LabelInfo strJnotNull = method.newLabel("strJnotNull");
			LabelInfo strJnotNull2 = method.newLabel("strJnotNull2");

			compiler.compileToIterator(arg0);

			ExpressionCompiler.visitLineNumber(compiler, gen, expression);

			ExpressionCompiler.visitAnnotation(compiler, "StringJoin-Item-1");

			int iterSlot = method.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			gen.storeLocal(iterSlot);

			gen.loadLocal(iterSlot);
			gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			// The duplicate is consumed by ifNonNull; the original stays on the stack as the item,
			// or is popped when null.
			gen.dup(); // duplicate for later use by ifnull
			gen.ifNonNull(strJnotNull.label());

			// the first item is empty, meaning the result must be a zero-length string

			gen.pop();
			// If the function is flagged to return empty for empty input, the caller's onEmpty
			// decides what is pushed; otherwise a zero-length string is.
			if (((StringJoin) call.getTargetFunction()).isReturnEmptyIfEmpty())
			{
				onEmpty.generate(gen);
			}
			else
			{
				gen.push("");
			}
			gen.goTo(endSJ);

			// first item is non-empty, set up subresult

			method.placeLabel(strJnotNull);

			// The item left on the stack by the dup above becomes the receiver of
			// getStringValueCS.
			gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
			int charSeqSlot0 = method.allocateLocal(ClassLiteral<CharSequence>.Value);
			gen.storeLocal(charSeqSlot0);

			// now get the second item

			gen.loadLocal(iterSlot);
			gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			gen.dup(); // duplicate for later use by ifnull
			gen.ifNonNull(strJnotNull2.label());

			// second item is empty, return first item

			gen.pop();
			gen.loadLocal(charSeqSlot0);
			// With exactly one item, the first item's CharSequence is returned as is, with no
			// buffer allocated.
			gen.goTo(endSJ);

			method.placeLabel(strJnotNull2);

			// we need to use a FastStringBuffer and save the first result

			gen.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<FastStringBuffer>.Value));
			gen.dup();
			// Initial capacity in characters for the buffer; it is only a starting size.
			gen.push(64);
			gen.invokeConstructor(ClassLiteral<FastStringBuffer>.Value,
							   new Class[] {java.lang.Integer.TYPE});


			int fsbSlot = method.allocateLocal(ClassLiteral<FastStringBuffer>.Value);

			gen.storeLocal(fsbSlot);

			gen.loadLocal(fsbSlot);
			gen.loadLocal(charSeqSlot0);
			// The value this append returns stays on the stack.
			gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value,
							   "append", new Class[] {ClassLiteral<CharSequence>.Value});


			// append the separator, if there is one, and the second item

			LabelInfo doneSJ = method.newLabel("doneSJ");
			// -1 marks the one-argument form; the loop below tests it to decide whether to write a
			// separator.
			int charSeqElseSlot = -1;
			if (call.getArity() == 1)
			{
				gen.loadLocal(fsbSlot);
				// The second item sits below the buffer, so swap makes it the receiver of
				// getStringValueCS, leaving buffer, string for append.
				gen.swap();
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
				gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append", new Class[] {ClassLiteral<CharSequence>.Value});
			}
			else
			{
				compiler.compileToPrimitive(((SystemFunctionCall) expression).getArg(1), ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
				charSeqElseSlot = method.allocateLocal(ClassLiteral<CharSequence>.Value);
				gen.storeLocal(charSeqElseSlot);

				gen.loadLocal(fsbSlot);
				gen.loadLocal(charSeqElseSlot);
				gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append",
							   new Class[] {ClassLiteral<CharSequence>.Value});

				gen.loadLocal(fsbSlot);
				gen.swap();
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
				gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append", new Class[] {ClassLiteral<CharSequence>.Value});
			}

			// now process all subsequent items

			LabelInfo loop = method.placeNewLabel("loop");

			gen.loadLocal(iterSlot);
			gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			gen.dup(); // duplicate for later use by ifnull
			// When next() returns null, the duplicate is consumed by ifNull and the null itself
			// stays on the stack for doneSJ to pop.
			gen.ifNull(doneSJ.label());

			gen.loadLocal(fsbSlot);
			// The separator is appended only when the call has two arguments; the buffer is then
			// reloaded as the target for the item append.
			if (charSeqElseSlot != -1)
			{
				gen.loadLocal(charSeqElseSlot);
				gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append",
								   new Class[] {ClassLiteral<CharSequence>.Value});
				gen.loadLocal(fsbSlot);
			}
			gen.swap();
			gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
			gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "append", new Class[] {ClassLiteral<CharSequence>.Value});

			gen.goTo(loop);

			method.placeLabel(doneSJ);

			// This removes the null left by the last next() call, before the condensed buffer is
			// pushed.
			gen.pop();
			gen.loadLocal(fsbSlot);
			// The stack now holds a CharSequence, matching the two early exits that also jump to
			// endSJ.
			gen.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "condense", // from net.sf.saxon.tree.util.FastStringBuffer
							   new Class[0]);


			method.placeLabel(endSJ);

			method.releaseLocal(iterSlot);
			method.releaseLocal(fsbSlot);
			method.releaseLocal(charSeqElseSlot);

			// All three paths end with a CharSequence on the stack, so a single toString()
			// converts any of them when a String is required.
			if (requiredClass == ClassLiteral<java.lang.String>.Value)
			{
				gen.invokeInstanceMethod(ClassLiteral<java.lang.Object>.Value, "toString", new Class[0]);
			}
		}
	}
}
