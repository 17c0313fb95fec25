/*
 * Emits bytecode that runs an xsl:next-match instruction in push mode: at run time it finds the
 * next template rule that matches the context item and runs it. compileToPush first builds the
 * local and tunnel parameter sets into locals. It then checks the context iterator, the item, the
 * current template rule and the mode, and asks the rule manager for the next matching rule. If
 * there is no such rule, the mode's built-in rule set processes the item; otherwise a new major
 * context is set up and the rule's template is applied. Both paths meet at one label, after which
 * every local allocated during compilation is released.
 */
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.trace;
using net.sf.saxon.om;
using net.sf.saxon.type;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;


namespace com.weldelia.bytecode{
/// <summary>
/// Declares no fields, so all the work happens inside compileToPush and nothing carries over from
/// one compiled expression to the next.
/// </summary>
public class NextMatchCompiler : ToPushCompiler{

[IKVM.Attributes.LineNumberTable((ushort)24)]
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public NextMatchCompiler() {
    }

[IKVM.Attributes.LineNumberTable(new byte[] {159, 170, 103, 103, 103, 103, 107, 104, 231, 69, 110, 99, 100, 109, 109, 168, 114, 99, 100, 109, 109, 232, 69, 109, 102, 118, 102, 109, 114, 232, 71, 118, 104, 109, 102, 109, 114, 168, 109, 200, 102, 118, 182, 232, 70, 109, 102, 118, 102, 109, 114, 232, 73, 109, 102, 118, 102, 109, 102, 102, 118, 118, 118, 136, 109, 102, 168, 230, 71, 102, 255, 23, 72, 109, 109, 102, 109, 102, 104, 118, 104, 100, 138, 134, 100, 138, 134, 102, 108, 127, 31, 232, 83, 136, 109, 136, 102, 118, 134, 100, 138, 134, 126, 134, 100, 138, 134, 126, 134, 104, 126, 134, 103, 158, 134, 104, 118, 139, 109, 102, 136, 150, 158, 136, 134, 158, 136, 104, 104, 104, 104, 104, 104})]
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[IKVM.Attributes.Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
public override void compileToPush(CompilerService compiler, Expression expression) {
        net.sf.saxon.Configuration config = compiler.getConfiguration();
        net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
        Generator code = compiler.getCurrentGenerator();
        GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();

        ExpressionCompiler.visitAnnotation(compiler, "NextMatch-push");
        ExpressionCompiler.visitLineNumber(compiler, code, expression);

		// The cast assumes the dispatcher passes only NextMatch expressions here; any other
		// expression type fails with an InvalidCastException.
		net.sf.saxon.expr.instruct.NextMatch inst = (net.sf.saxon.expr.instruct.NextMatch) expression;

		// count is a 0/1 flag, not a number of parameters: it is 1 only when the instruction
		// carries actual parameters.
		int count = inst.getActualParams() == null ? 0 : 1;
		int tempVarCount = 0;
		if (count != 0) {
			// tempVarCount holds the local slot index that receives the compiled ParameterSet. It
			// stays 0 and is never loaded when there are no parameters.
			tempVarCount = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.ParameterSet>.Value);
            ApplyTemplatesCompiler.compileParameterSet(compiler, this, inst.getActualParams());
            code.storeLocal(tempVarCount);
		}

        // Tunnel parameters are compiled only when the stylesheet as a whole uses them. Otherwise
        // both consumers below receive null instead of a parameter set.
        int tunnelCount = ((net.sf.saxon.PreparedStylesheet)inst.getExecutable()).usesTunnelParameters() ? 1 : 0;
        int tempTunnelVarcount = 0;
        if (tunnelCount != 0) {
            tempTunnelVarcount = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.ParameterSet>.Value);
            ApplyTemplatesCompiler.compileTunnelParameterSet(compiler, this, inst.getTunnelParams());
            code.storeLocal(tempTunnelVarcount);
        }

		LabelInfo iteratorNotNull = currentMethod.newLabel("iteratorNotNull");
		compiler.generateGetContext();
		
		// The stack now holds the current iterator. The dup keeps one copy for current() after
		// ifNonNull consumes the other; if the iterator is null, execution falls through to the
		// XTDE0565 error code.
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getCurrentIterator", new Class[]{});
		
		code.dup();
		code.ifNonNull(iteratorNotNull.label());
		ExpressionCompiler.throwXPathException(compiler, "Cannot call xsl:next-match when there is no context item", "XTDE0565", inst, false);

		currentMethod.placeLabel(iteratorNotNull);
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "current", new Class[]{});

		// When any item is allowed, no type test is emitted, so atomic items reach the rule lookup
		// unchanged.
		if (!inst.isAllowAnyItem()) {
			LabelInfo isNode = currentMethod.newLabel("isNode");
			code.dup();
			// ifInstance consumes the duplicated item, leaving the original on the stack for
			// storeLocal below.
			code.ifInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeInfo>.Value, isNode);
			ExpressionCompiler.throwXPathException(compiler, "Cannot call xsl:next-match when context item is not a node", "XTDE0565", inst, false);
			currentMethod.placeLabel(isNode);
		}
		// The item is kept in a local because both the built-in fallback and the rule lookup need
		// it.
		int itemVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value);
		code.storeLocal(itemVar);
		

		compiler.generateGetContext();
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController", new Class[]{});
		
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.Controller>.Value, "getRuleManager", new Class[]{});
		// The stack is now rule manager, item. The next two blocks add the current template rule
		// and the mode, which completes the receiver and the first arguments of
		// getNextMatchHandler.
		code.loadLocal(itemVar);
		
		LabelInfo templateNotNull = currentMethod.newLabel("templateNotNull");
		compiler.generateGetContext();
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getCurrentTemplateRule", new Class[]{});
		code.dup();
		code.ifNonNull(templateNotNull.label());
		ExpressionCompiler.throwXPathException(compiler, "There is no current template rule", "XTDE0560", inst, false);

		currentMethod.placeLabel(templateNotNull);
		LabelInfo modeNotNull = currentMethod.newLabel("modeNotNull");
		compiler.generateGetContext();
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getCurrentMode", new Class[]{});
		// When the context has no current mode, the null copy is popped and the rule manager's
		// unnamed mode is pushed in its place. As a result, a mode is always on the stack when the
		// modeNotNull label is reached.
		code.dup();
		code.ifNonNull(modeNotNull.label());
		code.pop();
		compiler.generateGetContext();
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController", new Class[]{});
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.Controller>.Value, "getRuleManager", new Class[]{});
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.RuleManager>.Value, "getUnnamedMode", new Class[]{});
		currentMethod.placeLabel(modeNotNull);
		int modeTemp = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Mode>.Value);
		// The mode is copied into modeTemp so that the no-rule branch can fetch its built-in rule
		// set after getNextMatchHandler has consumed the stack copy.
		code.dup();
		code.storeLocal(modeTemp);

		// The swap turns rule manager, item, rule, mode into rule manager, item, mode, rule.
		// Adding the context then matches the parameter order Item, Mode, Rule, XPathContext.
		code.swap();
		compiler.generateGetContext();
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.RuleManager>.Value, "getNextMatchHandler", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Mode>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
		
		LabelInfo ruleNotNull = currentMethod.newLabel("ruleNotNull");
		LabelInfo applyEnd = currentMethod.newLabel("applyEnd");
		
		// A null result means no further rule matches. The copy is popped, and the mode's built-in
		// rule set processes the item with the same parameter sets (or nulls) and this
		// instruction's location id.
		code.dup();
		code.ifNonNull(ruleNotNull.label());
		code.pop();
		code.loadLocal(modeTemp);
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Mode>.Value, "getBuiltInRuleSet", new Class[]{});
		code.loadLocal(itemVar);
		if (count != 0) {
			code.loadLocal(tempVarCount);
		}
		else {
			code.pushNull();
		}
		if (tunnelCount != 0) {
		 code.loadLocal(tempTunnelVarcount);
		} else {
		 code.pushNull();
		}
		compiler.generateGetContext();
		code.push(inst.getLocationId());
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.BuiltInRuleSet>.Value, "process", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.ParameterSet>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.ParameterSet>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, java.lang.Integer.TYPE});
		// The jump skips the template-application code, so the two branches rejoin at applyEnd.
		code.goTo(applyEnd);
		currentMethod.placeLabel(ruleNotNull);
		int ruleVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value);
		code.storeLocal(ruleVar);
		compiler.generateGetContext();
		// newContext gives a fresh major context. Each setter call below is preceded by dup, which
		// keeps the context on the stack for the next call.
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new Class[]{});
		code.dup();

		if (count != 0) {
			code.loadLocal(tempVarCount);
		} else {
		 	code.pushNull();
		}
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setLocalParameters", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.ParameterSet>.Value});

		code.dup();
		if (tunnelCount != 0) {
		 code.loadLocal(tempTunnelVarcount);
		} else {
		 code.pushNull();
		}
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setTunnelParameters", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.ParameterSet>.Value});

		code.dup();
		code.loadLocal(ruleVar);
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentTemplateRule", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value});

		code.dup();
		// allocateStatic pushes a static reference to this expression, which becomes the new
		// context's origin.
		ExpressionCompiler.allocateStatic(compiler, expression);
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setOrigin", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.trace.InstructionInfo>.Value});

		code.dup();
		code.loadLocal(ruleVar);
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value, "getAction", new Class[]{});
		// The checkClass requires the rule's action to be a Template; any other action fails at
		// run time.
		code.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Template>.Value);
		
		int templateTmpVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value);
		code.dup();
		// The template is saved in a local while its stack frame map is used to open a frame on
		// the new context. After openStackFrame only the context remains, so loading the template
		// and swapping gives the receiver-then-argument order that apply needs.
		code.storeLocal(templateTmpVar);
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Procedure>.Value, "getStackFrameMap", new Class[]{});
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "openStackFrame", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.SlotManager>.Value});
		
		code.loadLocal(templateTmpVar);
		code.swap();
		code.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Template>.Value, "apply", new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value});

		// The releases happen at compile time after both branches have been generated. ruleVar and
		// templateTmpVar are released too, even though only the rule-found branch uses them.
		currentMethod.placeLabel(applyEnd);
        if (count != 0) {
            currentMethod.releaseLocal(tempVarCount);
        }
        if (tunnelCount != 0) {
            currentMethod.releaseLocal(tempTunnelVarcount);
        }
		currentMethod.releaseLocal(itemVar);
		currentMethod.releaseLocal(modeTemp);
		currentMethod.releaseLocal(ruleVar);
		currentMethod.releaseLocal(templateTmpVar);
	   
    }


}
}
