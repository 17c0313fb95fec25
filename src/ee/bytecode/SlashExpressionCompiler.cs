/*
 * Compiles a context-switching path expression into JVM bytecode with ASM, either as an iterator
 * or as an inline push loop. In iterator mode, a context-free slash expression whose action is an
 * axis step gets its own generated CompiledAxisMappingFunction class, wrapped with the select
 * iterator in a MappingIterator. Any other expression gets a generated
 * CompiledContextMappingFunction class driven by a ContextMappingIterator over a new minor
 * context. Push mode generates no class: it emits a loop that advances a FocusTrackingIterator and
 * compiles the action inline for each item. Generating a nested class pushes class and method info
 * onto the CompilerService, and the method info must be popped before the caller emits more code.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.map;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using org.objectweb.asm;
using org.objectweb.asm.commons;
namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Handles ContextSwitchingExpression nodes for the bytecode compiler by overriding both the
	/// iterator and push compilation modes of ToIteratorCompiler.
	/// </summary>
	public class SlashExpressionCompiler : ToIteratorCompiler
	{
		[LineNumberTable(21), MethodImpl(MethodImplOptions.NoInlining)]
		public SlashExpressionCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			55, 102, 113, 98, 127, 2, 137, 114, 150, 141, 
			108, 108, 103, 115, 103, 135, 108, 107, 108, 106, 
			105, 103, 103, 103, 134, 102, 159, 17, 138, 127, 
			18, 98, 103
		}), ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static CompiledContextMappingFunction generateMappingFunction(CompilerService compiler, Expression step)
		{
			// Each call emits a whole new class, so the class-count limit is checked before any
			// bytecode is produced.
			compiler.checkMaxClassesLimit();

			ClassWriter classWriter = new ClassWriter(compiler.getFlags());
			ClassWriter cv = classWriter;
			// The unique number keeps generated names distinct; if getUniqueNumber returns 7, the
			// class is gen_SlashContextMappingFunction_7.
			string className = new StringBuilder().append("gen_SlashContextMappingFunction_").append(CompilerService.getUniqueNumber()).toString();
			ClassVisitor classVisitor = compiler.makeAnnotatedTraceClassVisitor(cv, className);
			classVisitor.visitSource(step.getLocation().getSystemId(), null);
			// Declares a public class whose superclass is CompiledContextMappingFunction, with no
			// interfaces, at the Java 5 class-file level.
			classVisitor.visit(org.objectweb.asm.Opcodes.V1_5, org.objectweb.asm.Opcodes.ACC_PUBLIC, className, null, "com/weldelia/ee/bytecode/map/CompiledContextMappingFunction", new string[0]);
			compiler.pushNewClassInfo(className, typeof(CompiledContextMappingFunction), classWriter);

			// Emits a public no-arg constructor that only calls the superclass's no-arg
			// constructor; newInstance below depends on it.
			Method method = Method.getMethod("void <init> ()");
			Generator generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, false, classVisitor);
			generator.loadThis();
			generator.invokeConstructor(Type.getType(typeof(CompiledContextMappingFunction)), method);
			generator.returnValue();
			generator.endMethod();
			Method mapMethod = Method.getMethod("net.sf.saxon.om.SequenceIterator map(net.sf.saxon.expr.XPathContext)");
			ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - map");
			generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, mapMethod, true, classVisitor);
			// The second argument is true here and false in generateAxisMappingFunction, whose map
			// method takes a NodeInfo instead of an XPathContext.
			compiler.pushNewMethodInfo(generator, true, 0);
			ExpressionCompiler.visitLineNumber(compiler, generator, step);
			// Compiles the step into the new map method, leaving a SequenceIterator on the operand
			// stack for returnValue.
			compiler.compileToIterator(step);
			generator.returnValue();
			generator.endMethod();
			// Popping the method info makes the enclosing method current again, so later
			// compilation by the caller emits into its own method and not into this class.
			compiler.popCurrentMethodInfo();
			classVisitor.visitEnd();
			ExpressionCompiler.verify(classWriter, new StringBuilder().append("Step expression at line ").append(step.getLocation().getLineNumber()).toString(), compiler.isDebugByteCode());

			Class cls = compiler.makeClass(classWriter, className);
			CompiledContextMappingFunction result;
			try
			{
				// Instantiates the loaded class through the no-arg constructor emitted above.
				result = (CompiledContextMappingFunction)cls.newInstance();
			}

			catch (System.Exception ex) when(ByteCodeHelper.MapException<Exception>(ex, ByteCodeHelper.MapFlags.None) != null)
			{
				// The filter only enters this block when the caught exception maps to a Java
				// Exception; it is printed and rethrown as a CannotCompileException tied to the
				// step.
				Exception exception = ByteCodeHelper.MapException<Exception>(ex, ByteCodeHelper.MapFlags.None);
				exception.printStackTrace();
				throw new CannotCompileException(step, exception.getMessage());
			}

			
			return result;
		}

		[LineNumberTable(new byte[]
		{
			105, 102, 113, 98, 127, 2, 137, 114, 150, 141, 
			108, 108, 103, 115, 103, 135, 108, 107, 108, 106, 
			105, 104, 115, 108, 103, 103, 134, 102, 159, 17, 
			138, 127, 18, 98, 103
		}), ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static CompiledAxisMappingFunction generateAxisMappingFunction(CompilerService compiler, AxisExpression step)
		{
			compiler.checkMaxClassesLimit();

			ClassWriter classWriter = new ClassWriter(compiler.getFlags());
			ClassWriter cv = classWriter;
			string className = new StringBuilder().append("gen_AxisMappingFunction_").append(CompilerService.getUniqueNumber()).toString();
			ClassVisitor classVisitor = compiler.makeAnnotatedTraceClassVisitor(cv, className);
			classVisitor.visitSource(step.getLocation().getSystemId(), null);
			classVisitor.visit(org.objectweb.asm.Opcodes.V1_5, org.objectweb.asm.Opcodes.ACC_PUBLIC, className, null, "com/weldelia/ee/bytecode/map/CompiledAxisMappingFunction", new string[0]);
			compiler.pushNewClassInfo(className, typeof(CompiledAxisMappingFunction), classWriter);

			Method method = Method.getMethod("void <init> ()");
			Generator generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, false, classVisitor);
			generator.loadThis();
			generator.invokeConstructor(Type.getType(typeof(CompiledAxisMappingFunction)), method);
			generator.returnValue();
			generator.endMethod();
			// The generated map method takes a NodeInfo and returns an AxisIterator, so it walks
			// one axis from each node rather than evaluating an arbitrary expression.
			Method mapMethod = Method.getMethod("net.sf.saxon.tree.iter.AxisIterator map(net.sf.saxon.om.NodeInfo)");
			ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - axisMap");
			generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, mapMethod, true, classVisitor);
			compiler.pushNewMethodInfo(generator, false, 0);
			ExpressionCompiler.visitLineNumber(compiler, generator, step);
			// Pushes the NodeInfo argument as the origin node for the axis iteration emitted next.
			generator.loadArg(0);
			AxisExpressionCompiler.iterate(compiler, (sbyte)step.getAxis(), step.getNodeTest());
			// Casts the iteration result to AxisIterator so the returned value matches the
			// method's declared return type.
			generator.checkClass(typeof(AxisIterator));
			generator.returnValue();
			generator.endMethod();
			compiler.popCurrentMethodInfo();
			classVisitor.visitEnd();
			ExpressionCompiler.verify(classWriter, new StringBuilder().append("Step expression at line ").append(step.getLocation().getLineNumber()).toString(), compiler.isDebugByteCode());

			Class cls = compiler.makeClass(classWriter, className);
			CompiledAxisMappingFunction result;
			try
			{
				result = (CompiledAxisMappingFunction)cls.newInstance();
			}

			catch (System.Exception ex) when(ByteCodeHelper.MapException<Exception>(ex, ByteCodeHelper.MapFlags.None) != null)
			{
				Exception exception = ByteCodeHelper.MapException<Exception>(ex, ByteCodeHelper.MapFlags.None);
				exception.printStackTrace();
				throw new CannotCompileException(step, exception.getMessage());
			}

			
			return result;
		}

		[LineNumberTable(new byte[]
		{
			159, 178, 108, 108, 135, 107, 136, 181, 107, 102, 
			103, 109, 103, 127, 2, 229, 74, 107, 198, 103, 
			37, 167, 200, 102, 118, 198, 107, 102, 103, 121, 
			222, 255, 4, 69
		}), ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			// Both casts throw for any expression that is not a ContextSwitchingExpression.
			Expression selectExpression = ((ContextSwitchingExpression)expression).getSelectExpression();
			Expression actionExpression = ((ContextSwitchingExpression)expression).getActionExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler-Iterator");
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			// Only a context-free SlashExpression takes this branch, and its action is then cast
			// to AxisExpression, which fails for any other action type.
			if (expression is SlashExpression && ((SlashExpression)expression).isContextFree())
			{
				// The new/dup pair leaves two references to the uninitialized MappingIterator; the
				// constructor call consumes one along with its arguments, and the other remains as
				// the result.
				currentGenerator.newInstance(typeof(MappingIterator));
				currentGenerator.dup();
				compiler.compileToIterator(selectExpression);
				CompiledAxisMappingFunction constant = SlashExpressionCompiler.generateAxisMappingFunction(compiler, (AxisExpression)actionExpression);
				// allocateStatic supplies the generated function as the MappingFunction argument,
				// so the constructor sees the select iterator first and the function second.
				ExpressionCompiler.allocateStatic(compiler, constant);
				currentGenerator.invokeConstructor(typeof(MappingIterator), new Class[]
				{
					typeof(SequenceIterator),
					typeof(MappingFunction)
				});
				return;
			}
			currentGenerator.newInstance(typeof(ContextMappingIterator));
			currentGenerator.dup();
			// The mapping-function class is generated before the select expression is compiled, so
			// its own method info has already been popped when select code is emitted here.
			CompiledContextMappingFunction mappingFunction = SlashExpressionCompiler.generateMappingFunction(compiler, ((ContextSwitchingExpression)expression).getActionExpression());
			ExpressionCompiler.allocateStatic(compiler, mappingFunction);
			compiler.generateGetContext();
			// Stack trace: after the FocusTrackingIterator constructor the stack holds CMI, CMI,
			// function, ctx, ctx, FTI. setCurrentIterator consumes ctx and FTI, leaving CMI, CMI,
			// function, ctx for the ContextMappingIterator constructor, which leaves one CMI.
			currentGenerator.invokeInstanceMethod(typeof(XPathContext), "newMinorContext", new Class[0]);
			currentGenerator.dup();
			currentGenerator.newInstance(typeof(FocusTrackingIterator));
			currentGenerator.dup();
			compiler.compileToIterator(selectExpression);
			currentGenerator.invokeConstructor(typeof(FocusTrackingIterator), new Class[]
			{
				typeof(SequenceIterator)
			});
			currentGenerator.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", new Class[]
			{
				typeof(FocusIterator)
			});
			// The resulting iterator applies the generated function under the minor context whose
			// current iterator tracks the select sequence.
			currentGenerator.invokeConstructor(typeof(ContextMappingIterator), new Class[]
			{
				typeof(ContextMappingFunction),
				typeof(XPathContext)
			});
		}

		[LineNumberTable(new byte[]
		{
			160, 85, 108, 108, 103, 103, 107, 104, 102, 118, 
			109, 107, 168, 104, 107, 102, 103, 153, 109, 102, 
			136, 158, 137, 109, 109, 104, 110, 118, 141, 107, 
			103, 136, 104, 134, 104, 106
		}), ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Expression selectExpression = ((ContextSwitchingExpression)expression).getSelectExpression();
			Expression actionExpression = ((ContextSwitchingExpression)expression).getActionExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler-Push");
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			// A fresh minor context is made so that changing its current iterator leaves the
			// caller's focus unchanged.
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(typeof(XPathContext), "newMinorContext", new Class[0]);
			int contextVar = currentMethod.allocateLocal(typeof(XPathContext));
			ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - newMinorContext");
			// Storing and reloading keeps the context in a local for the loop while one copy stays
			// on the stack for setCurrentIterator.
			currentGenerator.storeLocal(contextVar);
			currentGenerator.loadLocal(contextVar);
			currentGenerator.newInstance(typeof(FocusTrackingIterator));
			currentGenerator.dup();
			compiler.compileToIterator(selectExpression);
			currentGenerator.invokeConstructor(typeof(FocusTrackingIterator), new Class[]
			{
				typeof(SequenceIterator)
			});
			int iteratorVar = currentMethod.allocateLocal(typeof(SequenceIterator));
			// The dup keeps one reference for setCurrentIterator and stores the other, so the loop
			// can keep calling next on the same iterator that supplies the focus.
			currentGenerator.dup();
			currentGenerator.storeLocal(iteratorVar);
			currentGenerator.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", new Class[]
			{
				typeof(FocusIterator)
			});
			// Registers contextVar as the context local while the action is compiled, so action
			// code reads its focus from the minor context.
			currentMethod.pushContextVariableInfo(contextVar, false);
			LabelInfo forEachDone = currentMethod.newLabel("forEachDone");
			// The loop label is placed here, so each pass reloads the iterator and calls next
			// again.
			LabelInfo forEachLoop = currentMethod.placeNewLabel("forEachLoop");
			currentGenerator.loadLocal(iteratorVar);
			currentGenerator.showObjectVariable(compiler, "forEachSelectIterator", iteratorVar);
			currentGenerator.invokeInstanceMethod(typeof(SequenceIterator), "next", new Class[0]);
			// A null from next means the select sequence is exhausted and jumps past the loop;
			// ifNull consumes the item, because the action reads it through the context's current
			// iterator.
			currentGenerator.ifNull(forEachDone.label());
			ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - compileAction");
			compiler.compileToPush(actionExpression);
			currentGenerator.goTo(forEachLoop);
			// After the loop, the context registration is popped and both locals are released, in
			// the reverse order of their setup.
			currentMethod.placeLabel(forEachDone);
			currentMethod.popContextVariableInfo();
			currentMethod.releaseLocal(contextVar);
			currentMethod.releaseLocal(iteratorVar);
		}
	}
}
