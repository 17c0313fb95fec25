/*
 * Emits bytecode for xsl:apply-imports: at run time it takes the context item and the current
 * template rule, then asks the rule manager for the next matching rule in the mode, searching only
 * precedences imported below the current rule. When no such rule exists, the mode's built-in rule
 * set processes the item. Otherwise a new major context is filled with the parameters, the rule,
 * the origin and the caller's mode, a stack frame is opened from the template's slot map, and the
 * template is applied. The parameter sets and the item, mode, rule and template all pass between
 * these steps through allocated locals.
 */
namespace com.weldelia.ee.bytecode
{
	using com.weldelia.ee.bytecode.util;


	using Configuration = net.sf.saxon.Configuration;
	using Controller = net.sf.saxon.Controller;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using Component = net.sf.saxon.expr.Component;
    using Expression = net.sf.saxon.expr.Expression;
    using ParameterSet = net.sf.saxon.expr.instruct.ParameterSet;
	using ApplyImports = net.sf.saxon.expr.instruct.ApplyImports;
	using FocusIterator = net.sf.saxon.om.FocusIterator;
	using Item = net.sf.saxon.om.Item;
	using Rule = net.sf.saxon.trans.rules.Rule;

	public class ApplyImportsCompiler : ToPushCompiler {

	/// <summary>Generate an expression to push the results of applying templates</summary>

	public override void compileToPush(CompilerService compiler,
                                Expression expression)
	{
        Configuration config = compiler.getConfiguration();
        config.getTypeHierarchy();

        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo info = compiler.getCurrentMethod();
		ExpressionCompiler.visitAnnotation(compiler, "ApplyImports-push");
		ExpressionCompiler.visitLineNumber(compiler, generator, expression);
        ApplyImports applyImports = (ApplyImports) expression;

        // Used only as a flag: 1 when actual parameters exist, 0 when they do not; each later
        // branch tests it to either load the stored set or push null.
        int paramSetSlot = applyImports.getActualParams() == null ? 0 : 1;
		// Construct a local variable to hold the ParameterSet of template parameters
        int paramSlot = 0;
		if (paramSetSlot!=0)
		{
			paramSlot = info.allocateLocal(typeof(ParameterSet));
			ApplyTemplatesCompiler.compileParameterSet(compiler, this, applyImports.getActualParams());
			generator.storeLocal(paramSlot);
		}

		// Construct a local variable to hold the ParameterSet of tunnel parameters
        int tunnelSlot = info.allocateLocal(typeof(ParameterSet));
		ApplyTemplatesCompiler.compileTunnelParameterSet(compiler, this, applyImports.getTunnelParams());
		generator.storeLocal(tunnelSlot);

		// Check that we're on a node in the context

        LabelInfo iteratorNotNull  = info.newLabel("iteratorNotNull");
        compiler.generateGetContext();
        generator.invokeInstanceMethod(typeof(XPathContext), "getCurrentIterator");
        // The null test consumes one copy, so the iterator is still on the stack for the current()
        // call after the label.
        generator.dup();
        generator.ifNonNull(iteratorNotNull.label());
        compiler.generateDynamicError("Cannot call xsl:apply-imports when there is no context item",
            "XTDE0565", applyImports.getLocation(), false);
        info.placeLabel(iteratorNotNull);

		// Get the current item

        generator.invokeInstanceMethod(typeof(FocusIterator), "current");
        int cItemSlot = info.allocateLocal(typeof(Item));
        generator.storeLocal(cItemSlot);

        // Get the rule manager and push the item
        compiler.generateGetContext();
        generator.invokeInstanceMethod(typeof(XPathContext), "getController");
        generator.invokeInstanceMethod(typeof(Controller), "getRuleManager");
        generator.loadLocal(cItemSlot);

		// Get the current template rule

        LabelInfo templateNotNull  = info.newLabel("templateNotNull");
        compiler.generateGetContext();
        generator.invokeInstanceMethod(typeof(XPathContext), "getCurrentTemplateRule");
        // The duplicate keeps the current rule on the stack above the rule manager and item, where
        // the precedence arguments are later read from it.
        generator.dup();
        generator.ifNonNull(templateNotNull.label());
        compiler.generateDynamicError("There is no current template rule",
            "XTDE0560", applyImports.getLocation(), false);
        info.placeLabel(templateNotNull);

        // Get the current mode

        compiler.generateGetContext();
        generator.invokeInstanceMethod(typeof(XPathContext), "getCurrentMode");
        generator.invokeInstanceMethod(typeof(Component), "getActor");
        generator.checkClass(typeof(net.sf.saxon.trans.Mode));
        int cModeSlot = info.allocateLocal(typeof(net.sf.saxon.trans.Mode));
        // One copy stays on the stack as the mode argument to getTemplateRule; the stored copy is
        // needed again for the built-in fallback.
        generator.dup();
        generator.storeLocal(cModeSlot);

        // Get the minimum precedence of the current rule, and its precedence minus one

        generator.swap();
        generator.dup();
        generator.invokeInstanceMethod(typeof(Rule), "getMinImportPrecedence");
        generator.swap();
        generator.invokeInstanceMethod(typeof(Rule), "getPrecedence");
        generator.push(1);
        // For a rule with precedence 5 and minimum import precedence 2, the two int arguments
        // become 2 and 4, so the lookup is limited to precedences below the current rule's own.
        generator.math(org.objectweb.asm.commons.GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);

        // Find the next matching template rule in the imported precedences
        compiler.generateGetContext();
        // Called with the stack holding ruleManager, item, mode, min, precedence minus one and the
        // context, in the declared parameter order.
        generator.invokeInstanceMethod(typeof(net.sf.saxon.trans.RuleManager), "getTemplateRule", typeof(Item), typeof(net.sf.saxon.trans.Mode), java.lang.Integer.TYPE, java.lang.Integer.TYPE, typeof(XPathContext));

        LabelInfo ruleNotNull = info.newLabel("ruleNotNull");
        LabelInfo applyEnd = info.newLabel("applyEnd");

        // if (rule != null)
        generator.dup();
        // A null result means no imported rule matches the item in this mode.
        generator.ifNonNull(ruleNotNull.label());

        // if the rule is null, use the built-in rule set of the current mode

        // discard the unused rule
        generator.pop();

        // The stored mode is reloaded because its stack copy was consumed by the rule lookup.
        generator.loadLocal(cModeSlot);
        generator.invokeInstanceMethod(typeof(net.sf.saxon.trans.Mode), "getBuiltInRuleSet");

        // process(item, templateParams, tunnelParams, context, location)

        generator.loadLocal(cItemSlot);
        if (paramSetSlot!=0)
        {
            generator.loadLocal(paramSlot);
        } else {
            generator.pushNull();
        }
        generator.loadLocal(tunnelSlot);

        compiler.generateGetContext();
        ExpressionCompiler.allocateStatic(compiler, applyImports.getLocation());
        // With no actual parameters, null is passed in the template-parameter position.
        generator.invokeInstanceMethod(typeof(net.sf.saxon.trans.BuiltInRuleSet), "process", typeof(Item), typeof(ParameterSet), typeof(ParameterSet), typeof(XPathContext), typeof(net.sf.saxon.expr.parser.Location));

        generator.goTo(applyEnd);
        info.placeLabel(ruleNotNull);

        // otherwise, apply the target rule

        // Store the target rule
        int ruleSlot = info.allocateLocal(typeof(net.sf.saxon.trans.rules.Rule));
        generator.storeLocal(ruleSlot);

        // Create a new context to use when invoking the template
        compiler.generateGetContext();
        // The template runs in a fresh major context; each dup below keeps that context on the
        // stack while one setter consumes a copy.
        generator.invokeInstanceMethod(typeof(XPathContext), "newContext");
        generator.dup();
        if (paramSetSlot!=0)
        {
            generator.loadLocal(paramSlot);
        } else {
            generator.pushNull();
        }
        generator.invokeInstanceMethod(typeof(XPathContextMajor), "setLocalParameters", typeof(ParameterSet));
        generator.dup();
        generator.loadLocal(tunnelSlot);
        generator.invokeInstanceMethod(typeof(XPathContextMajor), "setTunnelParameters", typeof(ParameterSet));
        generator.dup();
        generator.loadLocal(ruleSlot);
        generator.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentTemplateRule", typeof(Rule));
        generator.dup();
        ExpressionCompiler.allocateStatic(compiler, expression);
        generator.invokeInstanceMethod(typeof(XPathContextMajor), "setOrigin", typeof(net.sf.saxon.expr.ContextOriginator));
        generator.dup();
        compiler.generateGetContext();
        // The mode is read from the caller's context, so the invoked template sees the same
        // current mode component.
        generator.invokeInstanceMethod(typeof(XPathContext), "getCurrentMode");
        generator.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentComponent", typeof(Component));

        // Stack: XPathContext

        // Open a stack frame for the template and apply it
        generator.dup();
        // The rule's action is cast to a template rule and stored, since it is needed both for its
        // stack frame map and as the receiver of apply.
        generator.loadLocal(ruleSlot);
        generator.invokeInstanceMethod(typeof(Rule), "getAction");
        generator.checkClass(typeof(net.sf.saxon.expr.instruct.TemplateRule));
        int actorSlot = info.allocateLocal(typeof(net.sf.saxon.expr.instruct.TemplateRule));
        generator.dup();
        generator.storeLocal(actorSlot);
        generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.instruct.TemplateRule), "getStackFrameMap");
        // The frame is sized from the template's own slot map and consumes one context copy,
        // leaving the other for apply.
        generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContextMajor), "openStackFrame", typeof(net.sf.saxon.expr.instruct.SlotManager));
        generator.loadLocal(actorSlot);
        // Swapping puts the template below the context, matching the receiver-then-argument order
        // apply expects.
        generator.swap();
        generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.instruct.TemplateRule), "apply", typeof(XPathContextMajor));
        info.placeLabel(applyEnd);

        // Locals are released only after the shared end label, so neither branch reuses a slot
        // still in use.
        info.releaseLocal(paramSlot);
        info.releaseLocal(tunnelSlot);
        info.releaseLocal(cItemSlot);
        info.releaseLocal(cModeSlot);
        info.releaseLocal(ruleSlot);
        info.releaseLocal(actorSlot);
    }

    }
}
