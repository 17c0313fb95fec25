/*
 * Generates bytecode for a literal expression in whichever form the caller asks for: a single
 * item, an unboxed Java value, an iterator, a boolean, or a push of each item to the current
 * receiver. Each method reads the literal's value at compile time and picks an instruction
 * sequence by the kind of that value, leaving the result on the operand stack or, for push,
 * writing it out. Values with no cheaper form are stored with allocateStatic and reloaded at run
 * time. compileToPrimitive and compileToIterator fall back on compileToItem for some values.
 */
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode {
    public class LiteralCompiler : ExpressionCompiler {
        public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            Generator generator = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "LiteralCompiler-item");
            visitLineNumber(compiler, generator, expression);
            net.sf.saxon.om.Item item;
            try {
                // asItem throws XPathException when the value holds more than one item, and that
                // is reported as CannotCompileException; a null result is pushed as null below.
                item = net.sf.saxon.om.SequenceTool.asItem(((net.sf.saxon.expr.Literal)expression).getValue());
            } catch (net.sf.saxon.trans.XPathException) {
                throw new CannotCompileException(expression, "compileItem on non-singleton");
            }
            if (item == null) {
                generator.pushNull();
            } else if (item is net.sf.saxon.value.AtomicValue) {
                // Dispatch is on the exact type fingerprint, so a derived type such as xs:integer
                // matches none of the cases and takes the default branch.
                int fp = ((net.sf.saxon.value.AtomicValue)item).getItemType().getFingerprint();
                switch (fp) {
                case net.sf.saxon.om.StandardNames.XS_STRING: {
                    string s = item.getStringValue();
                    // The empty string reuses the shared EMPTY_STRING field instead of taking a
                    // static slot.
                    if (s.Length == 0) {
                        generator.getStaticField(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "EMPTY_STRING", ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                    } else {
                        // A new StringValue is built from the string content, and that new object
                        // is what the static slot holds.
                        allocateStatic(compiler, new net.sf.saxon.value.StringValue(s));
                    }
                    break;
                }
                case net.sf.saxon.om.StandardNames.XS_BOOLEAN: {
                    // Pushes the Java boolean and calls BooleanValue.get(boolean) at run time to
                    // obtain the value object.
                    generator.push(((net.sf.saxon.value.BooleanValue)item).getBooleanValue());
                    generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", java.lang.Boolean.TYPE);
                    break;
                }
                case net.sf.saxon.om.StandardNames.XS_DOUBLE: {
                    // Builds new DoubleValue(d) inline: NEW, then DUP so a reference survives the
                    // constructor call, then the double constant, then the constructor that takes
                    // a primitive double.
                    generator.newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value));
                    generator.dup();
                    generator.push(((net.sf.saxon.value.DoubleValue)item).getDoubleValue());
                    generator.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, java.lang.Double.TYPE);
                    break;
                }
                case net.sf.saxon.om.StandardNames.XS_FLOAT: {
                    // Same pattern as the double case, with a float constant and the
                    // FloatValue(float) constructor.
                    generator.newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value));
                    generator.dup();
                    generator.push(((net.sf.saxon.value.FloatValue)item).getFloatValue());
                    generator.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, java.lang.Float.TYPE);
                    break;
                }
                default: {
                    // Other atomic types are stored as a static constant and loaded as they are.
                    allocateStatic(compiler, item);
                    break;
                }
                }
            } else {
                // Items that are not atomic values are also stored as a static constant.
                allocateStatic(compiler, item);
            }
        }
        /// <summary>
        /// Pushes the literal as an unboxed Java value of requiredClass; an empty literal emits
        /// whatever code onEmpty generates instead.
        /// </summary>
        public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty) {
            Generator generator = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "LiteralCompiler-Primitive");
            visitLineNumber(compiler, generator, expression);
            net.sf.saxon.expr.Literal literal = (net.sf.saxon.expr.Literal)expression;
            if (net.sf.saxon.expr.Literal.isEmptySequence(expression)) {
                onEmpty.generate(generator);
            } else if (requiredClass == java.lang.Double.TYPE) {
                // The literal's value must be a DoubleValue here, and its double is pushed as a
                // constant.
                generator.push(((net.sf.saxon.value.DoubleValue)literal.getValue()).getDoubleValue());
            } else if (requiredClass == java.lang.Float.TYPE) {
                generator.push(((net.sf.saxon.value.FloatValue)literal.getValue()).getFloatValue());
            } else {
                // For a String or CharSequence target, a StringValue literal becomes a Java string
                // constant; any other value is loaded as an item, checked to be a StringValue at
                // run time, and unwrapped with getStringValue.
                if (requiredClass == ikvm.@internal.ClassLiteral<string>.Value || requiredClass == ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value) {
                    net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
                    if (value is net.sf.saxon.value.StringValue) {
                        generator.push(((net.sf.saxon.value.StringValue)value).getStringValue());
                    } else {
                        compileToItem(compiler, expression);
                        generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                        generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "getStringValue");
                    }
                } else if (requiredClass == java.lang.Long.TYPE) {
                    try {
                        net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
                        // An XPathException raised while reading the integer is reported as
                        // CannotCompileException.
                        generator.push(((net.sf.saxon.value.IntegerValue)value).longValue());
                    } catch (net.sf.saxon.trans.XPathException) {
                        throw new CannotCompileException();
                    }
                } else if (requiredClass == java.lang.Integer.TYPE) {
                    try {
                        net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
                        // The int comes from pushing the long and applying a long-to-int cast, so
                        // 5 arrives as 5, while a value beyond the int range keeps only its low 32
                        // bits.
                        generator.push(((net.sf.saxon.value.IntegerValue)value).longValue());
                        generator.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
                    } catch (net.sf.saxon.trans.XPathException) {
                        throw new CannotCompileException();
                    }
                } else {
                    // No other required class can be produced from a literal here.
                    throw new CannotCompileException();
                }
            }
        }
        /// <summary>
        /// Pushes a SequenceIterator over the literal: the shared empty iterator for length 0, a
        /// singleton iterator around the compiled item when the value is itself one item, and
        /// otherwise iterate() on the value stored as a static constant.
        /// </summary>
        public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            Generator generator = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "LiteralCompiler-itr");
            visitLineNumber(compiler, generator, expression);
            net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
            if (value.getLength() == 0) {
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance");
            } else if (value is net.sf.saxon.om.Item) {
                compileToItem(compiler, expression);
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.SingletonIterator>.Value, "makeIterator", ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value);
            } else {
                allocateStatic(compiler, value);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
            }
        }
        /// <summary>
        /// The effective boolean value is computed once at compile time and pushed as a constant;
        /// an error, such as taking the effective boolean value of two atomic values, becomes
        /// CannotCompileException.
        /// </summary>
        public override void compileToBoolean(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            Generator generator = compiler.getCurrentGenerator();
            visitLineNumber(compiler, generator, expression);
            net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
            try {
                generator.push((net.sf.saxon.expr.parser.ExpressionTool.effectiveBooleanValue(value.iterate())) ? true : false);
            } catch (net.sf.saxon.trans.XPathException) {
                throw new CannotCompileException(expression);
            }
        }
        /// <summary>
        /// Writes each item of the literal to the current receiver through a loop in generated
        /// code, using two temporary locals.
        /// </summary>
        public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo meth = compiler.getCurrentMethod();
            visitLineNumber(compiler, generator, expression);
            // The receiver is fetched once and kept in a local so that each pass of the loop can
            // reload it.
            compiler.generateGetReceiver();
            int receiverVar = meth.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.SequenceReceiver>.Value);
            generator.storeLocal(receiverVar);
            net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
            allocateStatic(compiler, value);
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
            int iterVar = meth.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            generator.storeLocal(iterVar);
            LabelInfo endLabel = meth.newLabel("endLit");
            LabelInfo loopLabel = meth.placeNewLabel("loop");
            generator.loadLocal(iterVar);
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next");
            // next() returns null when the iterator is exhausted; the DUP keeps a copy, so the
            // null test consumes one and the item stays for append.
            generator.dup();
            generator.ifNull(endLabel.label());
            generator.loadLocal(receiverVar);
            // After the load the stack is item, receiver; the SWAP makes it receiver, item, as the
            // append call needs, before the location and properties arguments.
            generator.swap();
            allocateStatic(compiler, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
            generator.push(524288);
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append", ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE);
            generator.goTo(loopLabel);
            meth.placeLabel(endLabel);
            // The exit branch arrives with the duplicated null still on the stack, which the POP
            // discards.
            generator.pop();
            // Releasing both slots lets later code reuse them.
            meth.releaseLocal(receiverVar);
            meth.releaseLocal(iterVar);
        }
    }
}
