/*
 * Emits bytecode that performs xsl:apply-imports in push mode. The generated code takes the
 * context item from the current iterator. It then asks the rule manager for a template rule in the
 * current mode, or the unnamed mode when there is none. The rule's precedence must lie between the
 * current rule's minimum import precedence and one below the current rule's own precedence. If a
 * rule is found, its Template is applied in a fresh major context that carries the parameters, the
 * rule and this instruction as origin; otherwise the mode's built-in rule set processes the item.
 * Parameter sets are built once up front and kept in locals so both branches can load them.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Attributes;
using com.weldelia.bytecode.util;
using org.objectweb.asm;
using org.objectweb.asm.commons;


namespace com.weldelia.bytecode {

	public class ApplyImportsCompiler : ToPushCompiler {

        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            Configuration config = compiler.getConfiguration();
            TypeHierarchy th = config.getTypeHierarchy();

// Compile code to evaluate the apply-imports instruction
// Parameters: context

            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ApplyImports-push");
            ExpressionCompiler.visitLineNumber(compiler, gen, expression);


            ApplyImports instr = (ApplyImports)expression;
            // A null actual-params array means no ParameterSet local is allocated; both later
            // branches push null in its place.
            bool hasParams = instr.getActualParams() != null;
            int paramVariable = 0;
            if (hasParams) {
                // compileParameterSet leaves a ParameterSet, or null for an empty array, on the
                // stack; it is stored so the built-in branch and the template branch can each
                // reload it.
                paramVariable =
                    method.allocateLocal(typeof(ParameterSet));
                ApplyTemplatesCompiler.compileParameterSet(compiler, this,
                                                           instr.getActualParams());
                gen.storeLocal(paramVariable);
	        }

            // Tunnel parameters are assembled only when the stylesheet uses them;
            // compileTunnelParameterSet extends the caller's existing tunnel set with this
            // instruction's tunnel params.
            bool hasTunnelParams = ((PreparedStylesheet)instr.getExecutable()).usesTunnelParameters();
            int tunnelParamVariable = 0;
            if (hasTunnelParams) {
                tunnelParamVariable =
                    method.allocateLocal(typeof(ParameterSet));
                ApplyTemplatesCompiler.compileTunnelParameterSet(compiler, this,
                                                                 instr.getTunnelParams());
                gen.storeLocal(tunnelParamVariable);
	        }

            LabelInfo iteratorNotNull =
                method.newLabel("iteratorNotNull");
            // Null-check pattern: dup keeps the iterator on the stack for current() while
            // ifNonNull consumes the copy; with no iterator the generated code throws XTDE0565
            // instead.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "getCurrentIterator");
            gen.dup();
            gen.ifNonNull(iteratorNotNull.label());
            ExpressionCompiler.throwXPathException(compiler,
                                                   "Cannot call xsl:apply-imports when there is no context item",
                                                   "XTDE0565",
                                                   instr,
                                                   false
                                                   );
            method.placeLabel(iteratorNotNull);

            // current() yields the context item; unless any item is allowed, it must be a NodeInfo
            // or the code throws XTDE0565.
            gen.invokeInstanceMethod(typeof(SequenceIterator), "current");
            if (!instr.isAllowAnyItem()) {
                LabelInfo isNode = method.newLabel("isNode");
                gen.dup();
                gen.ifInstance(typeof(NodeInfo), isNode);
                ExpressionCompiler.throwXPathException(compiler,
                                                       "Cannot call xsl:apply-imports when context item is not a node", "XTDE0565",
                                                                                                                         instr,
                                                       false
                                                   );
                method.placeLabel(isNode);
            }

            // The item goes into a local because it is needed twice: as the getTemplateRule
            // argument and as the item handed to the built-in rule set.
            int item = method.allocateLocal(typeof(Item));
            gen.storeLocal(item);

            // Pushes the receiver and first argument for the getTemplateRule call further down;
            // the stack now holds ruleManager, item.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "getController");
            gen.invokeInstanceMethod(typeof(Controller), "getRuleManager");
            gen.loadLocal(item);

            LabelInfo templateNotNull =
                method.newLabel("templateNotNull");
            // Pushes the current template rule, making the stack ruleManager, item, rule; without
            // a current rule the code throws XTDE0560.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "getCurrentTemplateRule");
            gen.dup();
            gen.ifNonNull(templateNotNull.label());
            ExpressionCompiler.throwXPathException(compiler,
                                                   "There is no current template rule", "XTDE0560",
                                                                                         instr,
                                                   false
                                                   );
            method.placeLabel(templateNotNull);

            LabelInfo modeNotNull =
                method.newLabel("modeNotNull");
            // When the context has no current mode, the null copy is popped and the rule manager's
            // unnamed mode is pushed instead, so exactly one mode is on the stack at modeNotNull.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "getCurrentMode");
            gen.dup();
            gen.ifNonNull(modeNotNull.label());
            gen.pop();
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "getController");
            gen.invokeInstanceMethod(typeof(Controller), "getRuleManager");
            gen.invokeInstanceMethod(typeof(RuleManager), "getUnnamedMode");
            method.placeLabel(modeNotNull);

            // The mode is saved for the built-in branch, while a copy stays on the stack as the
            // getTemplateRule argument.
            int mode = method.allocateLocal(typeof(net.sf.saxon.trans.Mode));
            gen.dup();
            gen.storeLocal(mode);

            // Reorders the stack to ruleManager, item, mode, rule, then derives the precedence
            // bounds from the rule, giving ruleManager, item, mode, minImportPrecedence,
            // precedence - 1. For example, a current rule with precedence 5 and minimum import
            // precedence 2 limits the search to 2..4, which excludes the current rule and anything
            // of higher precedence.
            gen.swap();
            gen.dup();
            gen.invokeInstanceMethod(typeof(Rule),
                                    "getMinImportPrecedence");
            gen.swap();
            gen.invokeInstanceMethod(typeof(Rule), "getPrecedence");
            gen.push(1);
            gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);

            // getTemplateRule(item, mode, min, max, context) consumes the whole prepared stack and
            // returns the matching Rule or null.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(RuleManager),
                                    "getTemplateRule",
                                    new java.lang.Class[] {
                                        typeof(Item),
                                        typeof(net.sf.saxon.trans.Mode),
                                        java.lang.Integer.TYPE,
                                        java.lang.Integer.TYPE,
                                        typeof(XPathContext)
                                    });
            LabelInfo ruleNotNull =
                method.newLabel("ruleNotNull");
            LabelInfo applyEnd =
                method.newLabel("applyEnd");

            // We need code that works whether or not the rule is a built-in rule:
            // either execute the built-in rule directly, or call the Template using
            // the apply method

            gen.dup();
            gen.ifNonNull(ruleNotNull.label());
            // Processing for a built-in rule

            gen.pop();
            // The null rule has been popped. The mode's built-in rule set now processes the saved
            // item with the same parameters, the context and this instruction's location id.
            gen.loadLocal(mode);
            gen.invokeInstanceMethod(typeof(net.sf.saxon.trans.Mode),
       	        "getBuiltInRuleSet");

            gen.loadLocal(item);
            if (hasParams) {
                gen.loadLocal(paramVariable);
	        } else {
                gen.pushNull();
	        }
            if (hasTunnelParams) {
                gen.loadLocal(tunnelParamVariable);
	        } else {
                gen.pushNull();
	        }
            compiler.generateGetContext();
            gen.push(instr.getLocationId());

            gen.invokeInstanceMethod(typeof(BuiltInRuleSet),
                    "process",
                    new java.lang.Class[] {
                        typeof(Item),
                        typeof(ParameterSet),
                        typeof(ParameterSet),
                        typeof(XPathContext),
                        java.lang.Integer.TYPE
                    });
            // Both branches meet at applyEnd, so each must leave the operand stack at the same
            // depth there.
            gen.goTo(applyEnd);

            method.placeLabel(ruleNotNull);
            // The found rule is stored so it can be set as the new context's current template rule
            // and later asked for its action.
            int rule = method.allocateLocal(typeof(Rule));
            gen.storeLocal(rule);

            // The new context is used as an XPathContextMajor, and each setter below works on a
            // dup'd copy so the context stays on the stack. Parameter sets that were never built
            // are passed as null.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext),
                                    "newContext");
            gen.dup();
            if (hasParams) {
                gen.loadLocal(paramVariable);
            } else {
                gen.pushNull();
            }
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                    "setLocalParameters",
                                    new java.lang.Class[] {
                                        typeof(ParameterSet)
                                    });

            gen.dup();
            if (hasTunnelParams) {
                gen.loadLocal(tunnelParamVariable);
            } else {
                gen.pushNull();
            }
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                    "setTunnelParameters",
                                    new java.lang.Class[] {
                                        typeof(ParameterSet)
                                    });

            gen.dup();
            gen.loadLocal(rule);
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                    "setCurrentTemplateRule",
                                    new java.lang.Class[] {
                                        typeof(Rule)
                                    });

            gen.dup();
            // allocateStatic pushes this instruction as a constant, which becomes the new
            // context's origin.
            ExpressionCompiler.allocateStatic(compiler, expression);
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                        "setOrigin",
                                        new java.lang.Class[] {
                                            typeof(InstructionInfo)
                                        });

            // The rule's action is cast to Template and kept in a local; its stack-frame map opens
            // a frame in the new context before the body runs.
            gen.dup();
            gen.loadLocal(rule);
            gen.invokeInstanceMethod(typeof(Rule), "getAction");
            gen.checkClass(typeof(Template));
            int template = method.allocateLocal(typeof(Rule));
            gen.dup();
            gen.storeLocal(template);

            gen.invokeInstanceMethod(typeof(Procedure), "getStackFrameMap");
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                    "openStackFrame",
                                    new java.lang.Class[] {
                                        typeof(SlotManager)
                                    });
            gen.loadLocal(template);
            // The stack is context, template; swapping makes the template the receiver and the
            // context the argument of apply.
            gen.swap();
            gen.invokeInstanceMethod(typeof(Template), "apply",
                                    new java.lang.Class[] {
                                        typeof(XPathContextMajor)
                                    });
            method.placeLabel(applyEnd);

            // All locals are released together once both branches have merged.
            method.releaseLocal(paramVariable);
            method.releaseLocal(tunnelParamVariable);
            method.releaseLocal(item);
            method.releaseLocal(mode);
            method.releaseLocal(rule);
            method.releaseLocal(template);
        } // end of compileToPush()

    } // end of ApplyImportsCompiler


} // namespace com.weldelia.bytecode
