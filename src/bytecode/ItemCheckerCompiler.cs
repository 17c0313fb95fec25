/*
 * Compiles a Saxon ItemChecker expression into JVM bytecode that tests items against the required
 * item type and throws the checker's type error when a test fails. compileToItem inlines the test
 * on a single item left on the operand stack, and skips it for null when the base expression can
 * be empty. compileToIterator instead wraps the base iterator in a generated
 * OneToOneMappingIterator subclass whose map method runs the same test.
 * generateItemCheckingIterator builds that class once per expression, and the compiler caches it.
 * Both paths share generateItemCheck, which expects the item on top of the stack and leaves it
 * there on success.
 */
#pragma warning disable 1718
using System;
namespace com.weldelia.bytecode
{
    public class ItemCheckerCompiler : ToIteratorCompiler
    {
        /// <summary>
        /// Emits code that tests the item on top of the operand stack without consuming it: the
        /// item is duplicated, one copy is tested, and control reaches the ok label with the
        /// original still on the stack. Common types get one instanceOf on the matching Saxon value
        /// class, and any other type falls back to a runtime call of ItemType.matchesItem. On
        /// failure the code throws an XPathException whose message and error code come from the
        /// role locator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 88, 103, 108, 98, 102, 104, 117, 109, 117, 109, 108, 102, 112, 102, 112, 102, 113, 
            108, 109, 117, 109, 117, 109, 117, 109, 114, 109, 146, 103, 102, 103, 108, 255, 
            15, 69, 103, 99, 135, 105, 104, 110, 105, 104, 102, 103 })]
        private void generateItemCheck(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator generator, net.sf.saxon.type.ItemType itemType, net.sf.saxon.expr.parser.RoleLocator role, global::javax.xml.transform.SourceLocator locator)
        {
            com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            // Placed at the very end, after the throw, so the success path jumps over the error
            // code.
            com.weldelia.bytecode.util.LabelInfo @ok = currentMethod.newLabel("ok");
            // Only the STRING branch sets this, because that branch jumps to its own error entry
            // instead of leaving a flag for ifTrue.
            com.weldelia.bytecode.util.LabelInfo errorLabel = (com.weldelia.bytecode.util.LabelInfo)null;
            // The stack becomes item, item; each branch below turns the top copy into a flag or
            // jumps directly, so the original survives.
            generator.dup();
            // AnyNodeTest is compared by reference as one shared instance, while the atomic types
            // below are compared with equals.
            if ((object)itemType == (object)net.sf.saxon.pattern.AnyNodeTest.getInstance())
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value));
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC))
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value));
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.STRING))
            {
                // The string test needs two type checks, so this branch does its own branching, to
                // ok or to this error label.
                errorLabel = currentMethod.newLabel("errorLab");
                // The stack is now item, item, item; the extra copy feeds the second instanceOf
                // after the swap.
                generator.dup();
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.StringValue>.Value));
                // The swap brings the remaining item copy above the StringValue flag, giving item,
                // flag, item.
                generator.swap();
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.UntypedAtomicValue>.Value));
                // The untyped-atomic flag is inverted, and then ifICmp compares both flags; a
                // passing comparison jumps to ok with only the original item left, and anything
                // else reaches the goTo to the error code.
                generator.not();
                generator.ifICmp(153, @ok.label());
                generator.goTo(errorLabel);
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.NUMERIC))
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value));
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.DOUBLE))
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.DoubleValue>.Value));
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.FLOAT))
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.FloatValue>.Value));
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.INTEGER))
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value));
            }
            else if (global::java.lang.Object.instancehelper_equals((object)itemType, (object)net.sf.saxon.type.BuiltInAtomicType.BOOLEAN))
            {
                generator.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.BooleanValue>.Value));
            }
            else
            {
                // In the fallback, item, item becomes item, itemType, item after the swap; then
                // true and the Configuration are pushed as the remaining arguments of matchesItem,
                // which leaves a boolean above the original item.
                com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, (object)itemType);
                generator.swap();
                generator.push(true);
                com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, (object)compiler.getConfiguration());
                generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.type.ItemType>.Value, "matchesItem", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Item>.Value, global::java.lang.Boolean.TYPE, global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.Configuration>.Value });
            }
            // Consumes the flag: true jumps to ok, and false falls into the error code below.
            generator.ifTrue(@ok);
            // Only the STRING branch created errorLabel, and placing it here makes that branch's
            // goTo land on the throw sequence.
            if ((object)errorLabel != (object)null)
            {
                currentMethod.placeLabel(errorLabel);
            }
            // The exception, with its message, error code and locator, is built once at compile
            // time and embedded as a static value, so every failing item at runtime throws that
            // same prepared instance.
            string message = role.composeRequiredMessage(itemType);
            global::net.sf.saxon.trans.XPathException exception = new global::net.sf.saxon.trans.XPathException(message);
            exception.setErrorCode(role.getErrorCode());
            exception.setLocator(locator);
            com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, (object)exception);
            // Throws the exception just pushed; the duplicated item beneath it is dropped along
            // with the operand stack.
            generator.throwException();
            currentMethod.placeLabel(@ok);
        }
        /// <summary>
        /// Builds and loads a new class that extends OneToOneMappingIterator and whose map method
        /// returns its argument after the item check or throws. The class gets a no-argument
        /// constructor because compileToIterator and getAnother create instances through
        /// Class.newInstance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 26, 103, 135, 113, 98, 127, 19, 127, 4, 104, 142, 127, 12, 159, 63, 191, 8, 108, 
            127, 3, 103, 115, 103, 135, 117, 108, 127, 4, 110, 107, 105, 103, 159, 1, 137, 
            104, 108, 167, 188, 2, 97, 143, 102, 103, 124, 127, 12 })]
        [IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
        private global::java.lang.Class generateItemCheckingIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.ItemChecker expression)
        {
            global::net.sf.saxon.type.ItemType type = expression.getRequiredType();
            net.sf.saxon.expr.parser.RoleLocator role = expression.getRoleLocator();
            global::org.objectweb.asm.ClassWriter cw = new global::org.objectweb.asm.ClassWriter(compiler.getFlags());
            global::org.objectweb.asm.ClassVisitor cv = cw;
            // The name joins the compiler's unique number with the expression hash masked by
            // int.MaxValue, which clears the sign bit so no minus sign appears; a hash of -5
            // becomes 2147483643.
            string className = new global::java.lang.StringBuilder().append("ItemCheckingIterator_").append(compiler.getUniqueNumber()).append(expression.hashCode() & int.MaxValue).ToString();
            // The log writer is created for every class but receives the bytecode trace only when
            // display is switched on.
            global::java.io.PrintWriter logWriter = compiler.createPrintWriter(new global::java.lang.StringBuilder().append(className).append(".txt").ToString());
            if (compiler.isDisplayByteCode())
            {
                cv = new com.weldelia.bytecode.util.AnnotatedTraceClassVisitor(cw, logWriter);
            }
            cv.visitSource(expression.getSystemId(), (string)null);
            // The internal name uses slashes, while pushNewClassInfo and makeClass take the same
            // name in dotted form, and all three must agree.
            cv.visit(49, 1, new global::java.lang.StringBuilder().append("gen/").append(className).ToString(), (string)null, "com/weldelia/bytecode/iter/OneToOneMappingIterator", new string[0]);
            compiler.pushNewClassInfo(new global::java.lang.StringBuilder().append("gen.").append(className).ToString(), global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.iter.OneToOneMappingIterator>.Value, cw);
            // The constructor only calls the superclass's no-argument constructor.
            global::org.objectweb.asm.commons.Method method = global::org.objectweb.asm.commons.Method.getMethod("void <init> ()");
            com.weldelia.bytecode.util.Generator generator = new com.weldelia.bytecode.util.Generator(1, method, (global::org.objectweb.asm.Type[])null, cv);
            generator.loadThis();
            ((global::org.objectweb.asm.commons.GeneratorAdapter)generator).invokeConstructor(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.iter.OneToOneMappingIterator>.Value), method);
            generator.returnValue();
            generator.endMethod();
            global::org.objectweb.asm.Type[] exceptions = new global::org.objectweb.asm.Type[] { global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.trans.XPathException>.Value) };
            method = global::org.objectweb.asm.commons.Method.getMethod("net.sf.saxon.om.Item map(net.sf.saxon.om.Item)");
            generator = new com.weldelia.bytecode.util.Generator(1, method, exceptions, cv);
            // map gets a local slot for the XPathContext, and pushNewMethodInfo registers it as
            // this method's context local.
            int contextLocal = generator.newLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value);
            compiler.pushNewMethodInfo(generator, false, contextLocal);
            com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            // Pushes the inherited context field, which setSequence filled, before initNewMethod
            // runs.
            generator.loadThis();
            generator.getField(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.iter.OneToOneMappingIterator>.Value), "context", global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value));
            compiler.initNewMethod(generator, false);
            // Loads the item argument; generateItemCheck leaves it on the stack on success, so
            // returnValue returns it unchanged.
            generator.loadArg(0);
            this.generateItemCheck(compiler, generator, type, role, (global::javax.xml.transform.SourceLocator)expression);
            generator.returnValue();
            // A failure in endMethod is only reported on standard error, and the class is still
            // finished, verified and loaded.
            try
            {
                generator.endMethod();
            }
            catch (global::java.lang.Exception)
            {
                global::java.lang.System.err.println("**** endMethod failed");
            }
            // Pops the method info pushed above, so the enclosing method becomes current again.
            compiler.popCurrentMethodInfo();
            logWriter.flush();
            cv.visitEnd();
            // The verification label names the checker's source line.
            com.weldelia.bytecode.ExpressionCompiler.verify(cw, new global::java.lang.StringBuilder().append("Item checker at line ").append(expression.getLineNumber()).ToString(), compiler.isDebugByteCode());
            return compiler.makeClass(cw, new global::java.lang.StringBuilder().append("gen.").append(className).ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(30)]
        public ItemCheckerCompiler()
        {
        }

        /// <summary>
        /// Compiles the base expression to a single item on the stack and emits the inline check on
        /// it, leaving that same item as the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 176, 103, 103, 103, 103, 103, 104, 109, 99, 132, 109, 102, 141, 104, 104, 109, 
            100, 136 })]
        [IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
        public override void compileToItem(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            net.sf.saxon.expr.ItemChecker itemChecker = (net.sf.saxon.expr.ItemChecker)expression;
            net.sf.saxon.expr.Expression baseExpression = itemChecker.getBaseExpression();
            compiler.compileToItem(baseExpression);
            com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            // When the base's cardinality allows zero, the item may be null, meaning an empty
            // result. The dup and ifNull then jump past the check and keep the null as the result,
            // so only a present item is tested.
            int num = net.sf.saxon.value.Cardinality.allowsZero(baseExpression.getCardinality()) ? 1 : 0;
            com.weldelia.bytecode.util.LabelInfo okLabel = null;
            if (num != 0)
            {
                okLabel = currentMethod.newLabel("ok");
                generator.dup();
                generator.ifNull(okLabel.label());
            }
            net.sf.saxon.type.ItemType requiredType = itemChecker.getRequiredType();
            net.sf.saxon.expr.parser.RoleLocator roleLocator = itemChecker.getRoleLocator();
            this.generateItemCheck(compiler, generator, requiredType, roleLocator, (global::javax.xml.transform.SourceLocator)expression);
            // This label follows the ok label set inside generateItemCheck, so both paths meet
            // with just the item on the stack.
            if ((object)okLabel != (object)null)
            {
                currentMethod.placeLabel(okLabel);
            }
        }

        /// <summary>
        /// Emits code that builds an instance of the generated checking iterator over the base
        /// expression's iterator and leaves it on the stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 8, 103, 107, 104, 99, 110, 136, 103, 118, 107, 102, 113, 104, 102, 127, 7 })]
        [IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
        public override void compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "ItemCheckerCompiler");
            // The generated class is cached per expression, so compiling the same checker again
            // reuses it instead of building a second class.
            global::java.lang.Class @object = compiler.getCompiledClass(expression);
            if ((object)@object == (object)null)
            {
                @object = this.generateItemCheckingIterator(compiler, (net.sf.saxon.expr.ItemChecker)expression);
                compiler.setCompiledClass(expression, @object);
            }
            // At runtime the code pushes the Class, creates an instance with newInstance, casts it
            // to OneToOneMappingIterator and duplicates it, so setSequence consumes one reference
            // and the other remains as the result.
            com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, (object)@object);
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Class>.Value, "newInstance", new global::java.lang.Class[0]);
            generator.checkClass(global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.iter.OneToOneMappingIterator>.Value);
            generator.dup();
            // Pushes the base iterator and then the current context as the two setSequence
            // arguments; setSequence returns void, which leaves the duplicated iterator on the
            // stack.
            compiler.compileToIterator(((net.sf.saxon.expr.ItemChecker)expression).getBaseExpression());
            com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            compiler.generateGetContext();
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.iter.OneToOneMappingIterator>.Value, "setSequence", new global::java.lang.Class[2] { global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value, global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value });
        }
    }
}
