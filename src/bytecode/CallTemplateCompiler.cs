/*
 * Generates JVM bytecode, through the current CompilerService's Generator, that carries out a
 * Saxon CallTemplate instruction at run time. If the target template is known at compile time, it
 * is loaded through allocateStatic. Otherwise the emitted code evaluates the called-template
 * expression, splits it into prefix and local name, and resolves the prefix against the call
 * site's namespace context. It then looks the name up in the running PreparedStylesheet and throws
 * XPath errors for a bad lexical name, an unbound prefix or an unknown template. Both paths leave
 * a Template on the stack, then open a new major context, install parameters and origin, expand
 * the template and drain returned tail calls.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.bytecode.util;


using ikvm.@internal;


namespace com.weldelia.bytecode
{
	/// <summary>
	/// Compiler for call-template expressions; it overrides only compileToPush and keeps no fields
	/// of its own.
	/// </summary>
	public class CallTemplateCompiler : ToPushCompiler
	{
		[LineNumberTable(22)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CallTemplateCompiler()
		{
		}
		
		/// <summary>
		/// The expression is cast to CallTemplate without a check, so passing any other expression
		/// type fails with an invalid cast during generation rather than producing code.
		/// </summary>
		[Throws(new string[]
		{
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 168, 103, 103, 103, 103, 104, 
			135, 139, 109, 109, 102, 118, 102, 109, 
			102, 149, 104, 109, 104, 118, 109, 109, 
			109, 104, 104, 118, 150, 109, 109, 109, 
			109, 145, 104, 104, 126, 104, 168, 104, 
			244, 72, 104, 102, 103, 112, 104, 103, 
			112, 136, 104, 118, 107, 107, 102, 139, 
			108, 104, 103, 127, 7, 102, 109, 246, 
			72, 136, 104, 191, 10, 126, 104, 104, 
			104, 104, 130, 172, 109, 232, 70, 102, 
			118, 109, 107, 136, 104, 104, 118, 158, 
			104, 109, 158, 114, 104, 109, 190, 104, 
			103, 222, 104, 104, 254, 70, 109, 109, 
			102, 141, 118, 136, 104, 102, 104, 104
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPush(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.Configuration config = compiler.getConfiguration();
			global::net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
			global::com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			global::com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, g, expression);
			global::net.sf.saxon.expr.instruct.CallTemplate ct = (global::net.sf.saxon.expr.instruct.CallTemplate)expression;
			// A null target means the template name is known only at run time, so the lookup
			// itself has to be emitted as bytecode.
			if (ct.getTargetTemplate() == null)
			{
				global::com.weldelia.bytecode.util.LabelInfo assertLabel = method.newLabel("AssertNotNull_CallTemplate");
				global::com.weldelia.bytecode.util.LabelInfo continueLabel = method.newLabel("uriNotNullLab_CallTemplate");
				compiler.generateGetContext();
				// The controller is duplicated so one copy survives the null test; assertLabel is
				// the non-null path, and falling through pops the null and throws AssertionError.
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "getController", new global::java.lang.Class[]{});
				g.dup();
				g.ifNonNull(assertLabel.label());
				g.pop();
				g.throwException(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::java.lang.AssertionError>.Value), "controller cannot be null");
				method.placeLabel(assertLabel);
				// The controller is kept in a local because it is read twice more: for the name
				// checker and for the executable.
				int currentController = method.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.Controller>.Value);
				g.storeLocal(currentController);
				// The name expression is evaluated to a CharSequence, with an empty result turned
				// into the empty string instead of null.
				compiler.compileToPrimitive(ct.getCalledTemplateExpression(), global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value, global::com.weldelia.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				int operandStringValue = method.allocateLocal(global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value);
				int prefix = method.allocateLocal(global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value);
				int local = method.allocateLocal(global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value);
				// The operand is stored only after the three locals exist; it is kept alive until
				// the end because the "not defined" message reads it back.
				g.storeLocal(operandStringValue);
				g.loadLocal(currentController);
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.Controller>.Value, "getConfiguration", new global::java.lang.Class[]{});
				// The NameChecker is pushed before the try region opens, so the protected range
				// covers just loading the operand and calling getQNameParts.
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.Configuration>.Value, "getNameChecker", new global::java.lang.Class[]{});
				global::com.weldelia.bytecode.util.LabelInfo endTryCatch = method.newLabel("endTryCatch");
				global::com.weldelia.bytecode.util.LabelInfo startTryBlock = method.newLabel("L0");
				global::com.weldelia.bytecode.util.LabelInfo endTryBlock = method.newLabel("L1");
				global::com.weldelia.bytecode.util.LabelInfo startCatchBlock = method.newLabel("L2");
				// A QNameException raised between L0 and L1 jumps to L2, where an XPath exception
				// built by QNameErrorMessageBuilder is thrown; the normal path jumps over the
				// handler to endTryCatch.
				g.visitTryCatchBlock(startTryBlock, endTryBlock, startCatchBlock, "net/sf/saxon/om/QNameException");
				method.placeLabel(startTryBlock);
				g.loadLocal(operandStringValue);
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.NameChecker>.Value, "getQNameParts", new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value
				});
				method.placeLabel(endTryBlock);
				g.goTo(endTryCatch);
				method.placeLabel(startCatchBlock);
				global::com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new QNameErrorMessageBuilder(this, g), "", ct, false);
				method.placeLabel(endTryCatch);
				// The parts array is duplicated so the first arrayLoad consumes the copy for index
				// 0 and the second uses the original for index 1; for a name p:t, prefix gets p
				// and local gets t.
				g.dup();
				g.push(0);
				g.arrayLoad(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value));
				g.storeLocal(prefix);
				g.push(1);
				g.arrayLoad(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value));
				g.storeLocal(local);
				g.loadLocal(currentController);
				// Stack order matters from here: the stylesheet sits below the new StructuredQName
				// and its duplicate, so once the constructor consumes the duplicate and three
				// strings, getNamedTemplate is called on the stylesheet with the finished name.
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.Controller>.Value, "getExecutable", new global::java.lang.Class[]{});
				g.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.PreparedStylesheet>.Value);
				g.newInstance(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.StructuredQName>.Value);
				g.dup();
				// First constructor argument is the empty string, followed by the resolved URI and
				// then the local part.
				g.push("");
				// The instruction's namespace context is made a static so the run-time code
				// resolves the prefix with the bindings in scope at the call site.
				global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, ct.getNsContext());
				g.loadLocal(prefix);
				g.push(false);
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.NamespaceResolver>.Value, "getURIForPrefix", new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value,
					global::java.lang.Boolean.TYPE
				});
				// A null URI means the prefix is unbound; it is reported as XTSE0650 with the
				// prefix in the message, and the duplicate is kept as the constructor's URI
				// argument otherwise.
				g.dup();
				g.ifNonNull(continueLabel.label());
				global::com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new UnboundPrefixMessageBuilder(this, g, prefix), "XTSE0650", ct, false);
				method.placeLabel(continueLabel);
				g.loadLocal(local);
				g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.StructuredQName>.Value, new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value,
					global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value,
					global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value
				});
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.PreparedStylesheet>.Value, "getNamedTemplate", new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.StructuredQName>.Value
				});
				// A null Template means the stylesheet declares no template of that name.
				global::com.weldelia.bytecode.util.LabelInfo foundLabel = method.newLabel("templateFound_CallTemplate");
				g.dup();
				g.ifNonNull(foundLabel.label());
				// The message quotes the name as it was evaluated, read back from
				// operandStringValue.
				global::com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new global::com.weldelia.bytecode.util.MessageTemplate(g, "Template '", operandStringValue, "' has not been defined"), "XTSE0650", ct, false);
				method.placeLabel(foundLabel);
				// All four locals are released only after the last throw that can read them.
				method.releaseLocal(operandStringValue);
				method.releaseLocal(currentController);
				method.releaseLocal(prefix);
				method.releaseLocal(local);
			}
			else
			{
				// Known target: the Template is loaded through allocateStatic, so no name
				// evaluation or lookup is emitted.
				global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, ct.getTargetTemplate());
			}
			// Both branches meet here with a Template on top of the stack, saved for the stack
			// frame and the expand call.
			int targetTemplate = method.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.Template>.Value);
			g.storeLocal(targetTemplate);
			compiler.generateGetContext();
			// The new major context gets its own stack frame, sized from the template's slot map,
			// before the local parameters compiled from the actual params are set on it.
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "newContext", new global::java.lang.Class[]{});
			int newContext = method.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value);
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "CallTemplateCompiler - newMajorContext");
			g.storeLocal(newContext);
			g.loadLocal(newContext);
			g.loadLocal(targetTemplate);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.Template>.Value, "getStackFrameMap", new global::java.lang.Class[]{});
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value, "openStackFrame", new global::java.lang.Class[]{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.SlotManager>.Value
			});
			g.loadLocal(newContext);
			global::com.weldelia.bytecode.ApplyTemplatesCompiler.compileParameterSet(compiler, this, ct.getActualParams());
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value, "setLocalParameters", new global::java.lang.Class[]{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.ParameterSet>.Value
			});
			global::net.sf.saxon.PreparedStylesheet stylesheet = (global::net.sf.saxon.PreparedStylesheet)ct.getExecutable();
			// This test runs while generating, against the instruction's stylesheet, so tunnel
			// parameters are compiled in only when that stylesheet uses them.
			if (stylesheet.usesTunnelParameters())
			{
				g.loadLocal(newContext);
				global::com.weldelia.bytecode.ApplyTemplatesCompiler.compileTunnelParameterSet(compiler, this, ct.getTunnelParams());
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value, "setTunnelParameters", new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.ParameterSet>.Value
				});
			}
			g.loadLocal(newContext);
			// The CallTemplate expression itself is passed as the InstructionInfo origin of the
			// new context.
			global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, expression);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value, "setOrigin", new global::java.lang.Class[]{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.trace.InstructionInfo>.Value
			});
			g.loadLocal(targetTemplate);
			g.loadLocal(newContext);
			// expand leaves either a TailCall or null on the stack.
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.Template>.Value, "expand", new global::java.lang.Class[]{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value
			});
			global::com.weldelia.bytecode.util.LabelInfo callEnd = method.newLabel("callEnd");
			// The loop repeats while the value on top is non-null, calling processLeavingTail on
			// it and testing its result again; the null that ends it is popped, so the call leaves
			// nothing on the stack.
			global::com.weldelia.bytecode.util.LabelInfo j = method.placeNewLabel("loop");
			g.dup();
			g.ifNull(callEnd.label());
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.instruct.TailCall>.Value, "processLeavingTail", new global::java.lang.Class[]{});
			g.goTo(j);
			method.placeLabel(callEnd);
			g.pop();
			// The context and template locals are released last, once the loop no longer loads
			// them.
			method.releaseLocal(newContext);
			method.releaseLocal(targetTemplate);
		}
	}
}
