/*
 * Generates code that binds a local parameter at run time. The context's useLocalParameter call
 * takes the parameter's name, slot and tunnel flag and returns an int status that drives the
 * branches. When there is a conversion, status 1 stores the converted value. Status 0 means
 * nothing was supplied, and any other status jumps straight to the end. For an unsupplied
 * parameter the code raises XTDE0700 if the parameter is required, and otherwise evaluates the
 * default and stores it in the slot.
 */
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode {
    public class LocalParamCompiler : ToPushCompiler {
        public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.instruct.LocalParam var = (net.sf.saxon.expr.instruct.LocalParam)expression;
            net.sf.saxon.Configuration config = compiler.getConfiguration();
            net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo meth = compiler.getCurrentMethod();
            visitLineNumber(compiler, generator, expression);
            visitAnnotation(compiler, "LocalParam-push");
            LabelInfo endLabel = meth.newLabel("paramDone");
            compiler.generateGetContext();
            allocateStatic(compiler, var.getVariableQName());
            generator.push(var.getSlotNumber());
            generator.push(var.isTunnelParam());
            // Stack before the call is context, name, slot number, tunnel flag; the call leaves
            // the int status.
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "useLocalParameter", ikvm.@internal.ClassLiteral<net.sf.saxon.om.StructuredQName>.Value, java.lang.Integer.TYPE, java.lang.Boolean.TYPE);
            if (var.getConversion() != null) {
                LabelInfo notSupplied = meth.newLabel("notSupplied");
                // The DUP keeps the status for the zero test below in case it is not 1.
                generator.dup();
                generator.push(1);
                generator.ifCmp(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.commons.GeneratorAdapter.NE, notSupplied.label());
                // For status 1 the status is dropped, and the result of the conversion expression
                // is stored in the slot.
                generator.pop();
                compiler.generateGetContext();
                generator.push(var.getSlotNumber());
                compiler.compileToSequence(var.getConversion());
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setLocalVariable", java.lang.Integer.TYPE, ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value);
                generator.goTo(endLabel);
                meth.placeLabel(notSupplied);
            }
            // Compares the status with 0: a nonzero status jumps to the end, and zero falls
            // through to the handling for an unsupplied parameter. Without a conversion, status 1
            // also jumps to the end.
            generator.push(0);
            generator.ifCmp(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.commons.GeneratorAdapter.NE, endLabel.label());
            // The implicitly required check comes first, so such a parameter gets the message
            // about an invalid default rather than the plain missing-value one; both use XTDE0700.
            if (var.isImplicitlyRequiredParam()) {
                string name = "$" + var.getVariableQName().getDisplayName();
                string message = "A value must be supplied for parameter " + name + " because the default value is not a valid instance of the required type";
                compiler.generateDynamicError(message, "XTDE0700", var.getLocation(), false);
            } else if (var.isRequiredParam()) {
                string name = "$" + var.getVariableQName().getDisplayName();
                string message = "No value supplied for required parameter " + name;
                compiler.generateDynamicError(message, "XTDE0700", var.getLocation(), false);
            } else {
                // The context and slot are pushed before the default is evaluated so that they sit
                // beneath its result for the final setLocalVariable call.
                compiler.generateGetContext();
                generator.push(var.getSlotNumber());
                compiler.generateGetContext();
                // The current temporary output state is saved in a new int local, replaced with a
                // fixed value while the select expression runs, and restored afterwards.
                generator.dup();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getTemporaryOutputState");
                int savedOutput = meth.allocateLocal(java.lang.Integer.TYPE);
                generator.storeLocal(savedOutput);
                generator.push(208);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setTemporaryOutputState", java.lang.Integer.TYPE);
                compiler.compileToSequence(var.getSelectExpression());
                compiler.generateGetContext();
                generator.loadLocal(savedOutput);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setTemporaryOutputState", java.lang.Integer.TYPE);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setLocalVariable", java.lang.Integer.TYPE, ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value);
            }
            meth.placeLabel(endLabel);
        }
    }
}
