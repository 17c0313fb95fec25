/*
 * Emits bytecode for xsl:apply-templates in push mode, and provides the helpers that build
 * ParameterSet values for it and for apply-imports. The generated code picks the mode and creates
 * a new major context whose current iterator is the selected sequence. It sets that context's
 * origin and mode, then calls the mode's applyTemplates with the ordinary and tunnel parameters.
 * The returned TailCall chain is run until it ends. Tunnel parameter sets extend those already
 * present in the caller's context, or are built fresh when there are none.
 */
using System;
using com.weldelia.bytecode.util;
using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.bytecode {

    public class ApplyTemplatesCompiler : ToPushCompiler {

        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            Configuration config = compiler.getConfiguration();
            TypeHierarchy th = config.getTypeHierarchy();

            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ApplyTemplates-push");
            ExpressionCompiler.visitLineNumber(compiler, gen, expression);

            ApplyTemplates instr = (ApplyTemplates)expression;

            int modeVariable = method.allocateLocal(typeof(net.sf.saxon.trans.Mode));
            // With usesCurrentMode the mode is read at run time from the caller's context;
            // otherwise the fixed Mode object is pushed as a constant through allocateStatic.
            if (instr.usesCurrentMode ()) {
                compiler.generateGetContext();
                gen.invokeInstanceMethod(typeof(XPathContext), "getCurrentMode");
                gen.storeLocal(modeVariable);
            } else {
                ExpressionCompiler.allocateStatic(compiler, instr.getMode());
                gen.storeLocal(modeVariable);
            }

            // If running as a logic extension, we need a copy of the context before calling
            // newMajorContext(), since the context belongs to the calling logic, and we don't
            // want it to effect the rule manager
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "newContext");

            int newMajorContext = method.allocateLocal(typeof(XPathContextMajor));
            ExpressionCompiler.visitAnnotation(compiler, "ApplyTemplatesCompiler - newMajorContext");
            gen.storeLocal(newMajorContext);

            // The select expression is compiled to an iterator, which is then installed as the new
            // context's current iterator.
            compiler.compileToIterator(instr.getSelectExpression());
            int iterator = method.allocateLocal(typeof(SequenceIterator));
            gen.storeLocal(iterator);

            gen.loadLocal(newMajorContext);
            gen.loadLocal(iterator);

            ExpressionCompiler.visitLineNumber(compiler, gen, expression);
            ExpressionCompiler.visitAnnotation(compiler, "ApplyTemplatesCompiler - setCurrentIterator");
            gen.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator",
                                    new java.lang.Class[] { typeof(SequenceIterator) });
            gen.loadLocal(newMajorContext);
            // The local is cast to XPathContextMajor because setOrigin is called on that class;
            // the origin pushed is this instruction as a constant.
            gen.checkClass(typeof(XPathContextMajor));
            ExpressionCompiler.allocateStatic(compiler, expression);
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                    "setOrigin",
                                    new java.lang.Class[] {
                                        typeof(InstructionInfo)
                                    });

            gen.loadLocal(newMajorContext);
            gen.loadLocal(modeVariable);
            gen.invokeInstanceMethod(typeof(XPathContextMajor),
                                    "setCurrentMode",
                                    new java.lang.Class[] {
                                        typeof(net.sf.saxon.trans.Mode)
                                    });

            // When there are no actual params, or tunnel parameters are unused, the matching local
            // stays 0 and null is pushed in its place for the call below.
            bool hasParams = instr.getActualParams() != null;
            int paramVariable = 0;
            if (hasParams) {
                paramVariable =
                    method.allocateLocal(typeof(ParameterSet));
                compileParameterSet(compiler, this, instr.getActualParams());
                gen.storeLocal(paramVariable);
            }

            bool hasTunnelParams = ((PreparedStylesheet)instr.getExecutable()).usesTunnelParameters();
            int tunnelParamVariable = 0;
            if (hasTunnelParams) {
                tunnelParamVariable =
                    method.allocateLocal(typeof(ParameterSet));
                compileTunnelParameterSet(compiler, this, instr.getTunnelParams());
                gen.storeLocal(tunnelParamVariable);
            }

            // Registers newMajorContext as the context variable for code generated until
            // popContextVariableInfo; the parameter sets above were generated before this point.
            method.pushContextVariableInfo(newMajorContext, false);

            gen.loadLocal(modeVariable);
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
            gen.loadLocal(newMajorContext);
            gen.push(instr.getLocationId());

            // Arguments are pushed in the order mode (receiver), params, tunnel params, context,
            // location id; the call returns a TailCall or null.
            gen.invokeInstanceMethod(typeof(net.sf.saxon.trans.Mode),
                                    "applyTemplates",
                                    new java.lang.Class[] {
                                        typeof(ParameterSet),
                                        typeof(ParameterSet),
                                        typeof(XPathContextMajor),
                                        java.lang.Integer.TYPE
                                    });
            LabelInfo applyEnd =
                method.newLabel("applyEnd");
            // Drains the tail-call chain: each processLeavingTail returns the next TailCall, and
            // the loop exits when one is null, which is then popped. For example, if
            // applyTemplates returns A, A yields B and B yields null, processLeavingTail runs
            // twice.
            LabelInfo loop = method.placeNewLabel("loop");
            gen.dup();
            gen.ifNull(applyEnd.label());
            gen.invokeInstanceMethod(typeof(TailCall), "processLeavingTail");
            gen.goTo(loop);
            method.placeLabel(applyEnd);
            gen.pop();

            // Undoes the pushContextVariableInfo above, so later generated code refers to the
            // previous context variable again.
            method.popContextVariableInfo();

            method.releaseLocal(modeVariable);
            method.releaseLocal(tunnelParamVariable);
            method.releaseLocal(newMajorContext);
            method.releaseLocal(paramVariable);
            method.releaseLocal(iterator);
        } // end of compileToPush()

        /// <summary>
        /// Leaves exactly one value on the operand stack. That value is null when the with-param
        /// array is null or empty. Otherwise it is a new ParameterSet sized to the array length and
        /// filled with each parameter's id, value and type-checked flag.
        /// </summary>
        public static void compileParameterSet(CompilerService compiler,
                                                 ExpressionCompiler ec,
                                                 WithParam[] @params)
        {
            Generator gen = compiler.getCurrentGenerator();
            if (@params == null || @params.Length == 0) {
                gen.pushNull();
                return;
            }
            gen.newInstance(org.objectweb.asm.Type.getType(typeof(ParameterSet)));
            gen.dup();
            gen.push(@params.Length);
            gen.invokeConstructor(typeof(ParameterSet),
                                  new java.lang.Class[] {java.lang.Integer.TYPE});

            for (int i = 0; i < @params.Length; i++) {
                // dup keeps the set on the stack across put; each value is compiled by
                // LetExpressionCompiler according to the parameter's evaluation mode.
                gen.dup();
                gen.push(@params[i].getParameterId());
                LetExpressionCompiler.compileCommonExpr(compiler,
                                                        @params[i].getSelectExpression(),
                                                        @params[i].getEvaluationMode(),
                                                        10);
                gen.push(@params[i].isTypeChecked());
                gen.invokeInstanceMethod(typeof(ParameterSet),
                                    "put",
                                    new java.lang.Class[] {
                                        java.lang.Integer.TYPE, typeof(Sequence), java.lang.Boolean.TYPE
                                    });
            }
        }

    /// <summary>
    /// Leaves one value on the stack. When the caller's context has tunnel parameters, it is a new
    /// ParameterSet built from them with this instruction's tunnel params added. Otherwise it is
    /// whatever compileParameterSet produces, which may be null.
    /// </summary>
    public static void compileTunnelParameterSet(CompilerService compiler,
                                                 ExpressionCompiler ec,
                                                 WithParam[] @params)
        {
            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();

            // The caller's tunnel set is read once into a scratch local so it can be both
            // null-tested and passed to the copying constructor.
            int paramSetVariable =
                method.allocateLocal(typeof(ParameterSet));
            LabelInfo finishLab = method.newLabel("endTunnel");

            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext),
                    "getTunnelParameters");
            gen.storeLocal(paramSetVariable);
            LabelInfo existing = method.newLabel("nonNullExisting");
            gen.loadLocal(paramSetVariable);
            gen.ifNonNull(existing.label());

            compileParameterSet(compiler, ec, @params);
            gen.goTo(finishLab);

            method.placeLabel(existing);
            // The copying constructor takes the existing set and a count of extra entries; a null
            // params array counts as zero and adds nothing.
            gen.newInstance(typeof(ParameterSet));
            gen.dup();
            gen.loadLocal(paramSetVariable);
            gen.push(@params == null ? 0 : @params.Length);
            gen.invokeConstructor(typeof(ParameterSet),
                                  new java.lang.Class[] {
                                     typeof(ParameterSet),
                                     java.lang.Integer.TYPE
                                  });

            if (@params != null) {
                for (int i = 0; i < @params.Length; i++) {
                    gen.dup();
                    gen.push(@params[i].getParameterId());
                    LetExpressionCompiler.compileCommonExpr(compiler,
                                                            @params[i].getSelectExpression(),
                                                            @params[i].getEvaluationMode(),
                                                            10);
                    // Values added on this path are always put with the type-checked flag false,
                    // whereas compileParameterSet uses each parameter's isTypeChecked.
                    gen.push(false);
                    gen.invokeInstanceMethod(typeof(ParameterSet),
                                        "put",
                                        new java.lang.Class[] {
                                            java.lang.Integer.TYPE, typeof(Sequence), java.lang.Boolean.TYPE
                                        });
                }
            }
            // Both branches join here with one ParameterSet or null on the stack; only the scratch
            // local is released, while the result stays on the stack for the caller.
            method.placeLabel(finishLab);
            method.releaseLocal(paramSetVariable);
    }
    } // end of ApplyTemplatesCompiler

} // namespace com.weldelia.bytecode
