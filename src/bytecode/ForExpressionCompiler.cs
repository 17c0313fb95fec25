/*
 * Compiles an XPath for expression into JVM bytecode, in three modes. The push and loop modes emit
 * an inline loop that pulls each item from the sequence's iterator, binds it to the range
 * variable's slot in the XPathContext, binds a 1-based position when a position variable exists,
 * and then emits the body. The iterator mode either inlines the case of at most one item, or wraps
 * the sequence iterator in a MappingIterator or ItemMappingIterator. The mapping function for that
 * wrapper is a class generated once per expression and cached on the compiler. Each run creates a
 * fresh instance of it, which gets the context through setContext.
 */
using com.weldelia.bytecode.map;
using com.weldelia.bytecode.util;
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;
using Class = java.lang.Class;
using PrintWriter = java.io.PrintWriter;
using ClassWriter = org.objectweb.asm.ClassWriter;
using ClassVisitor = org.objectweb.asm.ClassVisitor;
using Type = org.objectweb.asm.Type;
using Method = org.objectweb.asm.commons.Method;
using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using EmptyIterator = net.sf.saxon.tree.iter.EmptyIterator;
using XPathException = net.sf.saxon.trans.XPathException;
namespace com.weldelia.bytecode
{
	/// <summary>
	/// Compiler strategy for ForExpression nodes. Every entry point casts the incoming Expression
	/// to ForExpression, so it must only be handed for expressions.
	/// </summary>
	public class ForExpressionCompiler : ToIteratorCompiler
	{
		/// <summary>
		/// Emits the shared loop used by compileToLoop. The emitted code reads the iterator from a
		/// local on each pass and exits when next() returns null. The body is generated once by
		/// loopBody, placed between the variable bindings and the backward jump.
		/// </summary>
		private void compileToActionLoop(CompilerService compiler, Expression expression, LoopBodyGenerator loopBody)
		{
			Expression sequence = ((ForExpression)expression).getSequence();
			int localSlotNumber = ((ForExpression)expression).getLocalSlotNumber();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "ForExpression-loop");
			// -1 means no position variable; the later positionSlot >= 0 test decides whether
			// position code is emitted.
			int positionSlot = -1;
			PositionVariable positionVariable = ((ForExpression)expression).getPositionVariable();
			int positionLocal = -1;
			if (positionVariable != null)
			{
				positionSlot = positionVariable.getLocalSlotNumber();
				// The position counter lives in a method-local int set to 1 before the loop, so
				// the first item is bound at position 1.
				positionLocal = currentMethod.allocateLocal(java.lang.Integer.TYPE);
				currentGenerator.push(1);
				currentGenerator.storeLocal(positionLocal);
			}
			compiler.compileToIterator(sequence);
			// The iterator is stored in a local because the loop body may leave other values on
			// the stack, and each pass must reload it.
			int iteratorLocal = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(iteratorLocal);
			LabelInfo doneLabel = currentMethod.newLabel("doneFor");
			// The loop label is placed before the call to next(), so the jump at the bottom
			// fetches the next item.
			LabelInfo loopLabel = currentMethod.placeNewLabel("loopFor");
			currentGenerator.loadLocal(iteratorLocal);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			// The item is duplicated because ifNull consumes one copy; on exit the remaining copy
			// is a null that must be popped at doneLabel.
			currentGenerator.dup();
			currentGenerator.ifNull(doneLabel.label());
			// Stack shuffle: item, context, swap to context item, push slot, swap to context slot
			// item, matching setLocalVariable(int, Sequence).
			compiler.generateGetContext();
			currentGenerator.swap();
			currentGenerator.push(localSlotNumber);
			currentGenerator.swap();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
			{
				java.lang.Integer.TYPE,
				ClassLiteral<Sequence>.Value
			});
			if (positionSlot >= 0)
			{
				compiler.generateGetContext();
				currentGenerator.push(positionSlot);
				currentGenerator.loadLocal(positionLocal);
				// makeIntegerValue takes a long, so the int counter is widened first.
				currentGenerator.cast(Type.getType(java.lang.Integer.TYPE), Type.getType(java.lang.Long.TYPE));
				currentGenerator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new Class[]
				{
					java.lang.Long.TYPE
				});
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
				{
					java.lang.Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
				// Increments after binding, so items 1, 2 and 3 see positions 1, 2 and 3.
				currentGenerator.iinc(positionLocal, 1);
			}
			loopBody.generateLoopBody(compiler);
			currentGenerator.goTo(loopLabel);
			currentMethod.placeLabel(doneLabel);
			// Discards the null left by the dup before the ifNull exit.
			currentGenerator.pop();
			currentMethod.releaseLocal(iteratorLocal);
		}

		/// <summary>
		/// Builds a subclass of ForSequenceMappingAction with a no-argument constructor and a
		/// map(Item) method. That method binds the item, and the position if present, into the
		/// context, then returns the iterator that the compiled action produces.
		/// </summary>
		public static Class generateSequenceMappingAction(CompilerService compiler, ForExpression expression, Expression action, int slotNumber)
		{
			ClassWriter classWriter = new ClassWriter(compiler.getFlags());
			object visitor = classWriter;
			// The line number plus a unique counter keeps class names distinct when several for
			// expressions share a line.
			string className = "gen_ForSequenceMappingAction_line" + expression.getLineNumber() + "_" + compiler.getUniqueNumber();
			PrintWriter printWriter = compiler.createPrintWriter(className + ".txt");
			// With bytecode display on, class events are routed through a trace visitor writing to
			// the print writer, which is flushed near the end.
			if (compiler.isDisplayByteCode())
			{
				visitor = new AnnotatedTraceClassVisitor((ClassWriter)visitor, printWriter);
			}
			((ClassVisitor)visitor).visitSource(expression.getSystemId(), null);
			((ClassVisitor)visitor).visit(49, 1, className, null, "com/weldelia/bytecode/map/ForSequenceMappingAction", new string[0]);
			// The class is registered with the compiler before any method is generated, so nested
			// compilation targets this class.
			compiler.pushNewClassInfo(className, ClassLiteral<ForSequenceMappingAction>.Value, classWriter);
			// The constructor only calls the superclass no-argument constructor.
			Method method = Method.getMethod("void <init> ()");
			Generator generator = new Generator(1, method, null, (ClassVisitor)visitor);
			generator.loadThis();
			((GeneratorAdapter)generator).invokeConstructor(Type.getType(ClassLiteral<ForSequenceMappingAction>.Value), method);
			generator.returnValue();
			generator.endMethod();
			method = Method.getMethod("net.sf.saxon.om.SequenceIterator map(net.sf.saxon.om.Item)");
			generator = new Generator(1, method, new Type[]
			{
				Type.getType(ClassLiteral<XPathException>.Value)
			}, (ClassVisitor)visitor);
			// map gets its own XPathContext local, registered with pushNewMethodInfo so the action
			// code compiled below reads the context from it.
			int contextLocal = generator.newLocal(ClassLiteral<XPathContext>.Value);
			compiler.pushNewMethodInfo(generator, false, contextLocal);
			compiler.getCurrentMethod();
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			generator.loadThis();
			// Pushes this action's context field for initNewMethod to consume.
			generator.getField(Type.getType(ClassLiteral<ForSequenceMappingAction>.Value), "context", Type.getType(ClassLiteral<XPathContext>.Value));
			compiler.initNewMethod(generator, false);
			PositionVariable positionVariable = expression.getPositionVariable();
			int positionSlot = (positionVariable == null) ? -1 : positionVariable.getLocalSlotNumber();
			generator.loadLocal(contextLocal);
			generator.push(slotNumber);
			// Argument 0 is the item passed to map; it is bound directly to the range variable's
			// slot.
			generator.loadArg(0);
			generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
			{
				java.lang.Integer.TYPE,
				ClassLiteral<Sequence>.Value
			});
			if (positionSlot >= 0)
			{
				generator.loadLocal(contextLocal);
				generator.push(positionSlot);
				// Stack trace: context, slot, this, this; getField leaves this and position; the
				// math instruction with 1 gives a new value; dupX1 copies it under this so
				// putField stores it back and one copy remains for binding.
				generator.loadThis();
				generator.dup();
				generator.getField(Type.getType(ClassLiteral<ForSequenceMappingAction>.Value), "position", Type.getType(java.lang.Integer.TYPE));
				generator.push(1);
				generator.math(96, Type.INT_TYPE);
				generator.dupX1();
				generator.putField(Type.getType(ClassLiteral<ForSequenceMappingAction>.Value), "position", Type.getType(java.lang.Integer.TYPE));
				// The updated field value is widened and wrapped as an integer value, then bound
				// to the position slot.
				generator.cast(Type.INT_TYPE, Type.LONG_TYPE);
				generator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new Class[]
				{
					java.lang.Long.TYPE
				});
				generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
				{
					java.lang.Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
			}
			// The action is compiled into map's body, and the iterator it leaves on the stack
			// becomes the return value.
			compiler.compileToIterator(action);
			generator.returnValue();
			generator.endMethod();
			// Restores the enclosing method as current, so the caller's following code goes to the
			// right method.
			compiler.popCurrentMethodInfo();
			printWriter.flush();
			((ClassVisitor)visitor).visitEnd();
			// The label passed to verify names the source line, so failures can be traced to the
			// expression.
			ExpressionCompiler.verify(classWriter, "For expression at line " + expression.getLineNumber(), compiler.isDebugByteCode());
			return compiler.makeClass(classWriter, className);
		}

		/// <summary>
		/// Same shape as generateSequenceMappingAction, but for actions yielding at most one item.
		/// It builds a ForItemMappingAction subclass whose mapItem(Item) returns a single item.
		/// </summary>
		private Class generateItemMappingAction(CompilerService compiler, ForExpression expression, Expression action, int slotNumber)
		{
			ClassWriter classWriter = new ClassWriter(compiler.getFlags());
			object visitor = classWriter;
			// The trace file takes its own unique number, separate from the one used in the class
			// name below.
			PrintWriter printWriter = compiler.createPrintWriter("gen_ForItemMappingAction_" + compiler.getUniqueNumber() + ".txt");
			if (compiler.isDisplayByteCode())
			{
				visitor = new AnnotatedTraceClassVisitor((ClassWriter)visitor, printWriter);
			}
			int lineNumber = expression.getLineNumber();
			// A line number of zero or less is written as 0 in the class name.
			string className = "gen_ForItemMappingAction_line" + ((lineNumber <= 0) ? 0 : lineNumber) + "_" + compiler.getUniqueNumber();
			((ClassVisitor)visitor).visitSource(expression.getSystemId(), null);
			((ClassVisitor)visitor).visit(49, 1, className, null, "com/weldelia/bytecode/map/ForItemMappingAction", new string[0]);
			compiler.pushNewClassInfo(className, ClassLiteral<ForItemMappingAction>.Value, classWriter);
			Method method = Method.getMethod("void <init> ()");
			Generator generator = new Generator(1, method, null, (ClassVisitor)visitor);
			generator.loadThis();
			((GeneratorAdapter)generator).invokeConstructor(Type.getType(ClassLiteral<ForItemMappingAction>.Value), method);
			generator.returnValue();
			generator.endMethod();
			method = Method.getMethod("net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item)");
			generator = new Generator(1, method, new Type[]
			{
				Type.getType(ClassLiteral<XPathException>.Value)
			}, (ClassVisitor)visitor);
			int contextLocal = generator.newLocal(ClassLiteral<XPathContext>.Value);
			compiler.pushNewMethodInfo(generator, false, contextLocal);
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			LabelInfo notNullLabel = currentMethod.newLabel("itemNotNull");
			// Null-argument check for diagnostics only: a null item prints a message and then
			// falls through to the same code as a non-null one.
			generator.loadArg(0);
			generator.ifNonNull(notNullLabel.label());
			generator.showMessage(compiler, "Item is null");
			currentMethod.placeLabel(notNullLabel);
			generator.showObjectVariable(compiler, "itemArg", 0);
			generator.loadThis();
			generator.getField(Type.getType(ClassLiteral<ForItemMappingAction>.Value), "context", Type.getType(ClassLiteral<XPathContext>.Value));
			compiler.initNewMethod(generator, false);
			PositionVariable positionVariable = expression.getPositionVariable();
			int positionSlot = (positionVariable == null) ? -1 : positionVariable.getLocalSlotNumber();
			generator.loadLocal(contextLocal);
			generator.push(slotNumber);
			generator.loadArg(0);
			generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
			{
				java.lang.Integer.TYPE,
				ClassLiteral<Sequence>.Value
			});
			if (positionSlot >= 0)
			{
				generator.loadLocal(contextLocal);
				generator.push(positionSlot);
				generator.loadThis();
				generator.dup();
				generator.getField(Type.getType(ClassLiteral<ForItemMappingAction>.Value), "position", Type.getType(java.lang.Integer.TYPE));
				generator.push(1);
				generator.math(96, Type.INT_TYPE);
				generator.dupX1();
				generator.putField(Type.getType(ClassLiteral<ForItemMappingAction>.Value), "position", Type.getType(java.lang.Integer.TYPE));
				generator.cast(Type.INT_TYPE, Type.LONG_TYPE);
				generator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new Class[]
				{
					java.lang.Long.TYPE
				});
				generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
				{
					java.lang.Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
			}
			// compileToItem leaves one item or null, which mapItem returns.
			compiler.compileToItem(action);
			generator.showMessage(compiler, "Returning");
			generator.returnValue();
			generator.endMethod();
			compiler.popCurrentMethodInfo();
			printWriter.flush();
			((ClassVisitor)visitor).visitEnd();
			ExpressionCompiler.verify(classWriter, "For expression at line " + expression.getLineNumber(), compiler.isDebugByteCode());
			return compiler.makeClass(classWriter, className);
		}

		public ForExpressionCompiler()
		{
		}

		/// <summary>
		/// Same loop as compileToActionLoop, except the body is the action compiled in push mode,
		/// so each item's results are pushed directly from the loop.
		/// </summary>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Expression sequence = ((ForExpression)expression).getSequence();
			Expression action = ((ForExpression)expression).getAction();
			int localSlotNumber = ((ForExpression)expression).getLocalSlotNumber();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "ForExpression-push");
			int positionSlot = -1;
			PositionVariable positionVariable = ((ForExpression)expression).getPositionVariable();
			int positionLocal = -1;
			if (positionVariable != null)
			{
				positionSlot = positionVariable.getLocalSlotNumber();
				positionLocal = currentMethod.allocateLocal(java.lang.Integer.TYPE);
				currentGenerator.push(1);
				currentGenerator.storeLocal(positionLocal);
			}
			compiler.compileToIterator(sequence);
			int iteratorLocal = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(iteratorLocal);
			LabelInfo doneLabel = currentMethod.newLabel("doneFor");
			LabelInfo loopLabel = currentMethod.placeNewLabel("loopFor");
			currentGenerator.loadLocal(iteratorLocal);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			currentGenerator.dup();
			currentGenerator.ifNull(doneLabel.label());
			compiler.generateGetContext();
			currentGenerator.swap();
			currentGenerator.push(localSlotNumber);
			currentGenerator.swap();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
			{
				java.lang.Integer.TYPE,
				ClassLiteral<Sequence>.Value
			});
			if (positionSlot >= 0)
			{
				compiler.generateGetContext();
				currentGenerator.push(positionSlot);
				currentGenerator.loadLocal(positionLocal);
				currentGenerator.cast(Type.getType(java.lang.Integer.TYPE), Type.getType(java.lang.Long.TYPE));
				currentGenerator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new Class[]
				{
					java.lang.Long.TYPE
				});
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
				{
					java.lang.Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
				currentGenerator.iinc(positionLocal, 1);
			}
			// The action is compiled once inside the loop and runs on every pass, after the range
			// and position variables are set.
			compiler.compileToPush(action);
			currentGenerator.goTo(loopLabel);
			currentMethod.placeLabel(doneLabel);
			// Pops the null that remains from the final next() call.
			currentGenerator.pop();
			currentMethod.releaseLocal(iteratorLocal);
		}

		/// <summary>
		/// Chooses a loop-body wrapper from the action's cardinality code. The two exact codes
		/// checked here select specialised bodies, and every other code uses the general body. All
		/// three reuse compileToActionLoop for the outer iteration.
		/// </summary>
		public override void compileToLoop(CompilerService compiler, Expression expression, LoopBodyGenerator loopBody)
		{
			Expression action = ((ForExpression)expression).getAction();
			if (action.getCardinality() == 16384)
			{
				SingleActionLoopBody singleBody = new SingleActionLoopBody(this, loopBody, action);
				this.compileToActionLoop(compiler, expression, singleBody);
				return;
			}
			if (action.getCardinality() == 24576)
			{
				ZeroOrOneActionLoopBody zeroOrOneBody = new ZeroOrOneActionLoopBody(this, loopBody, action);
				this.compileToActionLoop(compiler, expression, zeroOrOneBody);
				return;
			}
			GeneralActionLoopBody generalBody = new GeneralActionLoopBody(this, action, loopBody);
			this.compileToActionLoop(compiler, expression, generalBody);
		}

		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Expression sequence = ((ForExpression)expression).getSequence();
			Expression action = ((ForExpression)expression).getAction();
			ExpressionCompiler.visitAnnotation(compiler, "Forexpression-itr");
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			int localSlotNumber = ((ForExpression)expression).getLocalSlotNumber();
			// Fast path when the sequence yields at most one item and there is no position
			// variable. The item is bound inline and the action's iterator is used directly, so no
			// mapping class is needed.
			if (!Cardinality.allowsMany(sequence.getCardinality()) && ((ForExpression)expression).getPositionVariable() == null)
			{
				compiler.compileToItem(sequence);
				currentGenerator.dup();
				LabelInfo nullLabel = currentMethod.newLabel("nullLabel");
				LabelInfo endLabel = currentMethod.newLabel("endLabel");
				// A null item (empty sequence) branches to nullLabel, where the leftover null is
				// popped and the static empty iterator is pushed. Both branches leave exactly one
				// iterator.
				currentGenerator.ifNull(nullLabel.label());
				compiler.generateGetContext();
				currentGenerator.swap();
				int slotNumber = ((ForExpression)expression).getLocalSlotNumber();
				currentGenerator.push(slotNumber);
				currentGenerator.swap();
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setLocalVariable", new Class[]
				{
					java.lang.Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
				compiler.compileToIterator(action);
				currentGenerator.goTo(endLabel);
				currentMethod.placeLabel(nullLabel);
				currentGenerator.pop();
				ExpressionCompiler.allocateStatic(compiler, EmptyIterator.emptyIterator());
				currentMethod.placeLabel(endLabel);
				return;
			}
			// When the action can yield many items, each input item maps to an iterator, so
			// MappingIterator is used; otherwise ItemMappingIterator maps item to item.
			if (Cardinality.allowsMany(action.getCardinality()))
			{
				// new plus dup leaves two references, one consumed by the constructor call and one
				// left as the result.
				currentGenerator.newInstance(ClassLiteral<MappingIterator>.Value);
				currentGenerator.dup();
				compiler.compileToIterator(sequence);
				// The generated class is cached per expression, so compiling the same expression
				// again reuses it instead of generating another class.
				Class mappingClass = compiler.getCompiledClass(expression);
				if (mappingClass == null)
				{
					mappingClass = ForExpressionCompiler.generateSequenceMappingAction(compiler, (ForExpression)expression, action, localSlotNumber);
					compiler.setCompiledClass(expression, mappingClass);
				}
				// allocateStatic pushes the Class object; newInstance then creates a new action
				// per evaluation, so its position field is not shared between runs.
				ExpressionCompiler.allocateStatic(compiler, mappingClass);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Class>.Value, "newInstance", new Class[0]);
				currentGenerator.checkClass(ClassLiteral<ForSequenceMappingAction>.Value);
				// dup lets setContext consume one copy while the other stays as the constructor's
				// mapping-function argument.
				currentGenerator.dup();
				compiler.generateGetContext();
				currentGenerator.invokeInstanceMethod(ClassLiteral<ForSequenceMappingAction>.Value, "setContext", new Class[]
				{
					ClassLiteral<XPathContext>.Value
				});
				// The stack is now MappingIterator, MappingIterator, sequence iterator, action;
				// the constructor consumes the last three.
				currentGenerator.invokeConstructor(ClassLiteral<MappingIterator>.Value, new Class[]
				{
					ClassLiteral<SequenceIterator>.Value,
					ClassLiteral<MappingFunction>.Value
				});
				return;
			}
			currentGenerator.newInstance(ClassLiteral<ItemMappingIterator>.Value);
			currentGenerator.dup();
			compiler.compileToIterator(sequence);
			Class itemMappingClass = compiler.getCompiledClass(expression);
			if (itemMappingClass == null)
			{
				itemMappingClass = this.generateItemMappingAction(compiler, (ForExpression)expression, action, localSlotNumber);
				compiler.setCompiledClass(expression, itemMappingClass);
			}
			// Same instantiation steps as the sequence case, using the cached or newly generated
			// item-mapping class.
			ExpressionCompiler.allocateStatic(compiler, itemMappingClass);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Class>.Value, "newInstance", new Class[0]);
			currentGenerator.checkClass(ClassLiteral<ForItemMappingAction>.Value);
			currentGenerator.dup();
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<ForItemMappingAction>.Value, "setContext", new Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
			// The boolean argument is 0 when the action's cardinality allows an empty result and 1
			// when it does not; for example, an action allowing zero items passes false.
			currentGenerator.push(Cardinality.allowsZero(action.getCardinality()) ? 0 : 1);
			currentGenerator.invokeConstructor(ClassLiteral<ItemMappingIterator>.Value, new Class[]
			{
				ClassLiteral<SequenceIterator>.Value,
				ClassLiteral<ItemMappingFunction>.Value,
				java.lang.Boolean.TYPE
			});
		}
	}
}
