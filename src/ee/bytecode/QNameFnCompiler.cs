/*
 * Generates bytecode for the two-argument fn:QName function: the first argument gives the
 * namespace URI and the second the lexical QName. The URI, or null when the first item is null, is
 * kept in a local. The lexical name is split into prefix and local part, a non-empty prefix is
 * checked as an NCName, and a QNameValue of type xs:QName is built. A QNameException becomes an
 * FOCA0002 dynamic error carrying its message. An XPathException gets the expression location
 * before being rethrown.
 */
using System;
using Location = net.sf.saxon.expr.parser.Location;
using NameChecker = net.sf.saxon.om.NameChecker;
using QNameException = net.sf.saxon.om.QNameException;
using QNameValue = net.sf.saxon.value.QNameValue;
using StringValue = net.sf.saxon.value.StringValue;
using Exception = java.lang.Exception;
using Type = org.objectweb.asm.Type;
using jlClass = java.lang.Class;

namespace com.weldelia.ee.bytecode
{
	public class QNameFnCompiler : com.weldelia.ee.bytecode.ToItemCompiler
	{
		public QNameFnCompiler() : 
				base()
		{
		}

		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			com.weldelia.ee.bytecode.util.LabelInfo gotURI = method.newLabel("qnameNotNull");
			com.weldelia.ee.bytecode.util.LabelInfo hadURI = method.newLabel("uriLab");
			com.weldelia.ee.bytecode.util.LabelInfo go = method.newLabel("endTryCatch");
			com.weldelia.ee.bytecode.util.LabelInfo isValid = method.newLabel("nameOK");
			com.weldelia.ee.bytecode.util.LabelInfo startTryCatch1 = method.newLabel("L0");
			com.weldelia.ee.bytecode.util.LabelInfo endTryCatch1 = method.newLabel("L1");
			com.weldelia.ee.bytecode.util.LabelInfo startTryCatch2 = method.newLabel("L0_1");
			com.weldelia.ee.bytecode.util.LabelInfo endTryCatch2 = method.newLabel("L1_1");
			com.weldelia.ee.bytecode.util.LabelInfo tryCatchLabel1 = method.newLabel("L2");
			com.weldelia.ee.bytecode.util.LabelInfo tryCatchLabel2 = method.newLabel("L3");
			net.sf.saxon.expr.SystemFunctionCall sfc = (net.sf.saxon.expr.SystemFunctionCall) expression;
			//  handle 2-argument QName function
			compiler.compileToItem(sfc.getArg(0));
			gen.checkClass(typeof(net.sf.saxon.value.AtomicValue));
			gen.dup();
			// A null item leaves null as the URI; otherwise the item's string value is taken.
			gen.ifNonNull(gotURI.label());
			gen.pop();
			gen.pushNull();
			gen.goTo(hadURI);
			method.placeLabel(gotURI);
			gen.invokeInstanceMethod(typeof(net.sf.saxon.value.AtomicValue), "getStringValue", new jlClass[0]);
			method.placeLabel(hadURI);
			// The URI is stored in a local so the stack stays free while the name is parsed; it is
			// reloaded later as the second constructor argument.
			int uriSlot = method.allocateLocal(typeof(string));
			gen.storeLocal(uriSlot);
			// Both handlers cover the same range, from just before the new QNameValue to just
			// after its constructor. Failures of either exception type while parsing or
			// constructing are caught.
			gen.visitTryCatchBlock(startTryCatch1, endTryCatch1, tryCatchLabel1, "net/sf/saxon/om/QNameException");
			gen.visitTryCatchBlock(startTryCatch2, endTryCatch2, tryCatchLabel2, "net/sf/saxon/trans/XPathException");
			method.placeLabel(startTryCatch1);
			method.placeLabel(startTryCatch2);
			// The uninitialized QNameValue and its duplicate stay at the bottom of the operand
			// stack until invokeConstructor consumes them together with the five arguments.
			gen.newInstance(typeof(net.sf.saxon.value.QNameValue));
			gen.dup();
			compiler.compileToPrimitive(sfc.getArg(1), typeof(java.lang.CharSequence), com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
			// The loads below use element 0 of the returned array as the prefix and element 1 as
			// the local part; for example, "xs:integer" gives "xs" and "integer".
			gen.invokeStaticMethod(typeof(net.sf.saxon.om.NameChecker), "getQNameParts", typeof(java.lang.CharSequence));
			int partsSlot = method.allocateLocal(typeof(string[]));
			gen.storeLocal(partsSlot);
			//  1. check for malformed prefix
			gen.loadLocal(partsSlot);
			gen.push(0);
			gen.arrayLoad(Type.getType(typeof(string)));
			gen.invokeInstanceMethod(typeof(string), "length", new jlClass[0]);
			// A zero-length prefix jumps straight to isValid and skips the NCName check.
			gen.ifZCmp(org.objectweb.asm.Opcodes.__Fields.IFEQ, isValid.label());
			gen.loadLocal(partsSlot);
			gen.push(0);
			gen.arrayLoad(Type.getType(typeof(string)));
			gen.invokeStaticMethod(typeof(net.sf.saxon.om.NameChecker), "isValidNCName", typeof(java.lang.CharSequence));
			gen.ifTrue(isValid);
			// The invalid prefix is pushed again just before the FOCA0002 error is generated from
			// the message template.
			gen.loadLocal(partsSlot);
			gen.push(0);
			gen.arrayLoad(Type.getType(typeof(string)));
			compiler.generateParameterizedDynamicError(new com.weldelia.ee.bytecode.util.MessageTemplate(gen, "Malformed prefix in QName: ($1}", -1), "FOCA0002", expression.getLocation(), false);
			gen.goTo(go);
			method.placeLabel(isValid);
			// The constructor arguments, in order, are prefix, URI, local part, the static
			// xs:QName type and true.
			gen.loadLocal(partsSlot);
			gen.push(0);
			gen.arrayLoad(Type.getType(typeof(string)));
			gen.loadLocal(uriSlot);
			gen.loadLocal(partsSlot);
			gen.push(1);
			gen.arrayLoad(Type.getType(typeof(string)));
			bytecode.ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.type.BuiltInAtomicType.QNAME);
			gen.push(1);
			gen.invokeConstructor(typeof(net.sf.saxon.value.QNameValue), new jlClass[]{typeof(string), typeof(string), typeof(string), typeof(net.sf.saxon.type.AtomicType), java.lang.Boolean.TYPE});
			method.placeLabel(endTryCatch1);
			method.placeLabel(endTryCatch2);
			// The normal path skips both handlers and reaches go with the new QNameValue on the
			// stack.
			gen.goTo(go.label());
			method.placeLabel(tryCatchLabel1);
			// The caught exception is on the stack, and its message becomes the FOCA0002 error
			// text.
			gen.invokeInstanceMethod(typeof(java.lang.Exception), "getMessage", new jlClass[0]);
			compiler.generateParameterizedDynamicError(bytecode.util.MessageFromStack.getInstance(), "FOCA0002", expression.getLocation(), false);
			gen.goTo(go.label());
			method.placeLabel(tryCatchLabel2);
			// maybeSetLocation consumes the duplicate, so the original exception is still on the
			// stack to be thrown.
			gen.dup();
			bytecode.ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			gen.invokeInstanceMethod(typeof(net.sf.saxon.trans.XPathException), "maybeSetLocation", typeof(net.sf.saxon.expr.parser.Location));
			gen.throwException();
			method.placeLabel(go);
		}

	}
}
