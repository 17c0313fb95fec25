/*
 * Emits bytecode for a document-constructing instruction in three forms: a single item, a push to
 * the current receiver, and an iterator. The item form either builds a text-only fragment from a
 * string or drives a tree builder, wrapped in a complex-content receiver, through open,
 * startDocument, the content, endDocument and close, and then reads back the root. The push form
 * reuses the item form unless types are preserved on a non-text-only document. The iterator form
 * reuses it only when the instruction reports an evaluate implementation method. Receiver-info
 * pushes and pops bracket each compiled content so that the content writes to the receiver set up
 * just before it.
 */
using System;
using java.lang;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode {
    public class DocumentInstrCompiler : ToPushCompiler {

        public DocumentInstrCompiler() : base() {
        }

        /// <summary>
        /// Leaves one item on the operand stack: a text fragment when the instruction is text-only,
        /// and otherwise the root node of a newly built tree.
        /// </summary>
        public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.Configuration config = compiler.getConfiguration();
            net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo methInfo = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "DocumentInstrCompiler-Item");

            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            net.sf.saxon.expr.instruct.DocumentInstr docInstr = (net.sf.saxon.expr.instruct.DocumentInstr)expression;
            // Text-only documents skip the tree builder, and the stack is built up as
            // configuration, then text, then base URI to match the three parameters of
            // makeTextFragment.
            if (docInstr.isTextOnly()) {

                // Loading the configuration first puts it beneath the text and the base URI, so it
                // becomes the first argument of makeTextFragment.
                ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
                CharSequence constantText = docInstr.getConstantText();
                // A known constant text is pushed as a string literal, so no content is evaluated
                // at run time.
                if (constantText.ToObject() != null) {
                    generator.push(docInstr.getConstantText().toString());
                } else {
                    // Two locals hold the buffer and the content iterator across the loop, and
                    // both are released once the condensed text is on the stack.
                    int sbLocalNum = methInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value);
                    int seqLocalNum = methInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
                    generator.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value);
                    generator.dup();
                    // The buffer starts with a capacity of 64 characters.
                    generator.push(64);
                    generator.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value,
                            new Class[]{java.lang.Integer.TYPE});
                    generator.storeLocal(sbLocalNum);
                    compiler.compileToIterator(docInstr.getContentExpression());
                    generator.storeLocal(seqLocalNum);
                    LabelInfo docLoopDone = methInfo.newLabel("docLoopDone");
                    // Each pass fetches the next item and duplicates it, so the null test does not
                    // consume the value that gets appended.
                    LabelInfo docLoop = methInfo.placeNewLabel("docLoop");
                    generator.loadLocal(seqLocalNum);
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value,
                            "next", new Class[]{});
                    // When next() returns null, the test consumes the duplicate and the remaining
                    // null is carried to docLoopDone.
                    generator.dup();
                    generator.ifNull(docLoopDone.label());
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value,
                            "getStringValueCS", new Class[]{});
                    generator.loadLocal(sbLocalNum);
                    // Swapping puts the buffer beneath the item's string value, giving the
                    // target-then-argument order that append expects.
                    generator.swap();
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value,
                            "append", new Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
                    generator.goTo(docLoop);
                    methInfo.placeLabel(docLoopDone);
                    // Discards the null left by the final next() call.
                    generator.pop();
                    generator.loadLocal(sbLocalNum);
                    // The condensed buffer becomes the text argument, sitting above the
                    // configuration already on the stack.
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.FastStringBuffer>.Value,
                            "condense", new Class[]{});
                    methInfo.releaseLocal(sbLocalNum);
                    methInfo.releaseLocal(seqLocalNum);
                }
                
                generator.push(docInstr.getStaticBaseURIString());
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.TextFragmentValue>.Value, "makeTextFragment",
                        new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.Configuration>.Value, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value,
                                                ikvm.@internal.ClassLiteral<java.lang.String>.Value});

            } else {

                
                // A Builder obtained from the controller is configured through a series of
                // dup-then-call steps; each dup keeps the builder on the stack after the setter
                // consumes its copy.
                compiler.generateGetContext();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value,
                        "getController", new Class[]{});
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.Controller>.Value,
                        "makeBuilder", new Class[]{});

                generator.dup();
                generator.push(false);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Builder>.Value, "setUseEventLocation",
                        new Class[]{java.lang.Boolean.TYPE});

                generator.dup();
                generator.push(docInstr.getStaticBaseURIString());
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Builder>.Value, "setBaseURI",
                        new Class[]{ikvm.@internal.ClassLiteral<java.lang.String>.Value });

                generator.dup();
                generator.push(false);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Builder>.Value, "setTiming",
                        new Class[]{java.lang.Boolean.TYPE});

                // The builder gets a fresh pipeline configuration carrying the package's host
                // language; the inner dup keeps the configuration available for
                // setPipelineConfiguration after setHostLanguage consumes one copy.
                generator.dup();
                compiler.generateGetContext();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController",
                        new Class[]{});
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.Controller>.Value, "makePipelineConfiguration",
                        new Class[]{});
                generator.dup();
                generator.push(docInstr.getPackageData().getHostLanguage());
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.PipelineConfiguration>.Value, "setHostLanguage",
                        new Class[]{java.lang.Integer.TYPE});

                  generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "setPipelineConfiguration",
                        new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.@event.PipelineConfiguration>.Value});


                // The builder is wrapped in a complex-content receiver using the instruction's
                // validation options, which leaves the builder and then the wrapper on the stack.
                generator.dup();
                ExpressionCompiler.allocateStatic(compiler, docInstr.getValidationOptions());
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.ComplexContentOutputter>.Value,
                                             "makeComplexContentReceiver",
                        new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value,
                                    ikvm.@internal.ClassLiteral<net.sf.saxon.lib.ParseOptions>.Value});

                // The swap puts the context beneath the wrapper, so setReceiver installs the
                // wrapper as the context's receiver and only the builder remains on the stack.
                compiler.generateGetContext();
                generator.swap();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setReceiver",
                        new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value});
                
                // The receiver just installed is read back and registered as current, so each
                // generateGetReceiver below, and the compiled content, writes to the wrapper
                // rather than directly to the builder.
                compiler.generateGetContext();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getReceiver",
                        new Class[]{});
                compiler.pushNewReceiverInfo(generator);
                compiler.generateGetReceiver();
                // Order matters: open and startDocument precede the content, and endDocument and
                // close follow it, so the tree is complete before its root is requested.
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "open", new Class[]{});
                compiler.generateGetReceiver();
                // startDocument receives the property value 0.
                generator.push(0);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "startDocument",
                        new Class[]{java.lang.Integer.TYPE});
                compiler.compileToPush(docInstr.getContentExpression());
                compiler.generateGetReceiver();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "endDocument",
                        new Class[]{});
                compiler.generateGetReceiver();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "close",
                        new Class[]{});
                // After the receiver info is popped, the builder that stayed on the stack
                // throughout yields the finished document root.
                compiler.popReceiverInfo();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Builder>.Value,
                        "getCurrentRoot", new Class[]{});

            }
        }

        public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.Configuration config = compiler.getConfiguration();
            net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo methInfo = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "DocumentInstrCompiler-Push");
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            net.sf.saxon.expr.instruct.DocumentInstr docInstr = (net.sf.saxon.expr.instruct.DocumentInstr)expression;
            // With preserved types and non-text content, the document events go directly to the
            // current receiver, with no intermediate tree.
            if (docInstr.isPreservingTypes() && !docInstr.isTextOnly()) {
                compiler.generateGetReceiver();
                generator.push(0);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "startDocument",
                        new Class[]{java.lang.Integer.TYPE});
                compiler.compileToPush(docInstr.getContentExpression());
                compiler.generateGetReceiver();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "endDocument",
                        new Class[]{});
            } else {
                // Otherwise the document is built as an item and appended; a null result appends
                // nothing and leaves the stack as it was before.
                LabelInfo notNullLabel = methInfo.newLabel("docNonNull");
                LabelInfo documentDone = methInfo.newLabel("docDone");
                this.compileToItem(compiler, docInstr);
                generator.dup();
                generator.ifNonNull(notNullLabel.label());
                generator.pop();
                generator.goTo(documentDone);
                methInfo.placeLabel(notNullLabel);
                // The receiver is loaded and swapped below the item, followed by the instruction's
                // location and the integer 524288, which matches append(Item, Location, int).
                compiler.generateGetReceiver();
                generator.swap();
                ExpressionCompiler.allocateStatic(compiler, docInstr.getLocation());
                generator.push(524288);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append",
                        new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.Location>.Value,
                                    java.lang.Integer.TYPE});
                methInfo.placeLabel(documentDone);
            }
        }

        /// <summary>
        /// Chooses the code to emit from the instruction's implementation-method bit flags,
        /// checking evaluate before iterate.
        /// </summary>
        public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo methInfo = compiler.getCurrentMethod();
            net.sf.saxon.expr.instruct.DocumentInstr docInstr = (net.sf.saxon.expr.instruct.DocumentInstr)expression;
            ExpressionCompiler.visitAnnotation(compiler, "DocumentInstrCompiler-Iter");
            int implMethod = docInstr.getImplementationMethod();
            LabelInfo notNull = methInfo.newLabel("notNullDocInstr");
            LabelInfo end = methInfo.newLabel("endDocInstr");
            // For evaluate, a null item becomes an empty iterator and any other item becomes a
            // one-item iterator, and both paths join at the end label.
            if ((implMethod & net.sf.saxon.expr.Expression.EVALUATE_METHOD) != 0) {
                compileToItem(compiler, expression);
                generator.dup();
                generator.ifNonNull(notNull.label());
                generator.pop();
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "emptyIterator",
                        new Class[]{});
                generator.goTo(end);

                methInfo.placeLabel(notNull);
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.SingletonIterator>.Value, "makeIterator",
                        new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value});

                methInfo.placeLabel(end);
            } else if ((implMethod & net.sf.saxon.expr.Expression.ITERATE_METHOD) != 0) {
                // The generated code throws an AssertionError when it runs, and no code is
                // compiled for the content in this case.
                generator.throwException(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<java.lang.AssertionError>.Value),
                                         "iterate() is not implemented in the subclass ");
            } else {
                // Otherwise the content is pushed into a sequence outputter allocated by the
                // controller, whose pipeline configuration gets the package's host language; the
                // outputter is closed before iterate returns the items it collected.
                compiler.generateGetContext();
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value,
                        "getController", new Class[]{});
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.Controller>.Value, "allocateSequenceOutputter",
                        new Class[]{});
                int seqLocalNum =
                        methInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value);
                generator.storeLocal(seqLocalNum);
                generator.loadLocal(seqLocalNum);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value,
                        "getPipelineConfiguration", new Class[]{});
                generator.push(docInstr.getPackageData().getHostLanguage());
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.PipelineConfiguration>.Value,
                                               "setHostLanguage", new Class[]{java.lang.Integer.TYPE});
                generator.loadLocal(seqLocalNum);
                // The outputter is registered as the current receiver only while the content is
                // being compiled.
                compiler.pushNewReceiverInfo(generator);
                compiler.compileToPush(docInstr.getContentExpression());
                compiler.popReceiverInfo();
                generator.loadLocal(seqLocalNum);
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value, "close",
                        new Class[]{});
                generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value,
                        "iterate", new Class[]{});
            }
        }
    }

}
