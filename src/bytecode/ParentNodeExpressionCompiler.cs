/*
 * Emits bytecode that evaluates `..` (the parent of the context item) inside a generated method.
 * getNode does the work: it emits code that reads the context item, throws XPDY0002 if there is
 * none, throws XPTY0020 if it is not a node, and otherwise leaves the result of getParent on the
 * operand stack. compileToItem emits only that code. compileToIterator also wraps the item in a
 * single-item iterator. pushXPathException builds each error object while compiling and emits code
 * that attaches the runtime context and throws it.
 */
using System;

using IKVM.Attributes;

using javax.xml.transform;

using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;


using org.objectweb.asm;

using com.weldelia.bytecode.util;

namespace com.weldelia.bytecode {

	/**
	 * A compiler for a parent::node() expression
	 */

	public class ParentNodeExpressionCompiler : ToIteratorCompiler {
		
		[LineNumberTable(15)]
		public ParentNodeExpressionCompiler() {
		}

		[LineNumberTable(new byte[]{159, 164, 104})]
		[ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		public override void compileToItem(CompilerService compiler, Expression expression) {
			getNode(compiler, expression);
		}
		
		[LineNumberTable(new byte[]{159, 171, 104, 127, 4})]
		[ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		public override void compileToIterator(CompilerService compiler, Expression expression) {
			getNode(compiler, expression);
			// makeIterator takes whatever getParent returned, as left on the stack by getNode, and
			// turns it into an iterator.
			compiler.getCurrentGenerator().invokeStaticMethod(typeof(SingletonIterator), "makeIterator", new java.lang.Class[]{typeof(Item)});
		}
		
		[LineNumberTable(new byte[]{159, 178, 103, 103, 102, 118, 108, 103, 108, 109, 109, 103, 108, 146, 103, 103, 112, 114, 103, 107, 118, 104, 104, 114, 136, 103})]
		[ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		public virtual void getNode(CompilerService compiler, Expression expression) {
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(typeof(XPathContext), "getContextItem", new java.lang.Class[0]);
			// The context item goes into a local slot because three separate steps need it: the
			// null test, the instanceof test and the cast. Each of those consumes its stack copy.
			int contextItemSlot = currentMethod.allocateLocal(typeof(Item));
			currentGenerator.storeLocal(contextItemSlot);
			LabelInfo parentNotNull = currentMethod.newLabel("parentNotNull");
			LabelInfo notInstance = currentMethod.newLabel("notInstance");
			LabelInfo endParent = currentMethod.newLabel("endParent");
			currentGenerator.loadLocal(contextItemSlot);
			// When a context item exists, control jumps past the throw. When it is absent, control
			// falls into the XPDY0002 exception code.
			currentGenerator.ifNonNull(parentNotNull.label());
			pushXPathException(compiler, "The context item is absent", "XPDY0002", expression);
			currentMethod.placeLabel(parentNotNull);
			currentGenerator.loadLocal(contextItemSlot);
			currentGenerator.instanceOf(org.objectweb.asm.Type.getType(typeof(NodeInfo)));
			// This branches on the int that instanceof pushed, sending non-node items to the
			// XPTY0020 error path.
			currentGenerator.ifZCmp(153, notInstance.label());
			currentGenerator.loadLocal(contextItemSlot);
			// The cast lets the verifier accept the NodeInfo.getParent call on a value typed as
			// Item.
			currentGenerator.checkClass(typeof(NodeInfo));
			currentGenerator.invokeInstanceMethod(typeof(NodeInfo), "getParent", new java.lang.Class[0]);
			// Skipping the error code means the success path reaches endParent with exactly the
			// parent value on the stack.
			currentGenerator.goTo(endParent);
			currentMethod.placeLabel(notInstance);
			pushXPathException(compiler, "The context item for the parent axis (..) is not a node", "XPTY0020", expression);
			currentMethod.placeLabel(endParent);
			// The slot is released only after its last load, so later code can reuse it.
			currentMethod.releaseLocal(contextItemSlot);
		}
		
		[LineNumberTable(15)]
		private void pushXPathException(CompilerService compiler, string message, string code, SourceLocator locator) {
			Generator currentGenerator = compiler.getCurrentGenerator();
			XPathException exception = new XPathException(message, code);
			exception.setLocator(locator);
			// This leaves a reference to the prebuilt exception on the stack, which the dup below
			// relies on.
			ExpressionCompiler.allocateStatic(compiler, exception);
			// One copy is consumed by setXPathContext and the other remains for the throw.
			currentGenerator.dup();
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(typeof(XPathException), "setXPathContext", new java.lang.Class[]{typeof(XPathContext)});
			currentGenerator.throwException();
		}
	}
}
