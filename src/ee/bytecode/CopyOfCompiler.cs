/*
 * Generates bytecode that deep-copies each item selected by a CopyOf expression into the current
 * receiver. compileToPush chooses the loop shape from the select expression's cardinality. With
 * many items it calls SequenceIterator.next until that returns null; with at most one it uses a
 * single item and adds a null guard only when the item may be empty. Each item is held in one
 * shared local and handed to generateSingleItemCode. That method picks a copy routine from the
 * static item type, or emits a runtime node-kind switch. Document and element copies are emitted
 * here and the other kinds go to CopyCompiler.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;

namespace com.weldelia.ee.bytecode
{
    public class CopyOfCompiler : ToPushCompiler
    {
        [LineNumberTable(new byte[] {
            159, 177, 103, 103, 103, 103, 107, 104, 103, 104,
            136, 141, 113, 104, 109, 136, 109, 109, 104, 118,
            102, 109, 136, 138, 104, 104, 102, 136, 133, 108,
            104, 114, 109, 104, 109, 106, 104, 98, 202, 106
        })]
        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            net.sf.saxon.Configuration configuration = compiler.getConfiguration();
            TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "CopyOf - Push");
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            CopyOf copyOf = (CopyOf)expression;
            Expression selectExpression = copyOf.getSelectExpression();
            ItemType itemType = selectExpression.getItemType();
            // One local holds the current item for the whole method. It is reused on every loop
            // pass and for the single-item case, and released only after both branches.
            int itemVar = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
            if (Cardinality.allowsMany(selectExpression.getCardinality()))
            {
                // compileToIterator leaves the iterator on the stack. It is stored in a local so
                // that each pass of the loop can reload it.
                compiler.compileToIterator(selectExpression);
                int iteratorVar = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
                currentGenerator.storeLocal(iteratorVar);
                // placeNewLabel puts the loop label here, before the call to next, so that
                // goTo(loop) fetches the next item on each pass.
                LabelInfo loop = currentMethod.placeNewLabel("loop");
                LabelInfo copyOfDone = currentMethod.newLabel("copyOfDone");
                currentGenerator.loadLocal(iteratorVar);
                currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next");
                // The dup lets ifNull consume one copy of the result while the other is stored as
                // the current item. When next returns null, the jump leaves the duplicate null on
                // the stack at copyOfDone.
                currentGenerator.dup();
                currentGenerator.ifNull(copyOfDone.label());
                currentGenerator.storeLocal(itemVar);
                generateSingleItemCode(compiler, copyOf, itemVar);
                currentGenerator.goTo(loop);
                currentMethod.placeLabel(copyOfDone);
                // Discards the null left over from the dup on the exit path. Without it the stack
                // would be unbalanced after the loop.
                currentGenerator.pop();
                currentMethod.releaseLocal(iteratorVar);
            }
            else
            {
                // compileToItem yields a single item. The zero-cardinality check below treats null
                // as the empty case.
                compiler.compileToItem(copyOf.getSelectExpression());
                currentGenerator.storeLocal(itemVar);
                if (Cardinality.allowsZero(copyOf.getSelectExpression().getCardinality()))
                {
                    LabelInfo copyOfDone = currentMethod.newLabel("copyOfDone");
                    currentGenerator.loadLocal(itemVar);
                    currentGenerator.ifNull(copyOfDone.label());
                    generateSingleItemCode(compiler, copyOf, itemVar);
                    currentMethod.placeLabel(copyOfDone);
                }
                else
                {
                    // For exactly-one cardinality no null test is emitted, and the item is copied
                    // unconditionally.
                    generateSingleItemCode(compiler, copyOf, itemVar);
                }
            }
            currentMethod.releaseLocal(itemVar);
        }

        [LineNumberTable(new byte[] {
            160, 97, 103, 103, 235, 88, 98, 104, 132, 104,
            132, 102, 118, 102, 103, 107, 246, 71, 107, 102,
            108, 126, 102, 103, 158, 104, 102, 108, 190, 159,
            15, 108, 231, 71, 230, 69, 118, 109, 104, 109,
            104, 109, 103, 104, 190, 104, 103, 107, 103, 103,
            108, 255, 15, 78, 103, 106
        })]
        internal void compileCopyDocument(CompilerService compiler, CopyOf copyOf, int origin)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "CopyOf - Document");
            // Builds the copy options as bit flags at compile time, then pushes them as a constant
            // to NodeInfo.copy. For example, with both namespace copying and copy-for-update set,
            // 4 | 2 | 8 gives 14.
            int copyOptions = 4;
            if (copyOf.isCopyNamespaces())
            {
                copyOptions |= 2;
            }
            if (copyOf.isCopyForUpdate())
            {
                copyOptions |= 8;
            }
            compiler.generateGetContext();
            // The configuration stays on the stack as the target of getDocumentValidator. It sits
            // beneath the receiver, the base URI and the ParseOptions, which are pushed in that
            // argument order.
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration");
            compiler.generateGetReceiver();
            // The origin node's base URI becomes the string argument of getDocumentValidator.
            currentGenerator.loadLocal(origin);
            currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
            currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getBaseURI");
            currentGenerator.invokeDefaultConstructor(ClassLiteral<ParseOptions>.Value);
            // Each setter call consumes a reference, so a dup before each one keeps the
            // ParseOptions object on the stack. That object is then passed to
            // getDocumentValidator.
            currentGenerator.dup();
            currentGenerator.push(copyOf.getValidationAction());
            currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setSchemaValidationMode", new Class[]
            {
                Integer.TYPE
            });
            currentGenerator.dup();
            currentGenerator.push(0);
            currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setStripSpace", new Class[]
            {
                Integer.TYPE
            });
            // A top-level type is set only when the CopyOf has a schema type. allocateStatic
            // pushes that type object into the generated code.
            if (copyOf.getSchemaType() != null)
            {
                currentGenerator.dup();
                ExpressionCompiler.allocateStatic(compiler, copyOf.getSchemaType());
                currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setTopLevelType", new Class[]
                {
                    ClassLiteral<SchemaType>.Value
                });
            }
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Configuration>.Value, "getDocumentValidator", new Class[]
            {
                ClassLiteral<net.sf.saxon.@event.Receiver>.Value,
                ClassLiteral<string>.Value,
                ClassLiteral<ParseOptions>.Value
            });
            // The validator is kept in a local because it is used twice, once for setSystemId and
            // again as the destination of the copy.
            int validatorVar = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.@event.Receiver>.Value);
            currentGenerator.storeLocal(validatorVar);
            compiler.generateGetReceiver();
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "getSystemId");
            int systemIdVar = currentMethod.allocateLocal(ClassLiteral<string>.Value);
            currentGenerator.storeLocal(systemIdVar);
            // When the receiver reports a system id it is copied onto the validator. The jump
            // skips setSystemId when the id is null.
            LabelInfo sysIdNonNull = currentMethod.newLabel("sysIdNonNull");
            currentGenerator.loadLocal(systemIdVar);
            currentGenerator.ifNull(sysIdNonNull.label());
            currentGenerator.loadLocal(validatorVar);
            currentGenerator.loadLocal(systemIdVar);
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "setSystemId", new Class[]
            {
                ClassLiteral<string>.Value
            });
            currentMethod.placeLabel(sysIdNonNull);
            // Copies the origin node into the validator, which forwards to the receiver, using the
            // precomputed options and the expression's location id.
            currentGenerator.loadLocal(origin);
            currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
            currentGenerator.loadLocal(validatorVar);
            currentGenerator.push(copyOptions);
            currentGenerator.push(copyOf.getLocationId());
            currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "copy", new Class[]
            {
                ClassLiteral<net.sf.saxon.@event.Receiver>.Value,
                Integer.TYPE,
                Integer.TYPE
            });
            // Only the locals allocated here are released. The origin local belongs to the caller.
            currentMethod.releaseLocal(validatorVar);
            currentMethod.releaseLocal(systemIdVar);
        }

        [LineNumberTable(new byte[] {
            160, 231, 103, 103, 139, 98, 104, 132, 104, 164,
            140, 235, 70, 102, 118, 134, 107, 102, 108, 126,
            104, 102, 108, 158, 102, 107, 102, 103, 107, 121,
            126, 140, 159, 15, 137, 102, 231, 74, 103, 107,
            103, 103, 108, 223, 17
        })]
        internal void compileCopyElement(CompilerService compiler, CopyOf expr, int origin)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "CopyOf - Element");
            // Uses the same flag combination as compileCopyDocument, so an element and a document
            // copy of the same CopyOf get equal options.
            int copyOptions = 4;
            if (expr.isCopyNamespaces())
            {
                copyOptions |= 2;
            }
            if (expr.isCopyForUpdate())
            {
                copyOptions |= 8;
            }
            // The local receives either a validating wrapper or the plain receiver. This lets the
            // single copy call at the end serve both branches.
            int receiverVar = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.@event.SequenceReceiver>.Value);
            // The validating branch builds its ParseOptions without the base URI and strip-space
            // setting used for documents. Instead it names the top-level element after the origin
            // node.
            if (expr.isValidating())
            {
                compiler.generateGetContext();
                currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration");
                compiler.generateGetReceiver();
                currentGenerator.invokeDefaultConstructor(ClassLiteral<ParseOptions>.Value);
                currentGenerator.dup();
                currentGenerator.push(expr.getValidationAction());
                currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setSchemaValidationMode", new Class[]
                {
                    Integer.TYPE
                });
                if (expr.getSchemaType() != null)
                {
                    currentGenerator.dup();
                    ExpressionCompiler.allocateStatic(compiler, expr.getSchemaType());
                    currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setTopLevelType", new Class[]
                    {
                        ClassLiteral<SchemaType>.Value
                    });
                }
                currentGenerator.dup();
                // Uses the new, dup, constructor pattern: the dup keeps the new NameOfNode on the
                // stack after its constructor consumes one reference. It is built from the origin
                // node cast to NodeInfo and then passed to setTopLevelElement.
                currentGenerator.newInstance(ClassLiteral<NameOfNode>.Value);
                currentGenerator.dup();
                currentGenerator.loadLocal(origin);
                currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
                currentGenerator.invokeConstructor(ClassLiteral<NameOfNode>.Value, new Class[]
                {
                    ClassLiteral<NodeInfo>.Value
                });
                currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setTopLevelElement", new Class[]
                {
                    ClassLiteral<NodeName>.Value
                });
                // The location id is the third argument to getElementValidator, after the receiver
                // and the ParseOptions.
                currentGenerator.push(expr.getLocationId());
                currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Configuration>.Value, "getElementValidator", new Class[]
                {
                    ClassLiteral<net.sf.saxon.@event.SequenceReceiver>.Value,
                    ClassLiteral<ParseOptions>.Value,
                    Integer.TYPE
                });
                currentGenerator.storeLocal(receiverVar);
            }
            else
            {
                // Without validation the current receiver is used directly, so the copy goes
                // straight to the output.
                compiler.generateGetReceiver();
                currentGenerator.storeLocal(receiverVar);
            }
            // Origin, receiver, options and location id are pushed in the order of the
            // NodeInfo.copy parameters.
            currentGenerator.loadLocal(origin);
            currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
            currentGenerator.loadLocal(receiverVar);
            currentGenerator.push(copyOptions);
            currentGenerator.push(expr.getLocationId());
            currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "copy", new Class[]
            {
                ClassLiteral<net.sf.saxon.@event.Receiver>.Value,
                Integer.TYPE,
                Integer.TYPE
            });
        }

        /// <summary>
        /// The static type tests run in order and the first match wins. A document-typed item never
        /// reaches the element test, and both atomic and function types end in compileCopyNonNode.
        /// A type that fits no single test, such as a mix of nodes and atomic values, gets the
        /// runtime dispatch in the final branch.
        /// </summary>
        [LineNumberTable(new byte[] {
            45, 103, 103, 103, 103, 104, 137, 111, 110, 111,
            110, 111, 150, 111, 109, 111, 109, 111, 109, 111,
            109, 111, 109, 111, 173, 109, 109, 103, 109, 103,
            112, 114, 104, 136, 104, 103, 107, 150, 135, 255,
            26, 124, 105, 179, 170
        })]
        private void generateSingleItemCode(CompilerService compiler, CopyOf expr, int itemVar)
        {
            net.sf.saxon.Configuration configuration = compiler.getConfiguration();
            TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            Expression selectExpression = expr.getSelectExpression();
            ItemType itemType = selectExpression.getItemType();
            if (typeHierarchy.isSubType(itemType, NodeKindTest.DOCUMENT))
            {
                compileCopyDocument(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, NodeKindTest.ELEMENT))
            {
                compileCopyElement(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, NodeKindTest.ATTRIBUTE))
            {
                CopyCompiler.compileCopyAttribute(compiler, expr, itemVar, expr.getValidationAction() == 3);
            }
            else if (typeHierarchy.isSubType(itemType, NodeKindTest.TEXT))
            {
                CopyCompiler.compileCopyText(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, NodeKindTest.COMMENT))
            {
                CopyCompiler.compileCopyComment(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, NodeKindTest.PROCESSING_INSTRUCTION))
            {
                CopyCompiler.compileCopyProcessingInstruction(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, NodeKindTest.NAMESPACE))
            {
                CopyCompiler.compileCopyNamespace(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, BuiltInAtomicType.ANY_ATOMIC))
            {
                CopyCompiler.compileCopyNonNode(compiler, expr, itemVar);
            }
            else if (typeHierarchy.isSubType(itemType, AnyFunctionType.getInstance()))
            {
                CopyCompiler.compileCopyNonNode(compiler, expr, itemVar);
            }
            else
            {
                // The runtime dispatch starts here: a null item jumps straight to copyEnd and
                // emits no output.
                LabelInfo copyEnd = currentMethod.newLabel("copyEnd");
                LabelInfo copyNode = currentMethod.newLabel("copyNode");
                currentGenerator.loadLocal(itemVar);
                currentGenerator.ifNull(copyEnd.label());
                currentGenerator.loadLocal(itemVar);
                currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<NodeInfo>.Value));
                // With NE the branch to copyNode is taken when instanceof yields true.
                currentGenerator.ifZCmp(GeneratorAdapter.NE, copyNode.label());
                // A non-NodeInfo item falls through to the non-node copy and then jumps past the
                // node switch.
                CopyCompiler.compileCopyNonNode(compiler, expr, itemVar);
                currentGenerator.goTo(copyEnd);
                currentMethod.placeLabel(copyNode);
                currentGenerator.loadLocal(itemVar);
                currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
                // getNodeKind supplies the key for the tableSwitch over the seven node-kind
                // constants. The case bodies come from NodeKindCopySwitchGenerator.
                currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getNodeKind");
                // The list is handed to the switch generator. If it holds any entry after
                // tableSwitch returns, the first one is thrown as a CannotCompileException.
                ArrayList list = new ArrayList();
                currentGenerator.tableSwitch(new int[]
                {
                    net.sf.saxon.type.Type.ELEMENT,
                    net.sf.saxon.type.Type.ATTRIBUTE,
                    net.sf.saxon.type.Type.TEXT,
                    net.sf.saxon.type.Type.PROCESSING_INSTRUCTION,
                    net.sf.saxon.type.Type.COMMENT,
                    net.sf.saxon.type.Type.DOCUMENT,
                    net.sf.saxon.type.Type.NAMESPACE
                }, new NodeKindCopySwitchGenerator(this, compiler, expr, itemVar, currentGenerator, list, copyEnd), true);
                if (!list.isEmpty())
                {
                    throw (CannotCompileException)list.get(0);
                }
                // copyEnd follows the switch, so the null path, the non-node path and all
                // node-kind cases rejoin here.
                currentMethod.placeLabel(copyEnd);
            }
        }

        [LineNumberTable(29)]
        public CopyOfCompiler()
        {
        }
    }
}
