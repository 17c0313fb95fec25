using System;

using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;

using com.weldelia.functions.hof;

using org.objectweb.asm;
using org.objectweb.asm.commons;

using Builder = org.objectweb.asm.commons.GeneratorAdapter;
using Type = org.objectweb.asm.Type;
using Label = org.objectweb.asm.Label;

using Generator = com.weldelia.ee.bytecode.util.Generator;

using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.map;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
    /// <summary>
    /// Compiler for the FunctionSequenceCoercer class, which converts a function by
    /// coercing the arguments and results of the function.
    /// </summary>
    public class FunctionSequenceCoercerCompiler : ToIteratorCompiler {

        /**
         * Generate the compiled version of the ItemMappingFunction for the coercion
         *
         * @param compiler     The expression compiler
         * @param expression   The expression to be compiled
         * @return the Java class that implements the coercer.
         * @throws CannotCompileException  If compilation is not feasible
         */
        private java.lang.Class generateMappingFunction(CompilerService compiler, Expression expression) {

            compiler.checkMaxClassesLimit();
            ClassWriter.__clinit();
            ClassWriter outerClassWriter = new ClassWriter(compiler.getFlags());
            ClassWriter cw = outerClassWriter;
            // Unlike the for-expression classes, this name carries no line number, only the unique
            // counter.
            string className = "gen_CompiledItemMappingFunction_" + CompilerService.getUniqueNumber();
            ClassVisitor classVisitor = compiler.makeAnnotatedTraceClassVisitor(cw, className);
            FunctionSequenceCoercer coercer = (FunctionSequenceCoercer)expression;

            classVisitor.visitSource(coercer.getLocation().getSystemId(), null);

            classVisitor.visit(Opcodes.__Fields.V1_5,Opcodes.__Fields.ACC_PUBLIC,className,null, "com/weldelia/ee/bytecode/map/CompiledItemMappingFunction",new string[0]);

            compiler.pushNewClassInfo(className,typeof(CompiledItemMappingFunction),outerClassWriter);

            Method constructor = Method.getMethod("void <init> ()");
            Generator g = new Generator(Opcodes.__Fields.ACC_PUBLIC, constructor, false, classVisitor);
            g.loadThis();
            g.invokeConstructor(Type.getType(typeof(CompiledItemMappingFunction)), constructor);
            g.returnValue();
            g.endMethod();

            // Generate code to process the items

            Method map = Method.getMethod("net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item)");
            g = new Generator(Opcodes.__Fields.ACC_PUBLIC, map, true, classVisitor);

            int contextLocal = g.newLocal(typeof(XPathContext));
            compiler.pushNewMethodInfo(g, false, contextLocal);
            visitLineNumber(compiler, g, coercer);

            g.loadArg(0);
            // The cast assumes every item reaching mapItem is a Function; any other item type
            // makes the cast fail at run time.
            g.checkCast(Type.getType(typeof(Function)));
            allocateStatic(compiler, coercer.getItemType());
            allocateStatic(compiler, coercer.getRole());
            // Argument order must match coerce(Function, SpecificFunctionType, RoleDiagnostic):
            // the item comes first, then the two statics.
            g.invokeStaticMethod(typeof(CoercedFunction),"coerce",new java.lang.Class[] { typeof(Function), typeof(SpecificFunctionType), typeof(RoleDiagnostic) });
            g.returnValue();
            g.endMethod();
            compiler.popCurrentMethodInfo();

            classVisitor.visitEnd();
            verify(outerClassWriter, "FunctionSequenceCoercer " + coercer.getLocation().getLineNumber(), compiler.isDebugByteCode());
            return compiler.makeClass(outerClassWriter, className);

        }

        /// <summary>
        /// Generate code to evaluate the expression as an ordinary Java expression,
        /// leaving the result in an Iterator on the stack.
        ///
        /// This will be needed principally for expressions that deliver a singleton result,
        /// and for expressions that iterate over a sequential result. For more complicated
        /// expressions there's a good chance that the compilation will not succeed, either
        /// because the expression can't be compiled, or because a subexpression can't
        /// be compiled.
        /// </summary>
        /// <param name="compiler">CompilerService used for current generation process</param>
        /// <param name="expression">Expression to be evaluated as a push</param>
        /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException">If this expression cannot be compiled</exception>
        public override void compileToIterator(CompilerService compiler, Expression expression) {
            Generator g = compiler.getCurrentGenerator();
            
            FunctionSequenceCoercer coercer = (FunctionSequenceCoercer)expression;

            Expression @base = coercer.getBaseExpression();

            // The coercion class is generated once per expression and then reused through the
            // compiler's cache.
            java.lang.Class clss = compiler.getCompiledClass(expression);
            if (clss == null) {
                clss = generateMappingFunction(compiler, coercer);
                compiler.setCompiledClass(expression, clss);
            }

            g.newInstance(typeof(ItemMappingIterator));
            g.dup();
            compiler.compileToIterator(@base);
            allocateStatic(compiler, clss);
            g.invokeInstanceMethod(typeof(java.lang.Class), "newInstance", new java.lang.Class[0]);
            g.checkCast(Type.getType(typeof(CompiledItemMappingFunction)));
            // True is passed because the result cardinality is unknown here, so this flag is set
            // the same way for every coercion.
            g.push(true);
            // can't do much yet, since we don't know anything about the result
            g.invokeConstructor(typeof(ItemMappingIterator), 
              new java.lang.Class[] { typeof(SequenceIterator), typeof(ItemMappingFunction), java.lang.Boolean.TYPE });
        }

        /// <summary>
        /// Generate code to evaluate the expression as an ordinary Java expression,
        /// leaving the value of the item reference on the stack.
        /// </summary>
        /// <param name="compiler">CompilerService used for current generation process</param>
        /// <param name="expression">Item to be converted to Java form</param>
        /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException">For example if the Expression is an ExternalObject
        /// (but these should be handled by another subclass)</exception>
        public override void compileToItem(CompilerService compiler, Expression expression) {
             Generator g = compiler.getCurrentGenerator();
             GeneratedMethodInfo mi = compiler.getCurrentMethod();
             LabelInfo endLabel = mi.newLabel("endCoercer");
             FunctionSequenceCoercer coercer = (FunctionSequenceCoercer)expression;
             Expression @base = coercer.getBaseExpression();

             // An empty base gives null, which skips the coercion and is left on the stack as the
             // empty result.
             compiler.compileToItem(@base);
             g.dup();
             g.ifNull(endLabel.label()); // nulls leave on the stack
             g.dup();
             LabelInfo isFunctionLab = mi.newLabel("isFunctionLab");
             // A non-function item falls through to raise XPTY0004, with a message built from the
             // role, the required type and the item's UType.
             g.ifInstance(typeof(Function), isFunctionLab);
             allocateStatic(compiler, coercer.getRole());
             // The swaps put the role, the required item type and the item in the order that
             // getUType and composeErrorMessage consume them.
             g.swap();
             allocateStatic(compiler, coercer.getItemType());
             g.swap();
             g.invokeStaticMethod(typeof(UType), "getUType", new java.lang.Class[] { typeof(Item) });
             g.invokeInstanceMethod(typeof(RoleDiagnostic),"composeErrorMessage",new java.lang.Class[] { typeof(ItemType), typeof(UType) });
             compiler.generateParameterizedDynamicError(MessageFromStack.getInstance(), "XPTY0004", expression.getLocation(), true);
             g.goTo(endLabel);

             mi.placeLabel(isFunctionLab);
             g.checkClass(typeof(Function));
            // Now construct: new CoercedFunction(Function function, SpecificFunctionType ft)
            g.newInstance(typeof(CoercedFunction));
            // dupX1 and swap turn "function, new object" into "object, object, function", so the
            // constructor receives the function and one reference stays as the result.
            g.dupX1();
            g.swap();
            allocateStatic(compiler, coercer.getItemType());
            g.invokeConstructor(typeof(CoercedFunction), new java.lang.Class[] { typeof(Function), typeof(SpecificFunctionType) });

             mi.placeLabel(endLabel);

        }
    }
}
