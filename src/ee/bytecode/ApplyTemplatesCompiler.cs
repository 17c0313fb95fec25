/*
 * Emits JVM bytecode that carries out template application at run time. The generated code picks
 * the mode component and creates a new major context whose focus runs over the results of the
 * select expression. It then builds the ordinary and tunnel parameter sets, calls the mode's
 * applyTemplates, and processes the returned tail calls until none is left. compileToPush drives
 * this sequence and calls the two static parameter-set helpers; each helper leaves one
 * ParameterSet reference, or null, on the operand stack for the caller to store. All code goes
 * through the compiler's current Generator, and temporary locals are allocated from and released
 * back to the current GeneratedMethodInfo.
 */
using org.objectweb.asm;

using com.weldelia.ee.bytecode.util;
using java.lang;

using ikvm.runtime;
using ikvm.@internal;
using org.objectweb.asm.commons;

using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using clArray = ikvm.runtime.Util;


namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// <p>The ApplyTemplatesCompiler compiles an ApplyTemplates object into Java bytecode.</p>
	/// </summary>
	public class ApplyTemplatesCompiler : ToPushCompiler
	{
		/// <summary>
		/// Leaves on the stack either null, when params is null or empty, or a new ParameterSet
		/// sized to params.Length with one entry per parameter. For example, three WithParam
		/// entries give a set constructed with 3 and three put calls, each keyed by that
		/// parameter's QName and carrying its isTypeChecked flag.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)74, (byte)103, (byte)107, (byte)103, (byte)103, (byte)235, (byte)73, (byte)112, (byte)102, (byte)104, (byte)121, (byte)118, (byte)102, (byte)102, (byte)102, (byte)118, (byte)109, (byte)104, (byte)107, (byte)126, (byte)109, (byte)131, (byte)103, (byte)231, (byte)61, (byte)229, (byte)70, (byte)109, (byte)127, (byte)15, (byte)102, (byte)104, (byte)254, (byte)44, (byte)235, (byte)88 })]
		public static void  compileParameterSet(CompilerService compiler, ExpressionCompiler ec, WithParam[] @params) // parameter set 
		{
			Generator gen = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "compileParameterSet");
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			if ((@params == null) || (@params.Length == 0))
			{
				gen.pushNull();
			}
			else
			{
				// The new, dup, count and constructor sequence leaves exactly one initialized
				// ParameterSet on the stack, because the constructor consumes one of the two
				// references.
				gen.newInstance(Type.getType(ClassLiteral<ParameterSet>.Value));
				gen.dup();
				gen.push(@params.Length);
				gen.invokeConstructor(ClassLiteral<ParameterSet>.Value, new Class[]{Integer.TYPE});
				for (int i = 0; i < @params.Length; i++)
				{
					// Duplicating the set lets put consume one reference while the other stays on
					// the stack for the next iteration and, finally, for the caller.
					gen.dup();
					
					// push the XPath context
					compiler.generateGetContext();
					
					// set up a new temporary output state
					gen.dup();
                    // This consumes the duplicated context. The previous temporary output state is
                    // saved into a fresh int local so it can be restored after the value is
                    // evaluated, while the other context copy remains as the receiver for
                    // setTemporaryOutputState.
                    gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getTemporaryOutputState", new Class[]{});
					int outer = currentMethod.allocateLocal(Integer.TYPE);
					gen.storeLocal(outer);
                    // The constant is passed as given to setTemporaryOutputState and stays in
                    // force only while this parameter's value is evaluated.
                    gen.push(208);
					gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setTemporaryOutputState", new Class[]{Integer.TYPE});

                    // With the stack holding set and set, the QName pushed here, the evaluated
                    // value and the type-check flag become the three arguments of put.
                    ExpressionCompiler.allocateStatic(compiler, @params[i].getVariableQName());
					LetExpressionCompiler.compileCommonExpr(compiler, @params[i].getSelectExpression(), @params[i].getEvaluationMode(), 10);

					gen.push(@params[i].isTypeChecked());

					gen.invokeInstanceMethod(ClassLiteral<ParameterSet>.Value, "put", new Class[]{ClassLiteral<StructuredQName>.Value, ClassLiteral<Sequence>.Value, Boolean.TYPE});

					// restore the old output state
					compiler.generateGetContext();
					// Restores the state saved before evaluation, so code emitted after the
					// parameter set sees the same temporary output state as before.
					gen.loadLocal(outer);
					gen.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setTemporaryOutputState", new Class[]{Integer.TYPE});
				}
			}
		}
		
		/// <summary>
		/// Leaves the tunnel parameter set for the call on the stack. When the context has no
		/// tunnel parameters, it falls back to compileParameterSet, which may yield null. Otherwise
		/// it copies the inherited set through the two-argument constructor and adds each new
		/// tunnel parameter with a type-check flag of false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)119, (byte)103, (byte)231, (byte)69, (byte)108, (byte)108, (byte)102, (byte)118, (byte)103, (byte)109, (byte)103, (byte)109, (byte)104, (byte)103, (byte)200, (byte)107, (byte)102, (byte)103, (byte)110, (byte)255, (byte)2, (byte)74, (byte)109, (byte)123, (byte)102, (byte)109, (byte)131, (byte)103, (byte)231, (byte)61, (byte)229, (byte)70, (byte)103, (byte)255, (byte)15, (byte)54, (byte)235, (byte)77, (byte)103, (byte)105 })]
		public static void  compileTunnelParameterSet(CompilerService compiler, ExpressionCompiler ec, WithParam[] @params) // tunnel parameters 
		{
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			// Holds the context's current tunnel parameters, so they can be tested and then handed
			// to the copying constructor without reading the context again.
			int existingParamSet = currentMethod.allocateLocal(ClassLiteral<ParameterSet>.Value);
			LabelInfo endTunnel = currentMethod.newLabel("endTunnel");
			compiler.generateGetContext();
			gen.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getTunnelParameters", new Class[]{});
			gen.storeLocal(existingParamSet);
			
			LabelInfo nonNullExisting = currentMethod.newLabel("nonNullExisting");
			{
				
				gen.loadLocal(existingParamSet);
				gen.ifNonNull(nonNullExisting.label());
				compileParameterSet(compiler, ec, @params);
				
				// Skips the copying branch; both branches reach endTunnel with exactly one
				// reference on the stack.
				gen.goTo(endTunnel);
			}
			currentMethod.placeLabel(nonNullExisting);
			{
				gen.newInstance(ClassLiteral<ParameterSet>.Value);
				gen.dup();
				gen.loadLocal(existingParamSet);
				// The constructor's size argument is the number of new parameters, or zero when
				// params is null.
				gen.push((@params != null?@params.Length:0));
				gen.invokeConstructor(ClassLiteral<ParameterSet>.Value, new Class[]{ClassLiteral<ParameterSet>.Value, Integer.TYPE});
				if (@params != null && @params.Length != 0)
				{
					for (int i = 0; i < @params.Length; i++)
					{
						gen.dup();
                        ExpressionCompiler.allocateStatic(compiler, @params[i].getVariableQName());
						LetExpressionCompiler.compileCommonExpr(compiler, @params[i].getSelectExpression(), @params[i].getEvaluationMode(), 10);
						gen.push(false);
						gen.invokeInstanceMethod(ClassLiteral<ParameterSet>.Value, "put", new Class[]{ClassLiteral<StructuredQName>.Value, ClassLiteral<Sequence>.Value, Boolean.TYPE});
					}
				}
			}
			currentMethod.placeLabel(endTunnel);
			// Released once both branches have been emitted, since neither loads the local after
			// that point.
			currentMethod.releaseLocal(existingParamSet);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTableAttribute((ushort)18)]
		public ApplyTemplatesCompiler()
		{
		}
		
		/// <summary>
		/// Generates code that runs the whole apply-templates instruction and ends with the operand
		/// stack as it was before. The applyTemplates result is consumed by the tail-call loop, and
		/// all locals allocated here are released at the end.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)164, (byte)103, (byte)103, (byte)103, (byte)107, (byte)104, (byte)135, (byte)108, (byte)104, (byte)102, (byte)118, (byte)137, (byte)104, (byte)102, (byte)104, (byte)126, (byte)167, (byte)102, (byte)118, (byte)109, (byte)107, (byte)136, (byte)104, (byte)107, (byte)102, (byte)108, (byte)121, (byte)158, (byte)104, (byte)139, (byte)104, (byte)107, (byte)103, (byte)158, (byte)104, (byte)103, (byte)107, (byte)158, (byte)104, (byte)103, (byte)254, (byte)69, (byte)110, (byte)99, (byte)100, (byte)109, (byte)109, (byte)168, (byte)109, (byte)109, (byte)200, (byte)137, (byte)103, (byte)118, (byte)107, (byte)100, (byte)138, (byte)134, (byte)104, (byte)104, (byte)108, (byte)159, (byte)23, (byte)109, (byte)109, (byte)102, (byte)141, (byte)118, (byte)136, (byte)104, (byte)102, (byte)102, (byte)103, (byte)104, (byte)104, (byte)106 })]
		public override void  compileToPush(CompilerService compiler, Expression expression)
		{
			
			compiler.getConfiguration();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "ApplyTemplates-push");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			ApplyTemplates inst = (ApplyTemplates) expression;
			
			// Holds the Component.M whose actor is the mode to apply; the same value is installed
			// below as both current mode and current component of the new context.
			int oldCurrentMode = currentMethod.allocateLocal(ClassLiteral<Component.M>.Value);
			
			// Get the current mode into this local
			if (inst.usesCurrentMode())
			{
				compiler.generateGetContext();
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getCurrentMode", new Class[]{});
				gen.storeLocal(oldCurrentMode);
			}
			else
			{
				// Otherwise the mode component is resolved at run time by passing the
				// instruction's binding slot to getTargetComponent on the caller's context.
				int slot = inst.getBindingSlot();
				compiler.generateGetContext();
				gen.push(slot);
				gen.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getTargetComponent", new Class[]{Integer.TYPE});
				gen.storeLocal(oldCurrentMode);
			}
			
			compiler.generateGetContext();
			// The new context is kept in a local because it is loaded repeatedly below: for the
			// focus, the origin, the mode, the component and as an applyTemplates argument.
			gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new Class[]{});
			int sourceOutputNewC = currentMethod.allocateLocal(ClassLiteral<XPathContextMajor>.Value);
			ExpressionCompiler.visitAnnotation(compiler, "ApplyTemplatesCompiler - newMajorContext");
			gen.storeLocal(sourceOutputNewC);
			
			// The stack becomes context, iterator and iterator copy. The select expression's
			// iterator is compiled in before the constructor call, which wraps it so the new
			// context's focus runs over the selected items.
			gen.loadLocal(sourceOutputNewC);
			gen.newInstance(ClassLiteral<net.sf.saxon.om.FocusTrackingIterator>.Value);
			gen.dup();
			
			compiler.compileToIterator(inst.getSelectExpression());
			gen.invokeConstructor(ClassLiteral<net.sf.saxon.om.FocusTrackingIterator>.Value, new Class[]{ClassLiteral<SequenceIterator>.Value});
			gen.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "setCurrentIterator", new Class[]{ClassLiteral<net.sf.saxon.om.FocusIterator>.Value});
			
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			ExpressionCompiler.visitAnnotation(compiler, "ApplyTemplatesCompiler - setCurrentIterator");
			
			
			
			{
				gen.loadLocal(sourceOutputNewC);
				// The stored reference is cast before XPathContextMajor methods are invoked on it.
				gen.checkClass(ClassLiteral<XPathContextMajor>.Value);
				ExpressionCompiler.allocateStatic(compiler, expression);
				gen.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setOrigin", new Class[]{ClassLiteral<ContextOriginator>.Value});
				
				gen.loadLocal(sourceOutputNewC);
				gen.loadLocal(oldCurrentMode);
				gen.checkClass(ClassLiteral<Component.M>.Value);
				gen.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setCurrentMode", new Class[]{ClassLiteral<Component.M>.Value});
				gen.loadLocal(sourceOutputNewC);
				gen.loadLocal(oldCurrentMode);
				gen.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setCurrentComponent", new Class[]{ClassLiteral<Component>.Value});


				// Actual params that are non-null but empty still go through compileParameterSet,
				// which then stores null in paramSet.
				int hasParams = (inst.getActualParams() == null?0:1);
				int paramSet = 0;
				if (hasParams != 0)
				{
					
					paramSet = currentMethod.allocateLocal(ClassLiteral<ParameterSet>.Value);
					compileParameterSet(compiler, this, inst.getActualParams());
					gen.storeLocal(paramSet);
				}
				
				// Tunnel parameters are always compiled, because the inherited set from the
				// context has to be passed on even when this instruction adds none.
				int tunnelParams = currentMethod.allocateLocal(ClassLiteral<ParameterSet>.Value);
				compileTunnelParameterSet(compiler, this, inst.getTunnelParams());
				gen.storeLocal(tunnelParams);
				
				// Registers the new context local with the method info for the code emitted up to
				// the matching popContextVariableInfo after the loop.
				currentMethod.pushContextVariableInfo(sourceOutputNewC, false);
				gen.loadLocal(oldCurrentMode);
				// getActor on the component yields the Mode object that receives the
				// applyTemplates call.
				gen.invokeInstanceMethod(ClassLiteral<Component>.Value, "getActor", new Class[]{});
				gen.checkClass(ClassLiteral<Mode>.Value); //produces Mode
				// currentMode is now on stack

				if (hasParams != 0)
				{
					gen.loadLocal(paramSet);
				}
				else
				{
					// Null stands for an absent ordinary parameter set, keeping the argument count
					// fixed.
					gen.pushNull();
				}
				gen.loadLocal(tunnelParams);
				gen.loadLocal(sourceOutputNewC);
                // Pushes the instruction's location as the last argument, so the stack now holds
                // Mode, params or null, tunnel params, new context and location.
                ExpressionCompiler.allocateStatic(compiler, inst.getLocation());
				// The arguments to the call to applyTemplates are now on the stack
				gen.invokeInstanceMethod(ClassLiteral<Mode>.Value, "applyTemplates", 
						new Class[]{ClassLiteral<ParameterSet>.Value, ClassLiteral<ParameterSet>.Value, ClassLiteral<XPathContextMajor>.Value, ClassLiteral<Location>.Value});
				
				// It's a tail-call-loop to evaluate this..
				LabelInfo applyEnd = currentMethod.newLabel("applyEnd");
				// applyTemplates leaves a TailCall or null. Each pass duplicates the current value
				// for the null test, and processLeavingTail consumes it and leaves the next one.
				// The loop therefore stops when null is left, and that null is then popped.
				LabelInfo loop = currentMethod.placeNewLabel("loop");
				gen.dup(); // for the test
				gen.ifNull(applyEnd.label());
				gen.invokeInstanceMethod(ClassLiteral<TailCall>.Value, "processLeavingTail", new Class[]{});
				gen.goTo(loop);
				currentMethod.placeLabel(applyEnd);
				gen.pop(); // get rid of the null
				currentMethod.popContextVariableInfo();
				// Locals are released only here, after all code that loads them has been emitted.
				currentMethod.releaseLocal(oldCurrentMode);
				currentMethod.releaseLocal(tunnelParams);
				currentMethod.releaseLocal(sourceOutputNewC);
				currentMethod.releaseLocal(paramSet);
			}
			
		}
	}
}
