/*
 * Emits bytecode for an XSLT key() call that leaves a SequenceIterator of matching nodes on the
 * operand stack. The generated code first evaluates the origin node, turning three XPathException
 * codes into XTDE1270 errors, and requires the origin's root to be a document node. It then gets
 * the key definition set, either as a compile-time constant or by resolving the key name at run
 * time through the Controller's KeyManager. A single key value is looked up with selectByKey; a
 * possibly many-valued one goes through a KeyMappingFunction inside a document-ordered
 * MappingIterator.
 */
using System;
using System.Text;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using Class=java.lang.Class;
using Math=System.Math;
using com.weldelia.bytecode.map;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using javax.xml.transform;

namespace com.weldelia.bytecode {
    public class KeyFnCompiler : ToIteratorCompiler {
        public KeyFnCompiler() {
        }

        public override void compileToIterator(CompilerService compiler, Expression expression) {
            // Argument 2 is the origin node; argument 0 (the key name) and argument 1 (the key
            // value) are read further down.
            var arg = ((net.sf.saxon.functions.KeyFn) expression).getArguments()[2];
            var code = compiler.getCurrentGenerator();
            var methodInfo = compiler.getCurrentMethod();
            visitAnnotation(compiler, "KeyFnCompiler");
            // Labels for every path are created up front, and those that belong to a branch not
            // compiled for this expression are never placed.
            LabelInfo notNullKey = methodInfo.newLabel("notNullKey");
            LabelInfo notNullKey2 = methodInfo.newLabel("notNullKey2");
            LabelInfo endKey = methodInfo.newLabel("endKey");
            LabelInfo itemOK = methodInfo.newLabel("itemOK");
            LabelInfo keyOK = methodInfo.newLabel("keyOK");
            LabelInfo l0 = methodInfo.newLabel("L0");
            LabelInfo l1 = methodInfo.newLabel("L1");
            LabelInfo l2 = methodInfo.newLabel("L2");
            LabelInfo l10 = methodInfo.newLabel("L10");
            LabelInfo l11 = methodInfo.newLabel("L11");
            LabelInfo l12 = methodInfo.newLabel("L12");
            LabelInfo errCodeCheck1 = methodInfo.newLabel("errCodeCheck1");
            LabelInfo errCodeCheck2 = methodInfo.newLabel("errCodeCheck2");
            LabelInfo errCodeCheck3 = methodInfo.newLabel("errCodeCheck3");
            // Holds the KeyDefinitionSet at run time; either branch of the static-key-set test
            // fills it, so the lookup code after it can load it without knowing which branch ran.
            int keySetLoc = methodInfo.allocateLocal(ClassLiteral<KeyDefinitionSet>.Value);
            compiler.generateGetContext();
            code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController", new Class[]{});
            // The Controller is kept in a local because both the key-name resolution and the
            // single-value lookup ask it for the KeyManager.
            int controller = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.Controller>.Value);
            code.storeLocal(controller);
            // Only the evaluation of the origin argument, between l0 and l1, is guarded; errors
            // raised later are not remapped.
            code.visitTryCatchBlock(l0, l1, l2, "net/sf/saxon/trans/XPathException");
            methodInfo.placeLabel(l0);
            compiler.compileToItem(arg);
            methodInfo.placeLabel(l1);
            code.goTo(itemOK.label());
            // The handler starts with the exception on the stack; dup keeps the original for the
            // final rethrow, and the code string is duplicated again before every comparison but
            // the last.
            methodInfo.placeLabel(l2);
            code.dup();
            code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "getErrorCodeLocalPart", new Class[]{});
            code.dup();
            code.push("XPDY0002");
            code.invokeInstanceMethod(ClassLiteral<java.lang.String>.Value, "equals", new[]{ClassLiteral<java.lang.Object>.Value});
            // XPDY0002 (no context item) becomes XTDE1270 with a key()-specific message; on a
            // false result control falls through to the next check with [exception, code] still on
            // the stack.
            code.ifFalse(errCodeCheck1);
            ExpressionCompiler.throwXPathException(compiler, "Cannot call the key() function when there is no context item", "XTDE1270", expression, false);
            methodInfo.placeLabel(errCodeCheck1);
            code.dup();
            code.push("XPDY0050");
            code.invokeInstanceMethod(ClassLiteral<java.lang.String>.Value, "equals", new[]{ClassLiteral<java.lang.Object>.Value});
            code.ifFalse(errCodeCheck2);
            ExpressionCompiler.throwXPathException(compiler, "In the key() function, the node supplied in the third argument (or the context node if absent) must be in a tree whose root is a document node", "XTDE1270", (KeyFn) expression, false);
            methodInfo.placeLabel(errCodeCheck2);
            // There is no dup here: this last comparison consumes the code string and leaves only
            // the exception.
            code.push("XPDY0020");
            code.invokeInstanceMethod(ClassLiteral<java.lang.String>.Value, "equals", new[]{ClassLiteral<java.lang.Object>.Value});
            code.ifFalse(errCodeCheck3);
            ExpressionCompiler.throwXPathException(compiler, "Cannot call the key() function when the context item is an atomic value", "XTDE1270", expression, false);
            methodInfo.placeLabel(errCodeCheck3);
            // None of the three codes matched, so the original XPathException is rethrown
            // unchanged.
            code.throwException();
            code.goTo(endKey.label());
            methodInfo.placeLabel(itemOK);
            ExpressionCompiler.visitLineNumber(compiler, code, expression);
            // On the normal path the evaluated item is stored twice, as contextItem and as origin;
            // origin is then used as a NodeInfo for getRoot and for the later subtree test.
            int contextItem = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.Item>.Value);
            code.storeLocal(contextItem);
            code.loadLocal(contextItem);
            int origin = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value);
            code.storeLocal(origin);
            code.loadLocal(origin);
            code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value, "getRoot", new Class[]{});
            int root = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value);
            code.storeLocal(root);
            code.loadLocal(root);
            code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value, "getNodeKind", new Class[]{});
            // The root's node kind is compared with 9, and any other kind throws the XTDE1270
            // error saying the tree's root must be a document node.
            code.push(9);
            LabelInfo ifIsDocEnd = methodInfo.newLabel("isDocLab");
            code.ifICmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, ifIsDocEnd.label());
            ExpressionCompiler.throwXPathException(compiler, "In the key() function, the node supplied in the third argument (or the context node if absent) must be in a tree whose root is a document node", "XTDE1270", expression, true);
            methodInfo.placeLabel(ifIsDocEnd);
            // When getStaticKeySet() returns null, the key name is evaluated and resolved at run
            // time; otherwise the known set is embedded as a static.
            KeyDefinitionSet staticKeySet = ((net.sf.saxon.functions.KeyFn) expression).getStaticKeySet();
            int name;
            if (staticKeySet == null) {
                ExpressionCompiler.visitAnnotation(compiler, " staticKeySet-is-Null");
                net.sf.saxon.expr.Expression keyArg = ((net.sf.saxon.functions.KeyFn) expression).getArguments()[0];
                compiler.compileToItem(keyArg);
                code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Item>.Value, "getStringValue", new Class[]{});
                name = methodInfo.allocateLocal(ClassLiteral<java.lang.String>.Value);
                code.storeLocal(name);
                // Parses the name string as a lexical QName with the flags false and true, the
                // configuration's NameChecker and the call's NamespaceResolver, both embedded as
                // statics; on success the StructuredQName is on the stack at keyOK.
                code.visitTryCatchBlock(l10, l11, l12, "net/sf/saxon/trans/XPathException");
                methodInfo.placeLabel(l10);
                code.loadLocal(name);
                code.push(false);
                code.push(true);
                ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getNameChecker());
                ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.functions.KeyFn) expression).getNamespaceResolver());
                code.invokeStaticMethod(ClassLiteral<net.sf.saxon.om.StructuredQName>.Value, "fromLexicalQName", new[]{ClassLiteral<java.lang.CharSequence>.Value, java.lang.Boolean.TYPE, java.lang.Boolean.TYPE, ClassLiteral<net.sf.saxon.om.NameChecker>.Value, ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value});
                methodInfo.placeLabel(l11);
                code.goTo(keyOK.label());
                // Stack trace: [message], then new StringBuilder and dup give [message, sb, sb],
                // the prefix constructor gives [message, sb], swap gives [sb, message], and append
                // plus toString leave "Invalid key name: " followed by the parser's message.
                methodInfo.placeLabel(l12);
                code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "getMessage", new Class[]{});
                code.newInstance(ClassLiteral<java.lang.StringBuilder>.Value);
                code.dup();
                code.push("Invalid key name: ");
                code.invokeConstructor(ClassLiteral<java.lang.StringBuilder>.Value, new[]{ClassLiteral<java.lang.String>.Value});
                code.swap();
                code.invokeInstanceMethod(ClassLiteral<java.lang.StringBuilder>.Value, "append", new[]{ClassLiteral<java.lang.String>.Value});
                code.invokeInstanceMethod(ClassLiteral<java.lang.StringBuilder>.Value, "toString", new Class[]{});
                // MessageFromStack is passed because the message text is already on the operand
                // stack; the error code is XTDE1260.
                ExpressionCompiler.throwXPathException(compiler, MessageFromStack.getInstance(), "XTDE1260", (KeyFn) expression, false);
                code.goTo(endKey);
                methodInfo.placeLabel(keyOK);
                // The stack goes from [qname] to [qname, keyManager], and swap puts the receiver
                // first for getKeyDefinitionSet(qname).
                code.loadLocal(controller);
                code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "getKeyManager", new Class[]{});
                code.swap();
                code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.KeyManager>.Value, "getKeyDefinitionSet", new[]{ClassLiteral<net.sf.saxon.om.StructuredQName>.Value});
                code.storeLocal(keySetLoc);
                code.loadLocal(keySetLoc);
                // An unknown name yields null, which is reported as XTDE1260 using the name string
                // from the local, for example "Key 'k' has not been defined".
                code.ifNonNull(notNullKey2.label());
                MessageTemplate template = new MessageTemplate(code, "Key '", name, "' has not been defined");
                ExpressionCompiler.throwXPathException(compiler, template, "XTDE1260", expression, false);
                code.goTo(endKey.label());
                methodInfo.placeLabel(notNullKey2);
                // The name slot is released once the set is known; the C# variable name is reused
                // for later locals.
                methodInfo.releaseLocal(name);
            } else {
                ExpressionCompiler.allocateStatic(compiler, staticKeySet);
                code.storeLocal(keySetLoc);
            }
            net.sf.saxon.expr.Expression indexArg = ((net.sf.saxon.functions.KeyFn) expression).getArguments()[1];
            // The many-valued path is chosen by the static cardinality of argument 1, not by how
            // many values arrive at run time.
            if (net.sf.saxon.value.Cardinality.allowsMany(indexArg.getCardinality())) {
                // Builds new DocumentOrderIterator(new MappingIterator(valueIterator, new
                // KeyMappingFunction(context, (DocumentInfo) root, keyManager, keySet)),
                // LocalOrderComparer.getInstance()), so the hits for each value are merged and
                // sorted into document order.
                code.newInstance(ClassLiteral<net.sf.saxon.expr.sort.DocumentOrderIterator>.Value);
                code.dup();
                code.newInstance(ClassLiteral<net.sf.saxon.expr.MappingIterator>.Value);
                code.dup();
                compiler.compileToIterator(indexArg);
                code.newInstance(ClassLiteral<com.weldelia.bytecode.map.KeyMappingFunction>.Value);
                code.dup();
                compiler.generateGetContext();
                code.loadLocal(root);
                code.checkClass(ClassLiteral<net.sf.saxon.om.DocumentInfo>.Value);
                // This path embeds the executable's KeyManager, captured at compile time, while
                // the single-value path fetches the Controller's KeyManager at run time.
                ExpressionCompiler.allocateStatic(compiler, expression.getExecutable().getKeyManager());
                code.loadLocal(keySetLoc);
                code.invokeConstructor(ClassLiteral<com.weldelia.bytecode.map.KeyMappingFunction>.Value,
                    new[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<net.sf.saxon.om.DocumentInfo>.Value,
                        ClassLiteral<net.sf.saxon.trans.KeyManager>.Value, ClassLiteral<net.sf.saxon.trans.KeyDefinitionSet>.Value});
                code.invokeConstructor(ClassLiteral<net.sf.saxon.expr.MappingIterator>.Value, new[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.MappingFunction>.Value});
                code.invokeStaticMethod(ClassLiteral<net.sf.saxon.expr.sort.LocalOrderComparer>.Value, "getInstance", new Class[]{});
                code.invokeConstructor(ClassLiteral<net.sf.saxon.expr.sort.DocumentOrderIterator>.Value, new[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.sort.ItemOrderComparer>.Value});
            } else {
                compiler.compileToItem(indexArg);
                ExpressionCompiler.visitLineNumber(compiler, code, expression);
                // The single value is cast to AtomicValue; a null (empty) value pushes an
                // EmptyIterator and jumps straight to endKey, skipping the result local and the
                // subtree filter.
                code.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
                name = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
                code.storeLocal(name);
                code.loadLocal(name);
                code.ifNonNull(notNullKey.label());
                code.invokeStaticMethod(ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance", new Class[]{});
                code.goTo(endKey);
                methodInfo.placeLabel(notNullKey);
                // Pushes the receiver and then the arguments in selectByKey's order: key set, root
                // cast to DocumentInfo, value, context.
                code.loadLocal(controller);
                code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "getKeyManager", new Class[]{});
                code.loadLocal(keySetLoc);
                code.loadLocal(root);
                code.checkClass(ClassLiteral<net.sf.saxon.om.DocumentInfo>.Value);
                code.loadLocal(name);
                compiler.generateGetContext();
                code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.KeyManager>.Value, "selectByKey", new[]{ClassLiteral<net.sf.saxon.trans.KeyDefinitionSet>.Value, ClassLiteral<net.sf.saxon.om.DocumentInfo>.Value, ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
                methodInfo.releaseLocal(name);
            }
            // Both lookup paths arrive here with an iterator on the stack, and it is stored so the
            // branches below can reload it.
            name = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            code.storeLocal(name);
            // When getInternal() is true, the lookup result is returned unfiltered, whatever the
            // origin.
            if(((net.sf.saxon.functions.KeyFn) expression).getInternal()) {
                code.loadLocal(name);
            } else {
                visitAnnotation(compiler, "KeyFnCompiler - internalIsFalse");
                LabelInfo searchSubtree = methodInfo.newLabel("searchSubtree");
                code.loadLocal(origin);
                code.loadLocal(root);
                // Compares origin with root by reference; when origin is the root itself, the
                // iterator is returned without filtering.
                code.ifCmp(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value), org.objectweb.asm.commons.GeneratorAdapter.NE, searchSubtree.label());
                code.loadLocal(name);
                code.goTo(endKey);
                methodInfo.placeLabel(searchSubtree);
                visitAnnotation(compiler, "Filtering key subtree");
                // Otherwise the results pass through an ItemMappingIterator whose function is a
                // KeyFn.SubtreeFilter built over origin.
                code.newInstance(ClassLiteral<net.sf.saxon.expr.ItemMappingIterator>.Value);
                code.dup();
                code.loadLocal(name);
                code.newInstance(ClassLiteral<net.sf.saxon.functions.KeyFn.SubtreeFilter>.Value);
                code.dup();
                code.loadLocal(origin);
                code.invokeConstructor(ClassLiteral<net.sf.saxon.functions.KeyFn.SubtreeFilter>.Value, new[]{ClassLiteral<net.sf.saxon.om.NodeInfo>.Value});
                code.invokeConstructor(ClassLiteral<net.sf.saxon.expr.ItemMappingIterator>.Value, new[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.ItemMappingFunction>.Value});
            }
            methodInfo.releaseLocal(name);
            // Every non-throwing path meets here with one iterator on the stack, and checkClass
            // gives the merged value the SequenceIterator type.
            methodInfo.placeLabel(endKey);
            code.checkClass(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            // These releases come after all the code that reads the locals has been emitted.
            methodInfo.releaseLocal(keySetLoc);
            methodInfo.releaseLocal(controller);
            methodInfo.releaseLocal(contextItem);
            methodInfo.releaseLocal(origin);
            methodInfo.releaseLocal(root);
        }
    }
}
