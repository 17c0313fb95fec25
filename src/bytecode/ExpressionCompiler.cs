/*
 * Base class for compilers that turn Saxon expressions into JVM bytecode through a Generator, with
 * shared helpers that subclasses call while a method is being generated. Every helper reads the
 * current generator and method from the CompilerService, so it emits into whatever method the
 * compiler is working on at that moment. compileToPrimitive calls the subclass's compileToItem,
 * which yields an item or null for an empty result, and then checks and unboxes that item.
 * compileItemFromInt and compileItemFromString wrap those primitives back into Saxon values, and
 * compileToLoop drives the iterator produced by compileToIterator. The remaining statics emit
 * runtime error throws, debug traces, line numbers and static-field loads, and verify finished
 * classes.
 */
using System;
using System.IO;

namespace com {
namespace weldelia {
namespace bytecode {
	
	
	/// <summary>
	/// Code shared between ExpressionCompilers
	/// </summary>
	
	abstract public class ExpressionCompiler {
		/// <summary>
		/// each expression type will need to provide its own implementation of this method
		/// (though it need not add capability for any of the three options offered).
		/// (same applies for other three methods)
		/// </summary>
		
		public abstract void  compileToItem(com.weldelia.bytecode.util.CompilerService cs, net.sf.saxon.expr.Expression e);
		
		/// <summary>
		/// compileToLoop expects this to leave exactly one SequenceIterator on the operand stack,
		/// which it then drives with next().
		/// </summary>
		public abstract void  compileToIterator(com.weldelia.bytecode.util.CompilerService cs, net.sf.saxon.expr.Expression e);
		
		public abstract void  compileToBoolean(com.weldelia.bytecode.util.CompilerService cs, net.sf.saxon.expr.Expression e);
		
		public abstract void  compileToPush(com.weldelia.bytecode.util.CompilerService cs, net.sf.saxon.expr.Expression e);
		
		/// <summary>
		/// Emits the empty-result path for string conversions; it is entered with one null item
		/// still on the operand stack after the caller's dup and ifNonNull.
		/// </summary>
		public static void  handleEmptyStringResult(com.weldelia.bytecode.util.OnEmpty onEmpty, com.weldelia.bytecode.util.Generator ga, com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo, com.weldelia.bytecode.util.LabelInfo exit)
		{
			// Yields "" in place of the empty sequence: the pop discards the leftover null, and
			// the jump to exit skips the caller's checkcast and conversion.
			if ((object) onEmpty is com.weldelia.bytecode.util.OnEmpty.ReturnEmptyString) {
				ga.pop();
				ga.push("");
				ga.goTo(exit);
			}
			else
				if ((object) onEmpty is com.weldelia.bytecode.util.OnEmpty.ReturnNull) {
					// Same as the branch above, but the result is a null reference.
					ga.pop();
					ga.pushNull();
					ga.goTo(exit);
				}
				else
					if ((object) onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) {
						// The StringValue class sits on the unwind stack only while generate emits
						// the jump, and is popped straight after so the entries stay balanced for
						// later code.
						com.weldelia.bytecode.util.OnEmpty.UnwindAndJump u = (com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) onEmpty;
                        u.getUnwindStack().push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                        u.generate(ga);
                        u.getUnwindStack().pop();
					}
					else {
						// Thrown while compiling, not at runtime, when onEmpty is none of the
						// three handled variants.
						throw new java.lang.IllegalArgumentException();
					}
		}
		
		/// <summary>
		/// Does nothing unless the compiler is in bytecode-debug mode. In that mode it adds a
		/// comment to the generated code and emits a call to ByteCodeTrace.showMessage with the
		/// same text, so the message also appears when the generated code runs.
		/// </summary>
		public static void  visitAnnotation(com.weldelia.bytecode.util.CompilerService compiler, System.String message)
		{
			if (compiler.isDebugByteCode()) {
				com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
				ga.addComment(compiler, message);
				ga.push(message);
				ga.invokeStaticMethod(ikvm.@internal.ClassLiteral<com.weldelia.bytecode.util.ByteCodeTrace>.Value, "showMessage", new java.lang.Class[] {ikvm.@internal.ClassLiteral<java.lang.String>.Value});
			}
		}
		
		/// <summary>
		/// Emits code that turns the Item on top of the stack into the requested Java type with a
		/// checkcast to the matching value class and a call to its accessor; Item itself needs no
		/// code. There is no null test, so callers must route an empty result away first, as
		/// compileToLoop does with ifNull.
		/// </summary>
		public virtual void  unboxItem(com.weldelia.bytecode.util.Generator ga, java.lang.Class requiredClass)
		{
			if (requiredClass == ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value) {
				// nothing
			}
			else if (requiredClass == java.lang.Integer.TYPE) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value, "longValue", new java.lang.Class[0]);
				// An int is read as a long and then narrowed, so values outside the int range
				// wrap; for example 4294967301 becomes 5.
				ga.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
			}
			else if (requiredClass == java.lang.Long.TYPE) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value, "longValue", new java.lang.Class[0]);
			}
			else if (requiredClass == java.lang.Double.TYPE) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "getDoubleValue", new java.lang.Class[0]);
			}
			else if (requiredClass == java.lang.Float.TYPE) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "getFloatValue", new java.lang.Class[0]);
			}
			else if (requiredClass == ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "getStringValueCS", new java.lang.Class[0]);
			}
			else if (requiredClass == ikvm.@internal.ClassLiteral<java.lang.String>.Value) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "getStringValueCS", new java.lang.Class[0]);
				// String needs the extra toString because getStringValueCS yields a CharSequence.
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.Object>.Value, "toString", new java.lang.Class[0]);
			}
			else if (requiredClass == java.lang.Boolean.TYPE) {
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "booleanValue", new java.lang.Class[0]);
			}
			else {
				// Unsupported classes fail at compile time, not in the generated code.
				throw new java.lang.IllegalArgumentException();
			}
		}
		
		/// <summary>
		/// Compile any primitive (non boolean) type
		/// or the special case of string to string construction
		/// </summary>
		/// <param name="expression">expression to compile
		/// </param>
		/// <param name="requiredClass">class of the required result</param>
		/// <param name="onEmpty">action to take if expresssion returns: empty sequence
		/// </param>
		
		public virtual void compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			
			// compileToItem is expected to leave one item reference, or null for an empty result;
			// every branch below starts from that single value.
			compileToItem(compiler, expression);
			
			if (ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value.isAssignableFrom(requiredClass)) {
				// The null test is emitted only when the static cardinality allows an empty
				// result. Otherwise the value goes straight to the checkcast and onEmpty is never
				// read, which is why compileItemFromInt may pass null for it.
				if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
					com.weldelia.bytecode.util.LabelInfo notNullECItem;
					notNullECItem = methodInfo.newLabel("notNullECItem");
					// dup gives ifNonNull a copy to consume, so the item survives on the non-null
					// path; on the null path one null reference stays on the stack while the
					// unwind jump is generated.
					ga.dup();
					ga.ifNonNull(notNullECItem.label());
					// Whenever the result may be empty, onEmpty must be an UnwindAndJump here; any
					// other variant fails this cast at compile time.
					com.weldelia.bytecode.util.OnEmpty.UnwindAndJump u = (com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) onEmpty;
                    u.getUnwindStack().push(requiredClass);
					u.generate(ga);
					// The non-null path joins here and continues to the checkcast; the unwind
					// entry is popped only after the label is placed.
					methodInfo.placeLabel(notNullECItem);
					u.getUnwindStack().pop();
				}
				ga.checkClass(requiredClass);
			}
			else if (requiredClass == java.lang.Double.TYPE) {
				if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
					com.weldelia.bytecode.util.LabelInfo notNullECDbl;
					notNullECDbl = methodInfo.newLabel("notNullECDbl");
					ga.dup();
					ga.ifNonNull(notNullECDbl.label());
					com.weldelia.bytecode.util.OnEmpty.UnwindAndJump u = (com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) onEmpty;
                    // For double the unwind entry is DoubleValue, the class the value is checked
                    // against below.
                    u.getUnwindStack().push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value);
					u.generate(ga);
					methodInfo.placeLabel(notNullECDbl);
					u.getUnwindStack().pop();
				}
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "getDoubleValue", new java.lang.Class[0]);
			}
			else if (requiredClass == java.lang.Float.TYPE) {
				if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
					com.weldelia.bytecode.util.LabelInfo notNullECFlt;
					notNullECFlt = methodInfo.newLabel("notNullECFlt");
					ga.dup();
					ga.ifNonNull(notNullECFlt.label());
					com.weldelia.bytecode.util.OnEmpty.UnwindAndJump u = (com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) onEmpty;
                    u.getUnwindStack().push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
					u.generate(ga);
					methodInfo.placeLabel(notNullECFlt);
					u.getUnwindStack().pop();
				}
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "getFloatValue", new java.lang.Class[0]);
			}
			else if ((requiredClass == java.lang.Integer.TYPE) || (requiredClass == java.lang.Long.TYPE)) {
				if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
					com.weldelia.bytecode.util.LabelInfo notNullECFlt;
					notNullECFlt = methodInfo.newLabel("notNullECFlt");
					ga.dup();
					ga.ifNonNull(notNullECFlt.label());
					com.weldelia.bytecode.util.OnEmpty.UnwindAndJump u = (com.weldelia.bytecode.util.OnEmpty.UnwindAndJump) onEmpty;
                    // int and long share this path, and the unwind entry pushed for it is
                    // Int64Value.
                    u.getUnwindStack().push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Int64Value>.Value);
					u.generate(ga);
					methodInfo.placeLabel(notNullECFlt);
					u.getUnwindStack().pop();
				}
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value, "longValue", new java.lang.Class[0]);
				// An int result comes from narrowing the long, as in unboxItem, so any high bits
				// are dropped.
				if (requiredClass == java.lang.Integer.TYPE) {
					ga.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
				}
			}
			else if ((requiredClass == ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value) || (requiredClass == ikvm.@internal.ClassLiteral<java.lang.String>.Value)) {
				// exit stays null unless an empty result is possible, so the join label is placed
				// only when handleEmptyStringResult may have jumped to it.
				com.weldelia.bytecode.util.LabelInfo exit = null;
				if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
					com.weldelia.bytecode.util.LabelInfo notNull;
					notNull = methodInfo.newLabel("ECstrNotNull");
					ga.dup();
					ga.ifNonNull(notNull.label());
					exit = methodInfo.newLabel("itemToStringExit");
					// For ReturnEmptyString or ReturnNull this jumps to exit with "" or null on
					// the stack; for example, an empty zero-or-one expression compiled to String
					// gives "". For UnwindAndJump, control leaves through the generated jump
					// instead.
					handleEmptyStringResult(onEmpty, ga, methodInfo, exit);
					methodInfo.placeLabel(notNull);
				}
				ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
				if (requiredClass == ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value) {
					ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "getStringValueCS", new java.lang.Class[0]);
				}
				else {
					ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "getStringValueCS", new java.lang.Class[0]);
					ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.Object>.Value, "toString", new java.lang.Class[0]);
				}
				if (exit != null) {
					methodInfo.placeLabel(exit);
				}
			}
			else {
				// Types with no branch, such as boolean, are rejected at compile time, and the
				// exception message names the class.
				throw new com.weldelia.bytecode.util.CannotCompileException("compilePrimitive requiredClass = " + requiredClass);
			}
		}
		
		/// <summary>
		/// Allocate an object (all Saxon supports) to static variable in holding class and
		/// have a reference to it at the top of the stack
		/// done so a reference can be pushed for direct invocation of a method external to the class.
		/// </summary>
		/// <param name="value">static to push
		/// </param>
		public static void  allocateStatic(com.weldelia.bytecode.util.CompilerService compiler, System.Object value)
		{
			// A null value needs no field and is pushed as a null constant.
			if (value == null) {
				compiler.getCurrentGenerator().pushNull();
			}
			else {
				// allocateStaticVariableInfo supplies the field name and declared class; only a
				// getstatic on the class now being generated is emitted here, reading the field
				// named by that info.
				com.weldelia.bytecode.util.CompilerService.StaticVariableInfo info = compiler.allocateStaticVariableInfo(value);
				compiler.getCurrentGenerator().getStatic(org.objectweb.asm.Type.getType(compiler.getCurrentClass().getTypeDescriptor()), info.name, org.objectweb.asm.Type.getType(info.classVar));
			}
		}
		
		/// <summary>
		/// Loop over an expression, obtaining the results one at a time and applying the
		/// loop body to each item in turn
		/// </summary>
		/// <param name="compiler">provides utilities
		/// </param>
		/// <param name="expression">expression being compiled
		/// </param>
		/// <param name="loopBody">applied to each result in turn
		/// </param>
		/// <throws>  CannotCompileException if bytecode generation could not proceed </throws>
		public virtual void  compileToLoop(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, com.weldelia.bytecode.util.LoopBodyGenerator loopBody)
		{
			com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			
			/// <summary>write message into bytecode and runtime output </summary>
			visitAnnotation(compiler, "ECCompileToLoop");
			
			/// <summary>the following sequence will leave a sequence iterator on the top of the stack</summary>
			compileToIterator(compiler, expression);
			
			
			// The stack at loopTop is [iterator]. On each pass, dup and next give [iterator,
			// item], and the second dup lets ifNull test the item without losing it; a null item
			// means the iterator is exhausted.
			com.weldelia.bytecode.util.LabelInfo breakLoop = methodInfo.newLabel("breakLoop");
			com.weldelia.bytecode.util.LabelInfo loopTop = methodInfo.placeNewLabel("loop");
			ga.dup();
			ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[0]);
			ga.dup();
			ga.ifNull(breakLoop.label());
			
			/// <summary>unbox value if necessary</summary>
			java.lang.Class expectedItemClass = loopBody.getExpectedItemClass();
			// The body must consume the converted value and leave only the iterator, because the
			// backward jump needs the same stack height as at loopTop.
			unboxItem(ga, expectedItemClass);
			
			/// <summary>generate the body</summary>
			loopBody.generateLoopBody(compiler);
			
			ga.goTo(loopTop);
			// Reached with [iterator, null] on the stack, which the pop2 below removes in one
			// instruction.
			methodInfo.placeLabel(breakLoop);
			
			/// <summary>exit from loop, pop remaining iteration controls off the stack</summary>
			ga.pop2();
		}
		
		/// <summary>convert integer type to (3.0) integer value</summary>
		/// <throws>  CannotCompileException </throws>
		protected internal void  compileItemFromInt(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			
			visitAnnotation(compiler, "compileItemFromInt");
			
			// onEmpty stays null when the expression cannot be empty; compileToPrimitive reads it
			// only when the cardinality allows zero, so the null is never used.
			com.weldelia.bytecode.util.OnEmpty.UnwindAndJump onEmpty = null;
			com.weldelia.bytecode.util.LabelInfo returnNull = methodInfo.newLabel("returnNull");
			if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
				onEmpty = new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(returnNull);
			}
			compileToPrimitive(compiler, expression, java.lang.Long.TYPE, onEmpty);
			
			((org.objectweb.asm.commons.GeneratorAdapter) ga).newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Int64Value>.Value));
			// The long is already on the stack beneath the new reference, so these steps reorder
			// them. [long, ref] becomes [ref, long, ref], then [ref, ref, long, ref], and pop
			// leaves [ref, ref, long] for the constructor, which ends with one Int64Value.
			ga.dupX2();
			ga.dupX2();
			ga.pop();
			ga.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Int64Value>.Value, new java.lang.Class[] {java.lang.Long.TYPE});
			
			// The empty path reaches returnNull through the unwind jump and yields null, while the
			// normal path jumps over it with the new Int64Value.
			if (onEmpty != null) {
				com.weldelia.bytecode.util.LabelInfo exitItemFromInt = methodInfo.newLabel("exitItemFromInt");
				ga.goTo(exitItemFromInt);
				methodInfo.placeLabel(returnNull);
				ga.pushNull();
				methodInfo.placeLabel(exitItemFromInt);
			}
		}
		
		/// <summary>convert string type to a string value</summary>
		/// <throws>  CannotCompileException </throws>
		protected internal void  compileItemFromString(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
			// When an empty result is possible, the unwind jump skips makeStringValue and lands on
			// returnNull, giving null. Otherwise the conversion is straight-line, and RETURN_NULL
			// is never consulted because compileToPrimitive emits no null test.
			if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
				com.weldelia.bytecode.util.LabelInfo returnNull = methodInfo.newLabel("returnNull");
				com.weldelia.bytecode.util.LabelInfo exit = methodInfo.newLabel("exit");
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(returnNull));
				// makeStringValue wraps the CharSequence left by compileToPrimitive back into a
				// StringValue.
				ga.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[] {ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
				ga.goTo(exit);
				methodInfo.placeLabel(returnNull);
				ga.pushNull();
				methodInfo.placeLabel(exit);
			}
			else {
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
				ga.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[] {ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			}
		}
		
		/// <summary>
		/// Emits code that builds and throws an XPathException with a fixed message and error code;
		/// the emitted code ends in a throw, so it never falls through.
		/// </summary>
		public static void  throwXPathException(com.weldelia.bytecode.util.CompilerService compiler, System.String message, System.String errorCode, javax.xml.transform.SourceLocator locator, bool isTypeError)
		{
			com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
			((org.objectweb.asm.commons.GeneratorAdapter) ga).newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value));
			// dup keeps a reference for the later calls, since invokeConstructor consumes one copy
			// together with the two strings.
			ga.dup();
			ga.push(message);
			ga.push(errorCode);
			ga.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, new java.lang.Class[] {ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<java.lang.String>.Value});
			if (locator != null) {
				ga.dup();
				// The location is read at compile time and baked in as constants; an
				// ExpressionLocation is rebuilt from the system id and line number, with -1 passed
				// as the third int.
				System.String systemId = locator.getSystemId();
				System.Int32 lineNumber = locator.getLineNumber();
				((org.objectweb.asm.commons.GeneratorAdapter) ga).newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.ExpressionLocation>.Value));
				ga.dup();
				ga.push(systemId);
				ga.push(lineNumber);
				ga.push(- 1);
				ga.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.ExpressionLocation>.Value, new java.lang.Class[] {ikvm.@internal.ClassLiteral<java.lang.String>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
				ga.checkClass(ikvm.@internal.ClassLiteral<javax.xml.transform.SourceLocator>.Value);
				// setLocator is invoked through TransformerException, so XPathException must be
				// assignable to it for the bytecode to verify.
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<javax.xml.transform.TransformerException>.Value, "setLocator", new java.lang.Class[] {ikvm.@internal.ClassLiteral<javax.xml.transform.SourceLocator>.Value});
			}
			// Each optional setter works on a dup, so the exception reference remains for the
			// final throw.
			if (isTypeError) {
				ga.dup();
				ga.push(true);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsTypeError", new java.lang.Class[] {java.lang.Boolean.TYPE});
			}
			ga.throwException();
		}
		
		/// <summary>
		/// Same as the string overload, except that the builder emits the code that produces the
		/// message, and the locator object itself is loaded from a static field instead of being
		/// rebuilt.
		/// </summary>
		public static void  throwXPathException(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.MessageBuilder builder, System.String errorCode, javax.xml.transform.SourceLocator locator, bool isTypeError)
		{
			com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
			// buildMessage must leave exactly one String on the stack. Then new gives [msg, ex],
			// dupX1 gives [ex, msg, ex], swap gives [ex, ex, msg], and after errorCode is pushed
			// the constructor consumes three values and leaves [ex].
			builder.buildMessage();
			((org.objectweb.asm.commons.GeneratorAdapter) ga).newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value));
			ga.dupX1();
			ga.swap();
			ga.push(errorCode);
			ga.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, new java.lang.Class[] {ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<java.lang.String>.Value});
			if (locator != null) {
				ga.dup();
				// The locator is non-null here, so allocateStatic emits a getstatic of the field
				// that holds it.
				allocateStatic(compiler, locator);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<javax.xml.transform.TransformerException>.Value, "setLocator", new java.lang.Class[] {ikvm.@internal.ClassLiteral<javax.xml.transform.SourceLocator>.Value});
			}
			if (isTypeError) {
				ga.dup();
				ga.push(true);
				ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsTypeError", new java.lang.Class[] {java.lang.Boolean.TYPE});
			}

			ga.throwException();
		}
		
		/// <summary>the standard routine works out whether to check the current items that have
		/// not yet been added to the ClassWriter; we know they've been added, so we want to
		/// check the bytecode that the ClassWriter has produced
		/// 
		/// </summary>
		/// <param name="cw">ClassWriter to be verified
		/// </param>
		/// <param name="debug">whether to check the bytecode
		/// </param>
		/// <throws>  CannotCompileException </throws>
		public static void  verify(org.objectweb.asm.ClassWriter cw, System.String objectName, bool debug)
		{
			// With debug off nothing is checked. Otherwise ASM's CheckClassAdapter analyses the
			// finished class bytes and writes its report to sw, and any output at all is treated
			// as a failure.
			if (debug) {
				java.io.StringWriter sw = new java.io.StringWriter();
				org.objectweb.asm.util.CheckClassAdapter.verify(new org.objectweb.asm.ClassReader(cw.toByteArray()), false, new java.io.PrintWriter(sw));
				System.String s = sw.toString();
				if (s.Length != 0) {
					java.lang.System.err.println("Verify Output for " + objectName + ":");
					try {
						// The report is written to ByteCodeOutput.txt in the current working
						// directory, replacing any earlier file. An IOException only prints a
						// message and does not prevent the exception below.
						java.io.BufferedWriter output = new java.io.BufferedWriter(new java.io.FileWriter("ByteCodeOutput.txt"));
						output.write(sw.toString());
						output.close();
					}
					catch (java.io.IOException) {
						java.lang.System.@out.println("Exception ");
					}
					java.lang.System.err.println(sw);
					// The failure surfaces as an IllegalStateException after the report has been
					// printed to stderr.
					throw new java.lang.IllegalStateException("Bytecode failed verification");
				}
			}
		}
		
		public static void  visitLineNumber(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator ga, net.sf.saxon.expr.Expression expr)
		{
			System.Int32 currentLineNumber = expr.getLineNumber();
			if (currentLineNumber != compiler.mostRecentLineNumber) {
				ga.visitLineNumber(currentLineNumber, ga.newLabel());
				compiler.mostRecentLineNumber = currentLineNumber;
			}
		}
		
		/// <summary>
		/// The default emits nothing; subclasses override it when they need to generate a method.
		/// </summary>
		public virtual void  generateMethod(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, org.objectweb.asm.ClassVisitor cv)
		{
		}
	}
}
}
}
