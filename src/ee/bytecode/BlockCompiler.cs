/*
 * Compiles a Block expression, an ordered list of operand expressions, into bytecode that either
 * pushes each operand's output in turn or yields one iterator over all their results. In iterator
 * form with two or more operands, it generates and caches a class extending CompiledBlockIterator.
 * That class's next() is a state machine: the int field state picks which operand to evaluate
 * next, and currentIterator holds a multi-item operand that is partly consumed. The generated
 * class is instantiated at run time and given the current context with setContext before it is
 * used.
 */
using System;
using com.weldelia.ee.bytecode.iter;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using Method = org.objectweb.asm.commons.Method;
using Type = org.objectweb.asm.Type;

namespace com.weldelia.ee.bytecode
{
	public class BlockCompiler : ToIteratorCompiler
	{
		// Java 5 class file format
		private const int ClassFileVersion = 49;
		/// <summary>
		/// Value of the JVM ACC_PUBLIC access flag, used for the generated class and its methods.
		/// </summary>
		private const int AccPublic = 1;

		/// <summary>
		/// Builds the whole class: a header naming CompiledBlockIterator as superclass, a no-arg
		/// constructor, then next(). pushNewClassInfo comes before the methods so their code goes
		/// into this class, and the class is verified before it is loaded.
		/// </summary>
		private java.lang.Class generateBlockIterator(CompilerService compiler, Expression s)
		{
			compiler.checkMaxClassesLimit();
			ClassWriter cw = new ClassWriter(compiler.getFlags());
			// The unique number keeps the names of classes generated for different blocks
			// distinct.
			string className = "gen_CompiledBlockIterator_" + CompilerService.getUniqueNumber();
			ClassVisitor cv = compiler.makeAnnotatedTraceClassVisitor(cw, className);
			cv.visitSource(s.getLocation().getSystemId(), null);
			cv.visit(ClassFileVersion, AccPublic, className, null, "com/weldelia/ee/bytecode/iter/CompiledBlockIterator", new string[0]);
			compiler.pushNewClassInfo(className, typeof(CompiledBlockIterator), cw);
			makeInitMethod(cv);
			makeNextMethod(compiler, s, cv);
			cv.visitEnd();
			ExpressionCompiler.verify(cw, "BlockIterator at line " + s.getLocation().getLineNumber(),
									  compiler.isDebugByteCode());
			return compiler.makeClass(cw, className);
		}

		/// <summary>
		/// Push mode keeps no iterator state: each operand's code pushes its own output, in operand
		/// order.
		/// </summary>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Operand[] operands = ((Block)expression).getOperanda();
			ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler-Push");
			foreach (Operand operand in operands) {
				compiler.compileToPush(operand.getChildExpression());
			}
		}

		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			Operand[] operands = ((Block)expression).getOperanda();
			ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler-Itr");
			// Empty and single-operand blocks need no generated class.
			if (operands.Length == 0) {
				generator.invokeStaticMethod(typeof(EmptyIterator), "getInstance", new java.lang.Class[0]);
			} else if (operands.Length == 1) {
				compiler.compileToIterator(operands[0].getChildExpression());
			} else {
				ExpressionCompiler.visitLineNumber(compiler, generator, expression);
				// The generated class is cached per expression, so compiling the same block again
				// reuses it.
				java.lang.Class iteratorClass = compiler.getCompiledClass(expression);
				if (iteratorClass == null) {
					iteratorClass = generateBlockIterator(compiler, expression);
					compiler.setCompiledClass(expression, iteratorClass);
				}
				// This leaves the Class object on the operand stack, so the newInstance call
				// creates a fresh iterator each time this code runs.
				ExpressionCompiler.allocateStatic(compiler, iteratorClass);
				generator.invokeInstanceMethod(typeof(java.lang.Class), "newInstance", new java.lang.Class[0]);
				// The instance is kept in a local so it can be reloaded after setContext consumes
				// the reference; the final load is the iterator this expression yields.
				int iteratorLocal = currentMethod.allocateLocal(typeof(CompiledBlockIterator));
				generator.storeLocal(iteratorLocal);
				generator.loadLocal(iteratorLocal);
				// newInstance returns an untyped object, so a cast is needed before calling
				// CompiledBlockIterator methods.
				generator.checkClass(typeof(CompiledBlockIterator));
				compiler.generateGetContext();
				generator.invokeInstanceMethod(typeof(CompiledBlockIterator), "setContext", new java.lang.Class[] { typeof(XPathContext) });
				generator.loadLocal(iteratorLocal);
				generator.checkClass(typeof(CompiledBlockIterator));
			}
		}

		/// <summary>
		/// The constructor only calls the superclass no-arg constructor.
		/// </summary>
		private void makeInitMethod(ClassVisitor cv)
		{
			Method method = Method.getMethod("void <init> ()");
			Generator generator = new Generator(AccPublic, method, false, cv);
			generator.loadThis();
			generator.invokeConstructor(Type.getType(typeof(CompiledBlockIterator)), method);
			generator.returnValue();
			generator.endMethod();
		}

		private void makeNextMethod(CompilerService compiler, Expression s, ClassVisitor cv)
		{
			Operand[] operands = ((Block)s).getOperanda();
			Method nextMethod = Method.getMethod("net.sf.saxon.om.Item next()");
			ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler - next");
			Generator generator = new Generator(AccPublic, nextMethod, true, cv);
			int contextPos = generator.newLocal(Type.getType(typeof(XPathContext)));
			int aResult = generator.newLocal(typeof(Item));
			compiler.pushNewMethodInfo(generator, false, contextPos);
			ExpressionCompiler.visitLineNumber(compiler, generator, s);
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();

			// The iterator's context field is loaded for initNewMethod, which sets up the method's
			// context local, so operand code compiled inside the cases sees the context given by
			// setContext.
			generator.loadThis();
			generator.getField(Type.getType(typeof(CompiledBlockIterator)), "context", Type.getType(typeof(XPathContext)));
			compiler.initNewMethod(generator, true);
			// aResult starts as null because the JVM verifier rejects loading a local that has not
			// been assigned.
			generator.pushNull();
			generator.storeLocal(aResult);

			LabelInfo endBlock = currentMethod.newLabel("endBlock");
			LabelInfo next = currentMethod.newLabel("next");
			LabelInfo nonNullItem = currentMethod.newLabel("nonNullItem");
			LabelInfo nonNullItr = currentMethod.newLabel("nonNullItr");
			// loop is placed here, so a case that installs a new currentIterator jumps back to
			// drain it.
			LabelInfo loop = currentMethod.placeNewLabel("loop");

			// If an operand iterator is active, its next item is taken first; a non-null item is
			// returned at once and state is left unchanged, so the next call continues with the
			// same operand.
			generator.loadThis();
			generator.getField(Type.getType(typeof(CompiledBlockIterator)), "currentIterator", Type.getType(typeof(SequenceIterator)));
			generator.dup();
			generator.ifNonNull(nonNullItr.label());
			generator.pop();
			generator.goTo(next);

			currentMethod.placeLabel(nonNullItr);
			generator.invokeInstanceMethod(typeof(SequenceIterator), "next", new java.lang.Class[0]);
			generator.dup();
			generator.storeLocal(aResult);
			generator.ifNonNull(nonNullItem.label());
			// An exhausted iterator is cleared, and control goes to the switch to start the
			// following operand.
			generator.loadThis();
			generator.pushNull();
			generator.putField(Type.getType(typeof(CompiledBlockIterator)), "currentIterator", Type.getType(typeof(SequenceIterator)));
			generator.goTo(next);

			currentMethod.placeLabel(nonNullItem);
			generator.goTo(endBlock);

			currentMethod.placeLabel(next);
			// Compile failures during case generation are collected in this list, and the first
			// one is rethrown once the switch has been emitted.
			java.util.ArrayList thrownExceptions = new java.util.ArrayList();
			BlockCompiler.BlockCaseGenerator tableSwitchGenerator =
					new BlockCompiler.BlockCaseGenerator(this, compiler, operands, generator, aResult, thrownExceptions, loop, next);

			// Cases 0 to n give one case per operand plus a final case n meaning every operand is
			// done; for example, three operands give cases {0,1,2,3}.
			int[] cases = new int[operands.Length + 1];
			for (int i = 0; i < operands.Length + 1; i++) {
				cases[i] = i;
			}
			generator.loadThis();
			generator.getField(Type.getType(typeof(CompiledBlockIterator)), "state", Type.INT_TYPE);
			generator.tableSwitch(cases, tableSwitchGenerator);
			if (!thrownExceptions.isEmpty()) {
				throw (CannotCompileException)thrownExceptions.get(0);
			}

			currentMethod.placeLabel(endBlock);
			generator.loadLocal(aResult);
			generator.returnValue();

			// If finishing the method fails, the error is printed to the error stream and
			// popCurrentMethodInfo still runs, keeping the compiler's method stack balanced.
			try {
				generator.endMethod();
			}
			catch (Exception e) {
				java.lang.Throwable.instancehelper_printStackTrace(e);
				java.lang.System.err.println("*** end method failed");
			}
			compiler.popCurrentMethodInfo();
		}

		#region Nested type: BlockCaseGenerator

		/// <summary>
		/// Emits the body of each switch case for the generated next(); its fields carry the
		/// labels, locals and operands that makeNextMethod shares with it.
		/// </summary>
		internal sealed class BlockCaseGenerator : TableSwitchGenerator
		{
			internal CompilerService compiler;
			internal Operand[] operands;
			internal Generator generator;
			internal int resultLocal;
			internal java.util.List thrownExceptions;
			internal LabelInfo loopLabel;
			internal LabelInfo nextLabel;
			internal BlockCompiler outer;

			internal BlockCaseGenerator(BlockCompiler outer, CompilerService compiler, Operand[] operands, Generator generator, int resultLocal, java.util.List thrownExceptions, LabelInfo loopLabel, LabelInfo nextLabel)
            {
                this.outer = outer;
                this.compiler = compiler;
                this.operands = operands;
                this.generator = generator;
                this.resultLocal = resultLocal;
                this.thrownExceptions = thrownExceptions;
                this.loopLabel = loopLabel;
                this.nextLabel = nextLabel;
            }

			public void generateCase(int caseIndex, org.objectweb.asm.Label caseEnd)
			{
			    ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler - caseStatement");
			    // Case n: no operands remain, so null is returned to signal the end of the
			    // sequence.
			    if (caseIndex == operands.Length)
			    {
			        ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler - default");
			        generator.pushNull();
			        generator.storeLocal(resultLocal);
			        generator.goTo(caseEnd);
			    }
			    else
			    {
			        // state advances before the operand is evaluated, so the next call resumes at
			        // the following operand; for example, in state 1 this sets state 2 and then
			        // evaluates operand 1.
			        generator.loadThis();
			        generator.push(caseIndex + 1);
			        generator.putField(Type.getType(typeof(CompiledBlockIterator)), "state", Type.INT_TYPE);
			        // An operand that may yield several items is compiled as an iterator, stored
			        // in currentIterator and drained through loop.
			        if (Cardinality.allowsMany(operands[caseIndex].getChildExpression().getCardinality()))
			        {
			            try
			            {
			                ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler - caseStatement" + caseIndex);
			                compiler.compileToIterator(operands[caseIndex].getChildExpression());
			            }
			            catch (CannotCompileException x)
			            {
			                // Returning here emits no code for this case; makeNextMethod rethrows
			                // the collected exception.
			                thrownExceptions.add(x);
			                return;
			            }
			            // The iterator is already on the stack, so this is loaded and swapped to
			            // get the receiver-then-value order that putField needs.
			            generator.loadThis();
			            generator.swap();
			            generator.putField(Type.getType(typeof(CompiledBlockIterator)), "currentIterator", Type.getType(typeof(SequenceIterator)));
			            generator.goTo(loopLabel);
			        }
			        else
			        {
			            try
			            {
			                ExpressionCompiler.visitAnnotation(compiler, "BlockCompiler - caseStatement-asItem" + caseIndex);
			                compiler.compileToItem(operands[caseIndex].getChildExpression());
			            }
			            catch (CannotCompileException x)
			            {
			                thrownExceptions.add(x);
			                return;
			            }
			            // An optional single item may be null; in that case control jumps to next
			            // to try the following operand instead of returning null, which would end
			            // the sequence early.
			            if (Cardinality.allowsZero(operands[caseIndex].getChildExpression().getCardinality()))
			            {
			                generator.dup();
			                generator.storeLocal(resultLocal);
			                generator.ifNull(nextLabel.label());
			            }
			            else
			            {
			                generator.storeLocal(resultLocal);
			            }
			            generator.goTo(caseEnd);
			        }
			    }
			}

	    	/// <summary>
	    	/// No code is emitted for the default case.
	    	/// </summary>
	    	public void generateDefault() {}
    	}
	    #endregion
	}
}
