/*
 * Generates bytecode for a switch expression in three forms: a single item, an iterator, or push
 * output. Each public entry point forwards to compileGeneric with a mode code of 1, 2 or 4. That
 * code picks the annotation suffix, the method called on the matched case, and the form in which
 * the otherwise branch is compiled. The generated code computes the subject's comparison key and
 * looks it up in a statically allocated map whose values are case expressions precompiled by
 * compileMap. It falls through to the otherwise branch when the subject is empty or no case
 * matches.
 */
using System;
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using ikvm.runtime;
using ikvm.@internal;
using java.util;
using net.sf.saxon.lib;
using net.sf.saxon.value;
using com.weldelia.bytecode.util;
using com.weldelia.expr;

namespace com.weldelia.bytecode {
	public class SwitchExpressionCompiler : ToIteratorCompiler {

        [LineNumberTable(18), MethodImpl(MethodImplOptions.NoInlining)]
        public SwitchExpressionCompiler() {
        }

        [LineNumberTable(new byte[] {
	159, 164, 105
	}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override  void compileToItem(CompilerService compiler, Expression expression)
        {
            // Mode 1 is the single-item form; compileGeneric then calls evaluateItem on the
            // matched case and compiles the otherwise branch with compileToItem.
            this.compileGeneric(compiler, expression, 1);
        }

        [LineNumberTable(new byte[] {
	92, 108, 127, 4, 127, 24, 99, 150, 110, 101
	}), MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lcom/weldelia/bytecode/util/CompilerService;Ljava/util/Map<Ljava/lang/Object;Lnet/sf/saxon/expr/Expression;>;I)Ljava/util/Map<Ljava/lang/Object;Lnet/sf/saxon/expr/Expression;>;")]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public virtual Map compileMap(CompilerService compiler, Map @in, int evaluationMode)
        {
            // Keys are copied unchanged, so the returned map is looked up with the same comparison
            // keys as the case map it was built from.
            HashMap result = new HashMap(@in.size());
            Iterator e = @in.entrySet().iterator();
            
            for (; e.hasNext(); )
            {
                Map.Entry entry = (Map.Entry) e.next();
				// Each case is compiled in the caller's evaluation mode and named from its key, so
				// a key of 3 yields the name case3.
				CompiledExpression compiledCase = compiler.compileToByteCode((Expression)entry.getValue(), "case" + (object) entry.getKey(), evaluationMode);
				// A case that cannot be compiled aborts the whole switch, and the exception
				// carries that uncompiled case expression.
				if (compiledCase == null)
                {
                    Expression sure = (Expression) entry.getValue();
                    throw new CannotCompileException(sure);
                }

                result.put(entry.getKey(), compiledCase);
            }
            
            return result;
        }

        [LineNumberTable(new byte[] {
	159, 174, 105
	}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            // Mode 2 makes compileGeneric call iterate on the matched case and compile the
            // otherwise branch with compileToIterator.
            this.compileGeneric(compiler, expression, 2);
        }

        [LineNumberTable(new byte[] {
	159, 169, 105
	}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            // Mode 4 makes compileGeneric call process on the matched case and compile the
            // otherwise branch with compileToPush.
            this.compileGeneric(compiler, expression, 4);
        }

        [LineNumberTable(new byte[] {
	159, 186, 135, 103, 135, 102, 154, 102, 130, 102, 130, 198, 127, 1, 104, 109,
	109, 237, 71, 104, 136, 110, 109, 102, 109, 102, 104, 232, 75, 107, 103, 108,
	102, 255, 15, 69, 116, 102, 126, 102, 109, 102, 136, 104, 107, 102, 154, 159,
	1, 159, 1, 190, 136, 104, 154, 142, 142, 172, 104
	}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        private void compileGeneric(CompilerService compiler, Expression expression, int evaluationMode)
        {
            SwitchExpression switchExpression = (SwitchExpression) expression;
            Generator g = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            // Stays empty for any mode other than 1, 2 or 4, and is used only to label the
            // annotation.
            string mode = "";
            switch (evaluationMode)
            {
                case 1:
                    mode = "Item";
                    break;
                case 2:
                    mode = "Itr";
                    break;
                case 4:
                    mode = "Push";
                    break;
            }
            visitAnnotation(compiler, "SwitchExpressionCompiler-" + mode);
            visitLineNumber(compiler, g, expression);
            LabelInfo doneLabel = methodInfo.newLabel("SwitchDone");
            LabelInfo otherwiseLabel = methodInfo.newLabel("SwitchOtherwise");
            LabelInfo foundCaseLabel = methodInfo.newLabel("SwitchFoundCase");
            Expression subject = switchExpression.getSubjectExpression();
            // Leaves the subject's value on the operand stack, where the following steps up to the
            // map lookup consume it.
            compiler.compileToItem(subject);
            // When the subject may be empty, a null on the stack is popped and control jumps to
            // the otherwise branch, matching the interpreter's null check. The pop leaves the
            // stack empty on every path into that branch.
            if (Cardinality.allowsZero(subject.getCardinality()))
            {
                LabelInfo notNullLabel = methodInfo.newLabel("SwitchNotNull");
                g.dup();
                g.ifNonNull(notNullLabel.label());
                g.pop();
                g.goTo(otherwiseLabel);
                methodInfo.placeLabel(notNullLabel);
            }
            // Builds the same call the interpreter makes, value.getXPathComparable(false,
            // collation, context), with the collation held in a static field.
            g.checkClass(ClassLiteral<AtomicValue>.Value);
            g.push(false);
            allocateStatic(compiler, switchExpression.getCollation());
            compiler.generateGetContext();
            g.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getXPathComparable", new java.lang.Class[] {
                                java.lang.Boolean.TYPE,
                                ClassLiteral<StringCollator>.Value,
                                ClassLiteral<XPathContext>.Value
                            });
            // The map is pushed after the key, so swap reorders the stack to map then key, as
            // Map.get needs.
            allocateStatic(compiler, compileMap(compiler, switchExpression.getCaseMap(), evaluationMode));
            g.swap();
            g.invokeInstanceMethod(ClassLiteral<Map>.Value, "get", new java.lang.Class[] {
                                ClassLiteral<object>.Value
                            });
            // A null from the lookup means no case matched; it is dropped before joining the
            // otherwise branch, as with an empty subject.
            g.dup();
            g.ifNonNull(foundCaseLabel.label());
            g.pop();
            g.goTo(otherwiseLabel);
            methodInfo.placeLabel(foundCaseLabel);
            // The found value is cast to Expression and invoked with the current context; the mode
            // picks evaluateItem, iterate or process.
            g.checkClass(ClassLiteral<Expression>.Value);
            compiler.generateGetContext();
            switch (evaluationMode)
            {
                case 1:
                    g.invokeInstanceMethod(ClassLiteral<Expression>.Value, "evaluateItem", new java.lang.Class[] {
                                ClassLiteral<XPathContext>.Value
                            });
                    break;
                case 2:
                    g.invokeInstanceMethod(ClassLiteral<Expression>.Value, "iterate", new java.lang.Class[] {
                                ClassLiteral<XPathContext>.Value
                            });
                    break;
                case 4:
                    g.invokeInstanceMethod(ClassLiteral<Expression>.Value, "process", new java.lang.Class[] {
                                ClassLiteral<XPathContext>.Value
                            });
                    break;
            }
            // Skips the otherwise code, so only the matched branch's result reaches doneLabel.
            g.goTo(doneLabel);
            methodInfo.placeLabel(otherwiseLabel);
            // The otherwise expression is compiled inline in the same form as the switch, so both
            // paths into doneLabel leave the same kind of result.
            switch (evaluationMode)
            {
                case 1:
                    compiler.compileToItem(switchExpression.getOtherwiseExpression());
                    break;
                case 2:
                    compiler.compileToIterator(switchExpression.getOtherwiseExpression());
                    break;
                case 4:
                    compiler.compileToPush(switchExpression.getOtherwiseExpression());
                    break;
            }
            methodInfo.placeLabel(doneLabel);
        }
	}
}
