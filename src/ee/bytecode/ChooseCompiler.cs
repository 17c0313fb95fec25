/*
 * Compiles a Choose expression, an ordered list of condition/action pairs, into bytecode in five
 * modes: iterator, item, boolean, primitive and push. Each method walks the branches in order. For
 * each branch it compiles the condition to a boolean and, when that is false, jumps to a
 * per-branch notTrue label placed after the action. Otherwise it compiles the action in the same
 * mode and jumps to one shared endChoose label. A final branch whose condition is the literal true
 * gets no test and turns off the fallback. In the other modes, a mode-specific default is emitted
 * for the case where no branch matches.
 */
namespace com.weldelia.ee.bytecode {
    public class ChooseCompiler : ToIteratorCompiler {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)13)]
        public ChooseCompiler() {
        }
        /// <summary>
        /// Emits code that leaves one iterator on the stack. It comes from the first branch whose
        /// condition holds, or is the empty iterator when none holds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)167, (byte)103, (byte)103, (byte)103, (byte)107, (byte)
            108, (byte)99, (byte)112, (byte)106, (byte)99, (byte)118, (byte)133, (byte)127, (byte)4, (byte)104,
            (byte)146, (byte)127, (byte)7, (byte)110, (byte)103, (byte)100, (byte)104, (byte)121, (byte)255, (byte)7,
            (byte)48, (byte)235, (byte)83, (byte)100, (byte)150, (byte)105 })]
        public override void compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            // The caller must pass a Choose; any other expression fails this cast with an
            // exception.
            net.sf.saxon.expr.instruct.Choose choose = (net.sf.saxon.expr.instruct.Choose)(object)expression;
            com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            int i;
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ChooseCompiler-Itr");
            // One label serves every branch. It is placed only after the loop, so every matched
            // branch jumps forward to the same exit point.
            com.weldelia.ee.bytecode.util.LabelInfo endChoose = currentMethod.newLabel("endChoose");
            // Stays 1 unless the last condition is the literal true, in which case some branch
            // always matches and no default is needed.
            int needsFallback = 1;
            i = 0;
            while (true) {
                if ((i >= choose.size())) {
                    break;
                }
                net.sf.saxon.expr.Expression condition = choose.getCondition(i);
                com.weldelia.ee.bytecode.util.LabelInfo notTrue = null;
                // Example: with three branches whose third condition is the literal true, i=2
                // takes this path, so the third action runs untested whenever the first two
                // conditions fail.
                if (((i == (choose.size() - 1))
                            && net.sf.saxon.expr.Literal.hasEffectiveBooleanValue(condition, true))) {
                    needsFallback = 0;
                }
                else {
                    // The branch index is part of the label name, giving distinct labels such as
                    // notTrue0 and notTrue1 within one generated method.
                    notTrue = currentMethod.newLabel(new java.lang.StringBuilder().append("notTrue")
                                    .append(i).toString());
                    compiler.compileToBoolean(condition);
                    // With EQ the branch is taken when the
                    // condition compiled to 0 (false).
                    generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTrue.label());
                }
                ExpressionCompiler.visitAnnotation(compiler, new java.lang.StringBuilder().append("when ")
                                .append(condition.toString()).toString());
                // The action is compiled in iterator mode too, so a matched branch leaves an
                // iterator on the stack before jumping to endChoose.
                compiler.compileToIterator(choose.getAction(i));
                generator.goTo(endChoose);
                // notTrue is null only for an untested final branch, which has no false path to
                // place.
                if ((null != notTrue)) {
                    currentMethod.placeLabel(notTrue);
                    // Ties the false path to the condition's source line, so code reached after a
                    // failed test maps back to that condition.
                    generator.visitLineNumber(condition.getLocation().getLineNumber(), notTrue.label());
                    ExpressionCompiler.visitAnnotation(compiler, new java.lang.StringBuilder().append("when not ")
                                    .append(condition.toString()).toString());
                }
                i = (i + 1);
            }
            if ((0 != needsFallback)) {
                // When no branch matched, the EmptyIterator singleton is pushed, so the stack
                // holds an iterator at endChoose whichever path reached it.
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
            }
            currentMethod.placeLabel(endChoose);
        }

        /// <summary>
        /// Same branch structure as compileToIterator, but the actions are compiled to a single
        /// item and null is used as the no-match result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)8, (byte)103, (byte)103, (byte)103, (byte)107, (byte)108, (byte)99, (byte)112, (byte)106, (byte)
            99, (byte)118, (byte)133, (byte)127, (byte)4, (byte)104, (byte)136, (byte)110, (byte)112, (byte)135, (byte)
            100, (byte)232, (byte)49, (byte)235, (byte)82, (byte)100, (byte)134, (byte)105 })]
        public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.instruct.Choose choose = (net.sf.saxon.expr.instruct.Choose)(object)expression;
            com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            int i;
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ChooseCompiler-Item");
            com.weldelia.ee.bytecode.util.LabelInfo endChoose = currentMethod.newLabel("endChoose");
            int needsFallback = 1;
            i = 0;
            while (true) {
                if ((i >= choose.size())) {
                    break;
                }
                net.sf.saxon.expr.Expression condition = choose.getCondition(i);
                com.weldelia.ee.bytecode.util.LabelInfo notTrue = null;
                if (((i == (choose.size() - 1))
                            && net.sf.saxon.expr.Literal.hasEffectiveBooleanValue(condition, true))) {
                    needsFallback = 0;
                }
                else {
                    notTrue = currentMethod.newLabel(new java.lang.StringBuilder().append("notTrue")
                                    .append(i).toString());
                    compiler.compileToBoolean(condition);
                    // Jumps to this branch's notTrue label when the compiled condition is false.
                    generator.ifFalse(notTrue);
                }
                compiler.compileToItem(choose.getAction(i));
                // The jump is left out only when this is the last branch and it is untested,
                // because endChoose then follows directly. Example: with size 3 and a literal-true
                // last condition, i=2 emits no goTo. If the last branch is tested, the jump is
                // still needed to skip the pushNull below.
                if (((i != (choose.size() - 1))
                            || (0 != needsFallback))) {
                    generator.goTo(endChoose);
                }
                if ((null != notTrue)) {
                    currentMethod.placeLabel(notTrue);
                }
                i = (i + 1);
            }
            if ((0 != needsFallback)) {
                // Pushes null as the item result when no branch matched, so every path reaches
                // endChoose with one value on the stack.
                generator.pushNull();
            }
            currentMethod.placeLabel(endChoose);
        }

        /// <summary>
        /// Leaves a boolean on the stack: the boolean form of the first matching action, or false
        /// when none matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)40, (byte)103, (byte)103, (byte)103, (byte)107, (byte)108, (byte)99, (byte)112, (byte)106, (byte)
            99, (byte)118, (byte)133, (byte)127, (byte)4, (byte)104, (byte)146, (byte)110, (byte)103, (byte)100, (byte)
            232, (byte)51, (byte)235, (byte)80, (byte)100, (byte)135, (byte)105 })]
        public override void compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.instruct.Choose choose = (net.sf.saxon.expr.instruct.Choose)(object)expression;
            com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            int i;
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ChooseCompiler-Boolean");
            com.weldelia.ee.bytecode.util.LabelInfo endChoose = currentMethod.newLabel("endChoose");
            int needsFallback = 1;
            i = 0;
            while (true) {
                if ((i >= choose.size())) {
                    break;
                }
                net.sf.saxon.expr.Expression condition = choose.getCondition(i);
                com.weldelia.ee.bytecode.util.LabelInfo notTrue = null;
                if (((i == (choose.size() - 1))
                            && net.sf.saxon.expr.Literal.hasEffectiveBooleanValue(condition, true))) {
                    needsFallback = 0;
                }
                else {
                    notTrue = currentMethod.newLabel(new java.lang.StringBuilder().append("notTrue")
                                    .append(i).toString());
                    compiler.compileToBoolean(condition);
                    generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTrue.label());
                }
                // The action is compiled straight to a boolean, so a matched branch leaves its own
                // truth value rather than an item.
                compiler.compileToBoolean(choose.getAction(i));
                generator.goTo(endChoose);
                if ((null != notTrue)) {
                    currentMethod.placeLabel(notTrue);
                }
                i = (i + 1);
            }
            if ((0 != needsFallback)) {
                // False matches the XPath rule that an empty sequence has effective boolean value
                // false.
                generator.push(false);
            }
            currentMethod.placeLabel(endChoose);
        }

        /// <summary>
        /// Leaves a primitive of requiredClass on the stack. Both the actions and the no-match case
        /// follow the caller's onEmpty strategy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)71, (byte)103, (byte)103, (byte)103, (byte)107, (byte)108, (byte)99, (byte)112, (byte)106, (byte)
            99, (byte)118, (byte)133, (byte)127, (byte)4, (byte)104, (byte)146, (byte)113, (byte)103, (byte)100, (byte)
            232, (byte)51, (byte)235, (byte)80, (byte)100, (byte)136, (byte)105 })]
        public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty) {
            net.sf.saxon.expr.instruct.Choose choose = (net.sf.saxon.expr.instruct.Choose)(object)expression;
            com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            int i;
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ChooseCompiler-Boolean");
            com.weldelia.ee.bytecode.util.LabelInfo endChoose = currentMethod.newLabel("endChoose");
            int needsFallback = 1;
            i = 0;
            while (true) {
                if ((i >= choose.size())) {
                    break;
                }
                net.sf.saxon.expr.Expression condition = choose.getCondition(i);
                com.weldelia.ee.bytecode.util.LabelInfo notTrue = null;
                if (((i == (choose.size() - 1))
                            && net.sf.saxon.expr.Literal.hasEffectiveBooleanValue(condition, true))) {
                    needsFallback = 0;
                }
                else {
                    notTrue = currentMethod.newLabel(new java.lang.StringBuilder().append("notTrue")
                                    .append(i).toString());
                    compiler.compileToBoolean(condition);
                    generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTrue.label());
                }
                // The same requiredClass and onEmpty are handed to each action, so an empty action
                // result is handled exactly as in the no-match case.
                compiler.compileToPrimitive(choose.getAction(i), requiredClass, onEmpty);
                generator.goTo(endChoose);
                if ((null != notTrue)) {
                    currentMethod.placeLabel(notTrue);
                }
                i = (i + 1);
            }
            if ((0 != needsFallback)) {
                // Delegates the no-match case to the caller's OnEmpty object rather than pushing a
                // fixed default.
                onEmpty.generate(generator);
            }
            currentMethod.placeLabel(endChoose);
        }

        /// <summary>
        /// Push-mode version of the same branch chain. It has no fallback: when no condition holds,
        /// control reaches endChoose without running any action.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)101, (byte)103, (byte)103, (byte)103, (byte)107, (byte)108, (byte)112, (byte)106, (byte)99, 
            (byte)184, (byte)127, (byte)4, (byte)104, (byte)146, (byte)110, (byte)103, (byte)100, (byte)232, (byte)51, 
            (byte)235, (byte)80, (byte)105 })]
        public override void compileToPush(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.instruct.Choose choose = (net.sf.saxon.expr.instruct.Choose)(object)expression;
            com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            int i;
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "ChooseCompiler-Push");
            com.weldelia.ee.bytecode.util.LabelInfo endChoose = currentMethod.newLabel("endChoose");
            i = 0;
            while ((i < choose.size())) {
                net.sf.saxon.expr.Expression condition = choose.getCondition(i);
                com.weldelia.ee.bytecode.util.LabelInfo notTrue = null;
                // The inverse of the other methods' test: a condition check is emitted unless this
                // is the last branch and its condition is the literal true.
                if (((i != (choose.size() - 1))
                            || !net.sf.saxon.expr.Literal.hasEffectiveBooleanValue(condition, true))) {
                    notTrue = currentMethod.newLabel(new java.lang.StringBuilder().append("notTrue")
                                    .append(i).toString());
                    compiler.compileToBoolean(condition);
                    generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTrue.label());
                }
                compiler.compileToPush(choose.getAction(i));
                generator.goTo(endChoose);
                if ((null != notTrue)) {
                    currentMethod.placeLabel(notTrue);
                }
                i = (i + 1);
            }
            // No default is emitted before the label, because push mode leaves no result value
            // whose stack height would have to match across paths.
            currentMethod.placeLabel(endChoose);
        }
    }
}
