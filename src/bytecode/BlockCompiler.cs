/*
 * Compiles a Block expression in one of three ways: pushing each child's result in order, inlining
 * a loop body once per child, or producing an iterator. For iteration over two or more children,
 * it generates a subclass of CompiledBlockIterator and caches it per expression through the
 * compiler. That subclass's next method drains the active child iterator, and otherwise switches
 * on the state field. At run time the generated class is instantiated by reflection and given the
 * current XPathContext before it is left on the operand stack.
 */
using IKVM.Runtime;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.bytecode.iter;
using com.weldelia.bytecode.util;
using java.io;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using ikvm.@internal;
using Type = org.objectweb.asm.Type;
namespace com.weldelia.bytecode
{
	/// <summary>Generates bytecode for a Block, an expression whose value is the concatenation of the values
	/// of its sub-expressions, taken in order.
	/// </summary>
	public class BlockCompiler : com.weldelia.bytecode.ToIteratorCompiler
	{
		private Class generateBlockIterator(CompilerService compiler, Expression expression, Expression[] children)
		{
			ClassWriter cw = new ClassWriter(compiler.getFlags());
			org.objectweb.asm.ClassVisitor visitor = cw;
			string className = new java.lang.StringBuilder().append("gen_CompiledBlockIterator_").append(compiler.getUniqueNumber()).toString();
			PrintWriter asmWriter = compiler.createPrintWriter(new java.lang.StringBuilder().append(className).append(".txt").toString());
			// When bytecode display is on, class events pass through a trace visitor that writes
			// to asmWriter before reaching the class writer. Otherwise the class writer receives
			// them directly.
			if (compiler.isDisplayByteCode())
			{
				visitor = new AnnotatedTraceClassVisitor((ClassWriter)visitor, asmWriter);
			}
			string text = expression.getSystemId();
			visitor.visitSource(text, null);
			visitor.visit(49, 1, className, null, "com/weldelia/bytecode/iter/CompiledBlockIterator", new string[0]);
			compiler.pushNewClassInfo(className, ClassLiteral<CompiledBlockIterator>.Value, cw);
			makeInitMethod(visitor);
			makeNextMethod(compiler, expression, visitor);
			asmWriter.flush();
			visitor.visitEnd();
			// Verification runs after visitEnd, so the whole class is checked. The message label
			// names the block's source line.
			ExpressionCompiler.verify(cw, "BlockIterator at line " + expression.getLineNumber(), compiler.isDebugByteCode());
			return compiler.makeClass(cw, className);
		}
		
		/// <summary>
		/// Emits a public no-argument constructor that only calls the CompiledBlockIterator
		/// constructor. The reflective newInstance calls in compileToIterator and getAnother need
		/// this constructor.
		/// </summary>
		private void makeInitMethod(org.objectweb.asm.ClassVisitor visitor)
		{
			Method descriptor = Method.getMethod("void <init> ()");
			Generator generator = new Generator(1, descriptor, null, visitor);
			generator.loadThis();
			((GeneratorAdapter)generator).invokeConstructor(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), descriptor);
			generator.returnValue();
			generator.endMethod();
		}
		
		/// <summary>
		/// Emits next as a state machine. If currentIterator is set, its next item is stored in
		/// current. A non-null item bumps position and is returned, while a null item clears
		/// currentIterator and falls to the dispatch. The dispatch is a table switch on state whose
		/// cases come from BlockSwitchGenerator, which is given the loop label and the next label.
		/// </summary>
		private void makeNextMethod(CompilerService compiler, Expression expression, org.objectweb.asm.ClassVisitor visitor)
		{
			Expression[] array = ((Block)expression).getChildren();
			Method descriptor = Method.getMethod("net.sf.saxon.om.Item next()");
			ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler - next");
			Type[] array2 = new Type[1];
			array2[0] = Type.getType(ClassLiteral<XPathException>.Value);
			Generator generator = new Generator(1, descriptor, array2, visitor);
			// Reserves a local of type XPathContext, and its slot becomes part of the new method
			// info.
			int loc = ((LocalVariablesSorter)generator).newLocal(Type.getType(ClassLiteral<XPathContext>.Value));
			compiler.pushNewMethodInfo(generator, false, loc);
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			generator.loadThis();
			// The context field's value is left on the operand stack immediately before
			// initNewMethod.
			generator.getField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "context", Type.getType(ClassLiteral<XPathContext>.Value));
			compiler.initNewMethod(generator, true);
			LabelInfo label = method.newLabel("endBlock");
			LabelInfo label2 = method.newLabel("next");
			LabelInfo label3 = method.newLabel("nonNullItem");
			LabelInfo label4 = method.newLabel("nonNullItr");
			// The loop label sits before the currentIterator check. It is passed to
			// BlockSwitchGenerator along with the next label.
			LabelInfo sourceLoop = method.placeNewLabel("loop");
			generator.loadThis();
			generator.getField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "currentIterator", Type.getType(ClassLiteral<SequenceIterator>.Value));
			// The dup keeps a copy for the null test, and on the null path that copy is popped so
			// the stack is empty at the next label.
			generator.dup();
			generator.ifNonNull(label4.label());
			generator.pop();
			generator.goTo(label2);
			method.placeLabel(label4);
			generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			// The sequence dup, this, swap leaves this and the item for putField plus one item
			// copy for the null test, so current is written even when the item is null.
			generator.dup();
			generator.loadThis();
			generator.swap();
			generator.putField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "current", Type.getType(ClassLiteral<Item>.Value));
			generator.ifNonNull(label3.label());
			// A drained child iterator is cleared, so the next call goes straight to the state
			// dispatch.
			generator.loadThis();
			generator.pushNull();
			generator.putField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "currentIterator", Type.getType(ClassLiteral<SequenceIterator>.Value));
			generator.goTo(label2);
			method.placeLabel(label3);
			generator.loadThis();
			generator.dup();
			generator.getField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "position", Type.INT_TYPE);
			generator.push(1);
			// Opcode 96 is the JVM integer add, so this stores position + 1.
			generator.math(96, Type.INT_TYPE);
			generator.putField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "position", Type.INT_TYPE);
			generator.goTo(label);
			method.placeLabel(label2);
			java.util.List errorList = new java.util.ArrayList();
			BlockSwitchGenerator cb = new BlockSwitchGenerator(this, compiler, array, generator, errorList, sourceLoop, label2);
			// Keys run from 0 through the child count, one more key than there are children; for
			// example, three children give keys 0, 1, 2, 3.
			int[] array3 = new int[array.Length + 1];
			int num = 0;
			for (;;)
			{
				if (num >= array.Length + 1)
				{
					break;
				}
				array3[num] = num;
				num++;
			}
			int[] keys = array3;
			generator.loadThis();
			generator.getField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "state", Type.INT_TYPE);
			generator.tableSwitch(keys, cb);
			// Errors raised while generating switch cases are collected in the list, and the first
			// one is rethrown once the switch is complete.
			if (!errorList.isEmpty())
			{
				throw (CannotCompileException)errorList.get(0);
			}
			// The endBlock label returns whatever the field named current holds.
			method.placeLabel(label);
			generator.loadThis();
			generator.getField(Type.getType(ClassLiteral<CompiledBlockIterator>.Value), "current", Type.getType(ClassLiteral<Item>.Value));
			generator.returnValue();
			// If endMethod fails with an exception that maps to a Java exception, it is printed to
			// standard error instead of rethrown, so popCurrentMethodInfo still runs. Other
			// exceptions propagate.
			try
			{
				generator.endMethod();
			}
			catch (System.Exception x)
			{
				java.lang.Exception ex = ByteCodeHelper.MapException<java.lang.Exception>(x, ByteCodeHelper.MapFlags.None);
				if (ex == null)
				{
					throw;
				}
				Throwable.instancehelper_printStackTrace(ex);
				java.lang.System.err.println("*** end method failed");
			}
			compiler.popCurrentMethodInfo();
		}
		
		public BlockCompiler()
		{
		}
		
		/// <summary>
		/// Pushing each child in turn gives the concatenated sequence of the block.
		/// </summary>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Expression[] children = ((Block)expression).getChildren();
			ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler-Push");
			Expression[] array = children;
			int num = array.Length;
			for (int i = 0; i < num; i++)
			{
				Expression expression2 = array[i];
				compiler.compileToPush(expression2);
			}
		}
		
		/// <summary>
		/// Small loop bodies are inlined once per child in order, which duplicates the body code.
		/// Larger bodies fall back to the base class.
		/// </summary>
		public override void compileToLoop(CompilerService compiler, Expression expression, LoopBodyGenerator loopBody)
		{
			if (loopBody.isSmallAmountOfCode())
			{
				Generator currentGenerator = compiler.getCurrentGenerator();
				GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
				Expression[] children = ((Block)expression).getChildren();
				ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler-Push");
				Expression[] array = children;
				int num = array.Length;
				for (int i = 0; i < num; i++)
				{
					Expression expression2 = array[i];
					compiler.compileToLoop(expression2, loopBody);
				}
				return;
			}
			base.compileToLoop(compiler, expression, loopBody);
		}
		
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			Expression[] children = ((Block)expression).getChildren();
			ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler-Itr");
			// Zero children compile to the shared empty iterator and one child compiles to that
			// child's own iterator, with no generated class in either case.
			if (children.Length == 0)
			{
				currentGenerator.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
				return;
			}
			if (children.Length == 1)
			{
				compiler.compileToIterator(children[0]);
				return;
			}
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			// The generated class is cached per expression, so compiling the same block again
			// reuses it.
			Class class2 = compiler.getCompiledClass(expression);
			if (class2 == null)
			{
				class2 = generateBlockIterator(compiler, expression, children);
				compiler.setCompiledClass(expression, class2);
			}
			// allocateStatic must leave the Class object on the stack, because newInstance is
			// invoked on it next.
			ExpressionCompiler.allocateStatic(compiler, class2);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Class>.Value, "newInstance", new java.lang.Class[0]);
			// The new instance is kept in a local because setContext consumes the reference and
			// returns nothing. It is then reloaded and cast again so the iterator is left as the
			// result.
			int i = currentMethod.allocateLocal(ClassLiteral<CompiledBlockIterator>.Value);
			currentGenerator.storeLocal(i);
			currentGenerator.loadLocal(i);
			currentGenerator.checkClass(ClassLiteral<CompiledBlockIterator>.Value);
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<CompiledBlockIterator>.Value, "setContext", new java.lang.Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
			currentGenerator.loadLocal(i);
			currentGenerator.checkClass(ClassLiteral<CompiledBlockIterator>.Value);
		}
	}
}
