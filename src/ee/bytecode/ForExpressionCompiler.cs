/*
 * Turns a for-expression into JVM bytecode through the compiler service, either as an inline loop
 * or as an iterator over mapped items. The push form walks the input sequence's iterator in a
 * loop. It binds each item to the expression's local slot in the XPathContext before emitting the
 * action's push code. The iterator form handles an input of at most one item inline. Otherwise it
 * builds a MappingIterator or ItemMappingIterator over the input, with a generated mapping-action
 * class that the compiler caches per expression. While a generated class's method is being built,
 * its method info is current on the compiler, so nested compile calls emit code into that method.
 */
using System;

using net.sf.saxon.tree.iter;
using net.sf.saxon.expr;
using net.sf.saxon.om;

using org.objectweb.asm;
using org.objectweb.asm.commons;

using Label = org.objectweb.asm.Label;
using Type = org.objectweb.asm.Type;

using Generator = com.weldelia.ee.bytecode.util.Generator;

using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.map;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
    /// <summary>
    /// Compile a ForExpression to bytecode.
    /// </summary>
    public class ForExpressionCompiler : ToIteratorCompiler {

        /// <summary>
        /// Generates a class which implements SequenceMappingAction
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        /// <exception cref="CannotCompileException"></exception>
        public static java.lang.Class generateSequenceMappingAction(CompilerService compiler,
                                           ForExpression expression, Expression action, int slotNumber) {
            compiler.checkMaxClassesLimit();
            ClassWriter.__clinit();
            ClassWriter outerClassWriter = new ClassWriter(compiler.getFlags());
            ClassWriter cw = outerClassWriter;
            // The name combines the source line with a unique number from CompilerService, so two
            // for-expressions on the same line still get distinct class names; a line number of -1
            // would appear here as "line-1".
            string className = "gen_ForSequenceMappingAction_line" + expression.getLocation().getLineNumber() + "_" + CompilerService.getUniqueNumber();

            ClassVisitor classVisitor = compiler.makeAnnotatedTraceClassVisitor(cw, className);

            classVisitor.visitSource(expression.getLocation().getSystemId(), null);

            // The generated class is public and has ForSequenceMappingAction as its superclass
            // with no extra interfaces; the slash-separated internal name names the same type used
            // in pushNewClassInfo and in the constructor call below.
            classVisitor.visit(Opcodes.__Fields.V1_5,Opcodes.__Fields.ACC_PUBLIC,className,null, "com/weldelia/ee/bytecode/map/ForSequenceMappingAction",new string[0]);

            compiler.pushNewClassInfo(className,typeof(ForSequenceMappingAction),outerClassWriter);

            // The constructor only calls the superclass no-argument constructor; the instance gets
            // its context later, when compileToIterator calls setContext right after creating it.
            Method constructor = Method.getMethod("void <init> ()");
            Generator g = new Generator(Opcodes.__Fields.ACC_PUBLIC, constructor, false, classVisitor);
            g.loadThis();
            g.invokeConstructor(Type.getType(typeof(ForSequenceMappingAction)), constructor);
            g.returnValue();
            g.endMethod();

            // Generate code to process the items

            Method map = Method.getMethod("net.sf.saxon.om.SequenceIterator map(net.sf.saxon.om.Item)");
            // A fresh Generator replaces the constructor's one; the map method takes one Item and
            // must return a SequenceIterator.
            g = new Generator(Opcodes.__Fields.ACC_PUBLIC, map, true, classVisitor);

            int contextLocal = g.newLocal(typeof(XPathContext));
            // The method info is pushed with the local just reserved for the XPathContext, and it
            // stays current until it is popped after endMethod, so the action compiled below is
            // emitted into this map method.
            compiler.pushNewMethodInfo(g, false, contextLocal);
            visitLineNumber(compiler, g, expression);
            g.loadThis();
            // The inherited context field is on the stack when initNewMethod runs, so the context
            // used by the action's code comes from this instance rather than from an argument.
            g.getField(Type.getType(typeof(ForSequenceMappingAction)),"context", Type.getType(typeof(XPathContext)));
            compiler.initNewMethod(g, false);

            // Storing the incoming item into the for-variable's slot before the action runs
            // rebinds the variable on every call of map.
            g.loadLocal(contextLocal);
            g.push(slotNumber);
            g.loadArg(0);
            g.invokeInstanceMethod(typeof(XPathContext),"setLocalVariable",new java.lang.Class[] { java.lang.Integer.TYPE, typeof(Sequence) });

            // The action is compiled as an iterator, and that iterator is the SequenceIterator
            // that map returns.
            compiler.compileToIterator(action);

            g.returnValue();
            g.endMethod();
            // Popping after endMethod makes the enclosing method current again, which
            // compileToIterator needs for the code it emits after this class is built.
            compiler.popCurrentMethodInfo();

            classVisitor.visitEnd();
            verify(outerClassWriter, "For expression at line " + expression.getLocation().getLineNumber(), compiler.isDebugByteCode());
            return compiler.makeClass(outerClassWriter, className);

        }

        /// <summary>
        /// Generates a class which implements ItemMappingAction
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        /// <exception cref="CannotCompileException"></exception>
        private java.lang.Class generateItemMappingAction(CompilerService compiler,
                                           ForExpression expression, Expression action, int slotNumber) {
            compiler.checkMaxClassesLimit();
            ClassWriter.__clinit();
            ClassWriter outerClassWriter = new ClassWriter(compiler.getFlags());
            ClassWriter cw = outerClassWriter;
            // Here a line number of zero or below is written as 0, so an expression without a
            // known line gives "gen_ForItemMappingAction_line0_" followed by the unique number.
            string className = "gen_ForItemMappingAction_line" + (expression.getLocation().getLineNumber() <= 0 ? 0 : expression.getLocation().getLineNumber()) + "_" + CompilerService.getUniqueNumber();

            ClassVisitor classVisitor = compiler.makeAnnotatedTraceClassVisitor(cw, className);
            classVisitor.visitSource(expression.getLocation().getSystemId(), null);

            classVisitor.visit(Opcodes.__Fields.V1_5,Opcodes.__Fields.ACC_PUBLIC,className,null, "com/weldelia/ee/bytecode/map/ForItemMappingAction",new string[0]);

            compiler.pushNewClassInfo(className,typeof(ForItemMappingAction),outerClassWriter);

            Method constructor = Method.getMethod("void <init> ()");
            Generator g = new Generator(Opcodes.__Fields.ACC_PUBLIC, constructor, false, classVisitor);
            g.loadThis();
            g.invokeConstructor(Type.getType(typeof(ForItemMappingAction)), constructor);
            g.returnValue();
            g.endMethod();

            // Generate code to process the items

            Method map = Method.getMethod("net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item)");
            g = new Generator(Opcodes.__Fields.ACC_PUBLIC, map, true, classVisitor);

            int contextLocal = g.newLocal(typeof(XPathContext));
            compiler.pushNewMethodInfo(g, false, contextLocal);
            GeneratedMethodInfo mi = compiler.getCurrentMethod();

            visitLineNumber(compiler, g, expression);

            // When the item argument is null a message is shown and control then falls through to
            // itemNotNull, so the rest of mapItem runs in both cases.
            LabelInfo itemNotNullLabel = mi.newLabel("itemNotNull");
            g.loadArg(0);
            g.ifNonNull(itemNotNullLabel.label());
            g.showMessage(compiler, "Item is null");
            mi.placeLabel(itemNotNullLabel);

            g.showObjectVariable(compiler, "itemArg", 0);

            g.loadThis();
            g.getField(Type.getType(typeof(ForItemMappingAction)),"context", Type.getType(typeof(XPathContext)));
            compiler.initNewMethod(g, false);

            g.loadLocal(contextLocal);
            g.push(slotNumber);
            g.loadArg(0);
            g.invokeInstanceMethod(typeof(XPathContext),"setLocalVariable",new java.lang.Class[] { java.lang.Integer.TYPE, typeof(Sequence) });

            // The action is compiled to a single item, which mapItem returns; compileToIterator
            // only generates this class when the action allows at most one item.
            compiler.compileToItem(action);

            g.showMessage(compiler, "Returning");

            g.returnValue();
            g.endMethod();
            compiler.popCurrentMethodInfo();

            classVisitor.visitEnd();
            verify(outerClassWriter, "For expression at line " + expression.getLocation().getLineNumber(), compiler.isDebugByteCode());
            return compiler.makeClass(outerClassWriter, className);

        }

        /// <summary>
        /// Generate code to evaluate the expression as an ordinary Java expression,
        /// leaving the result on the stack (most cases)
        /// </summary>
        /// <param name="compiler">CompilerService used for current generation process</param>
        /// <param name="expression">Expression to be evaluated as a push</param>
        /// <exception cref="CannotCompileException">If this expression cannot be compiled</exception>
        public override void compileToPush(CompilerService compiler, Expression expression) {

            Expression forSequence = ((ForExpression) expression).getSequence();
            Expression forAction = ((ForExpression) expression).getAction();
            // The slot number is the index in the XPathContext's local variables that the action
            // reads the for-variable from.
            int slot = ((ForExpression)expression).getLocalSlotNumber();

            Generator g = compiler.getCurrentGenerator();
            GeneratedMethodInfo mi = compiler.getCurrentMethod();

            visitAnnotation(compiler, "ForExpression-push");

            compiler.compileToIterator(forSequence);

            // The iterator lives in a method local rather than on the operand stack, because each
            // pass of the loop reloads it and the action's push code runs between passes.
            int iterLocal = mi.allocateLocal(typeof(SequenceIterator));
            g.storeLocal(iterLocal);

            LabelInfo whileLabel = mi.newLabel("doneFor");
            // loopFor is placed before the call to next, so every jump back fetches the following
            // item.
            LabelInfo beginLoop = mi.placeNewLabel("loopFor");
            g.loadLocal(iterLocal);
            g.invokeInstanceMethod(typeof(SequenceIterator), "next", new java.lang.Class[0]);
            // The dup keeps one copy for the null test; when next returns null, the other copy is
            // carried to doneFor and popped there.
            g.dup();
            g.ifNull(whileLabel.label());

            // Stack trace: [item], then the context gives [item, ctx], swap gives [ctx, item], the
            // slot gives [ctx, item, slot], and swap gives [ctx, slot, item], the argument order
            // of setLocalVariable(int, Sequence).
            compiler.generateGetContext();
            g.swap();
            g.push(slot);
            g.swap();
            g.invokeInstanceMethod(typeof(XPathContext),"setLocalVariable",new java.lang.Class[] { java.lang.Integer.TYPE, typeof(Sequence) });

            // The action's push code runs once per item with the variable bound to that item.
            compiler.compileToPush(forAction);

            g.goTo(beginLoop);

            mi.placeLabel(whileLabel);
            // Discard the null - can't just dup and compare because there might also be a counter active
            g.pop();
            // Releasing the local after the loop lets later code in the same method reuse it.
            mi.releaseLocal(iterLocal);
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
        /// <exception cref="CannotCompileException">If this expression cannot be compiled</exception>
        public override void compileToIterator(CompilerService compiler, Expression expression) {

            Expression forSequence = ((ForExpression) expression).getSequence();
            Expression forAction = ((ForExpression) expression).getAction();
            Generator g = compiler.getCurrentGenerator();
            GeneratedMethodInfo mi = compiler.getCurrentMethod();

            visitAnnotation(compiler, "Forexpression-itr");

            // If expr1's cardinality lacks ALLOWS_MANY, for example an optional item, the inline
            // path is taken and no mapping class is generated.
            if ((forSequence.getCardinality() & StaticProperty.ALLOWS_MANY) == 0) {
                // for x := expr1 return expr2, where expr1 returns at most one item....
                compiler.compileToItem(forSequence);
                g.dup();
                LabelInfo nullLabel = mi.newLabel("nullLabel");
                LabelInfo endLabel = mi.newLabel("endLabel");
                // A null item stands for an empty input; both branches meet at endLabel with
                // exactly one iterator on the stack, either the action's iterator or the static
                // empty iterator.
                g.ifNull(nullLabel.label());
                compiler.generateGetContext();
                g.swap();
                int slot = ((ForExpression)expression).getLocalSlotNumber();
                g.push(slot);
                g.swap();
                g.invokeInstanceMethod(typeof(XPathContext),"setLocalVariable",new java.lang.Class[] { java.lang.Integer.TYPE, typeof(Sequence) });
                compiler.compileToIterator(forAction);
                g.goTo(endLabel);

                mi.placeLabel(nullLabel);
                // Discards the null copy left by the dup before the empty iterator is pushed.
                g.pop();
                allocateStatic(compiler, EmptyIterator.emptyIterator());

                mi.placeLabel(endLabel);
            } else if ((forAction.getCardinality() & StaticProperty.ALLOWS_MANY) != 0) {
                // newInstance plus dup leaves a reference to the uninitialised iterator below the
                // constructor arguments, so one MappingIterator remains on the stack after
                // invokeConstructor.
                g.newInstance(typeof(MappingIterator));
                g.dup();
                compiler.compileToIterator(forSequence);
                // The generated class is cached per expression, so compiling the same expression
                // again reuses it instead of generating another class.
                java.lang.Class clss = compiler.getCompiledClass(expression);
                if (clss == null) {
                    int slotNumber = ((ForExpression)expression).getLocalSlotNumber();
                    clss = generateSequenceMappingAction(compiler, (ForExpression) expression, forAction, slotNumber);
                    compiler.setCompiledClass(expression, clss);
                }
                allocateStatic(compiler, clss);
                // The Class object is loaded as a static and instantiated by reflection through
                // Class.newInstance, which runs the generated public no-argument constructor.
                g.invokeInstanceMethod(typeof(java.lang.Class), "newInstance", new java.lang.Class[0]);
                g.checkClass(typeof(ForSequenceMappingAction));
                // The dup keeps the action on the stack as the constructor argument while
                // setContext consumes the other copy together with the current context.
                g.dup();
                compiler.generateGetContext();
                g.invokeInstanceMethod(typeof(ForSequenceMappingAction), "setContext", new java.lang.Class[] { typeof(XPathContext) });
                g.invokeConstructor(typeof(MappingIterator),
                        new java.lang.Class[] { typeof(SequenceIterator), typeof(MappingFunction) });
            } else {
                g.newInstance(typeof(ItemMappingIterator));
                g.dup();
                compiler.compileToIterator(forSequence);
                // As in the many-item branch, the item mapping class is generated once per
                // expression and then fetched from the compiler's cache.
                java.lang.Class clss = compiler.getCompiledClass(expression);
                if (clss == null) { 
                    int slotNumber = ((ForExpression)expression).getLocalSlotNumber();
                    clss = generateItemMappingAction(compiler, (ForExpression) expression, forAction, slotNumber);
                    compiler.setCompiledClass(expression, clss);
                }
                allocateStatic(compiler, clss);
                g.invokeInstanceMethod(typeof(java.lang.Class), "newInstance", new java.lang.Class[0]);
                g.checkClass(typeof(ForItemMappingAction));
                g.dup();
                compiler.generateGetContext();
                g.invokeInstanceMethod(typeof(ForItemMappingAction), "setContext", new java.lang.Class[] { typeof(XPathContext) });
                // Pushes true when the action's cardinality lacks ALLOWS_ZERO: an exactly-one
                // action pushes true, an optional action pushes false.
                g.push((forAction.getCardinality() & StaticProperty.ALLOWS_ZERO) == 0);
                g.invokeConstructor(typeof(ItemMappingIterator),
                        new java.lang.Class[] { typeof(SequenceIterator), typeof(ItemMappingFunction), java.lang.Boolean.TYPE });
            }
        }

     }
}
