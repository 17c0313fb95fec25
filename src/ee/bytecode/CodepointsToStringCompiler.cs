/*
 * Emits bytecode for codepoints-to-string. The argument is compiled as an iterator and passed,
 * together with the configuration's valid-character checker, to the static
 * CodepointsToString.unicodeToString. The result is converted with toString only when the caller
 * needs a java.lang.String.
 */
using System;
using IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.z;

namespace com.weldelia.ee.bytecode {
    using Class = java.lang.Class;
    using JavaString = java.lang.String;
    public class CodepointsToStringCompiler : ToStringCompiler {
        public CodepointsToStringCompiler() {
        }

        public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty) {
            CodepointsToString sf = (CodepointsToString)expression;
            Expression arg = sf.getArguments()[0];
            Generator generator = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "CodepointsToString-Itr");
            compiler.compileToIterator(arg);
            // The checker is pushed as the IntPredicate second argument, after the iterator.
            allocateStatic(compiler, compiler.getConfiguration().getValidCharacterChecker());
            generator.invokeStaticMethod(ClassLiteral<CodepointsToString>.Value, "unicodeToString", new Class[] {ClassLiteral<SequenceIterator>.Value, ClassLiteral<java.util.function.IntPredicate>.Value});
            // For any other required class, unicodeToString's result is left on the stack
            // unchanged.
            if (requiredClass == ClassLiteral<JavaString>.Value) {
                generator.invokeInstanceMethod(ClassLiteral<java.lang.Object>.Value, "toString", new Class[0]);
            }
        }
    }
}
