/*
 * Generates bytecode that, at run time, turns the value of a computed element constructor's name
 * expression into a FingerprintedQName left on the operand stack. pushNodeName evaluates the name
 * to one atomic item and splits it into prefix, local name and namespace URI, which are held in
 * method locals. It then resolves or computes the URI and checks the reserved xmlns and xml
 * bindings before building the name. Each failure path raises a dynamic error whose code depends
 * on whether the constructor came from XSLT, then jumps to the common end label.
 * outputNamespaceNodes emits nothing, and identifyExpression only tags the generated code with an
 * annotation.
 */
using System;
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.ee.bytecode
{
	
	public class ComputedElementCompiler:ElementCreatorCompiler
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ComputedElementCompiler():base()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override protected internal void  pushNodeName(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			ComputedElement compElem = (ComputedElement) expression;
			Expression nameExp = compElem.getNameExp();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			// All labels are created up front, but which ones get placed depends on compile-time
			// choices: whether QName-typed names are allowed and whether a namespace expression
			// exists.
			com.weldelia.ee.bytecode.util.LabelInfo notNullEle = methodInfo.newLabel("notNullEle");
			com.weldelia.ee.bytecode.util.LabelInfo notNullEle2 = methodInfo.newLabel("notNullEle2");
			com.weldelia.ee.bytecode.util.LabelInfo notNullEle3 = methodInfo.newLabel("notNullEle3");
			com.weldelia.ee.bytecode.util.LabelInfo uriNotNull = methodInfo.newLabel("uriNotNull");
			com.weldelia.ee.bytecode.util.LabelInfo notStrInstance = methodInfo.newLabel("notStrInstance");
			com.weldelia.ee.bytecode.util.LabelInfo notQNameInstance = methodInfo.newLabel("notQNameInstance");
			com.weldelia.ee.bytecode.util.LabelInfo endCompElem = methodInfo.newLabel("endCompElem");
			com.weldelia.ee.bytecode.util.LabelInfo end1 = methodInfo.newLabel("end1");
			com.weldelia.ee.bytecode.util.LabelInfo doneCompElem = methodInfo.newLabel("doneCompElem");
			com.weldelia.ee.bytecode.util.LabelInfo test1 = methodInfo.newLabel("test1");
			com.weldelia.ee.bytecode.util.LabelInfo allocLab = methodInfo.newLabel("allocLab");
			com.weldelia.ee.bytecode.util.LabelInfo notEqual = methodInfo.newLabel("notEqual");
			com.weldelia.ee.bytecode.util.LabelInfo notEqual2 = methodInfo.newLabel("notEqual2");
			com.weldelia.ee.bytecode.util.LabelInfo XMLNSTest = methodInfo.newLabel("XMLNSTest");
			
			int localName = methodInfo.allocateLocal(ClassLiteral<System.String>.Value);
			int nsUri = methodInfo.allocateLocal(ClassLiteral<System.String>.Value);
			// nsUri starts as null so the code after test1 can tell whether a QName value already
			// supplied a URI. The string path leaves it null, while the QName path always sets it
			// to a non-null value.
			generator.pushNull();
			generator.storeLocal(nsUri);
			int prefix = methodInfo.allocateLocal(ClassLiteral<System.String>.Value);
			int qnameStr = methodInfo.allocateLocal(ClassLiteral<java.lang.CharSequence>.Value);
		
			// The name is evaluated to a single item. A null reference stands for the empty
			// sequence and is rejected, because an element needs a name.
			compiler.compileToItem(nameExp);
			generator.checkClass(ClassLiteral<AtomicValue>.Value);
			generator.dup();
			generator.ifNonNull(notNullEle.label());
			generator.pop();
			compiler.generateDynamicError("Invalid element name (empty sequence)", compElem.isXSLT() ? "XTDE0820" : "XPTY0004", compElem.getLocation(), false);
			generator.goTo(endCompElem);
			// exit if this expression returns an empty sequence
			methodInfo.placeLabel(notNullEle);
			// The atomic item is on the stack here. A string value is trimmed and parsed as a
			// lexical QName; any other item goes to the QName-value branch at notStrInstance.
			generator.dup();
			generator.ifNotInstance(ClassLiteral<StringValue>.Value, notStrInstance);
			generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new java.lang.Class[0]);
			generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "trimWhitespace", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
			generator.storeLocal(qnameStr);
			
			generator.loadLocal(qnameStr);
			com.weldelia.ee.bytecode.util.LabelInfo tryBegin = methodInfo.newLabel("tryBegin");
			com.weldelia.ee.bytecode.util.LabelInfo tryEnd = methodInfo.newLabel("tryEnd");
			com.weldelia.ee.bytecode.util.LabelInfo catchBegin = methodInfo.newLabel("catchBegin");
			// getQNameParts is wrapped in a handler for QNameException, so a malformed lexical
			// name becomes a dynamic error quoting the trimmed string held in qnameStr.
			generator.visitTryCatchBlock(tryBegin, tryEnd, catchBegin, "net/sf/saxon/om/QNameException");
			methodInfo.placeLabel(tryBegin);
			generator.invokeStaticMethod(ClassLiteral<NameChecker>.Value, "getQNameParts", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
			methodInfo.placeLabel(tryEnd);
			
			// The returned array holds the prefix at index 0 and the local name at index 1. The
			// dup keeps the array for the second load, so the two loads together consume it and
			// leave the stack empty.
			generator.dup();
			generator.push(0);
			generator.arrayLoad(org.objectweb.asm.Type.getType(ClassLiteral<System.String>.Value));
			generator.storeLocal(prefix);
			generator.push(1);
			generator.arrayLoad(org.objectweb.asm.Type.getType(ClassLiteral<System.String>.Value));
			generator.storeLocal(localName);
			// nsUri is still null on this path, so after test1 the URI is resolved from the prefix
			// or from the namespace expression.
			generator.goTo(test1);
			methodInfo.placeLabel(catchBegin);
			compiler.generateParameterizedDynamicError(new com.weldelia.ee.bytecode.util.MessageTemplate(generator, "Invalid element name: <{$1}>", qnameStr), compElem.isXSLT() ? "XTDE0820" : "XQDY0074", compElem.getLocation(), false);
			
			methodInfo.placeLabel(notStrInstance);
			// This is decided at compile time. The QName branch is generated only when the
			// constructor allows a QName-typed name; otherwise any non-string item raises a type
			// error.
			if (compElem.isAllowNameAsQName())
			{
				generator.dup();
				generator.ifNotInstance(ClassLiteral<QNameValue>.Value, notQNameInstance);
				generator.checkCast(org.objectweb.asm.Type.getType(ClassLiteral<QNameValue>.Value));
				generator.dup();
				generator.invokeInstanceMethod(ClassLiteral<QNameValue>.Value, "getLocalName", new java.lang.Class[0]);
				generator.storeLocal(localName);
				generator.dup();
				generator.invokeInstanceMethod(ClassLiteral<QNameValue>.Value, "getNamespaceURI", new java.lang.Class[0]);
				generator.storeLocal(nsUri);
				// A QName with a null namespace is normalised to the empty string. This keeps
				// nsUri non-null, which tells the code after test1 that the URI is already known.
				generator.loadLocal(nsUri);
				generator.ifNonNull(notNullEle2.label());
				generator.push("");
				generator.storeLocal(nsUri);
				methodInfo.placeLabel(notNullEle2);
				// getPrefix consumes the last copy of the QName value, so the stack is empty when
				// the xmlns prefix check runs.
				generator.invokeInstanceMethod(ClassLiteral<QNameValue>.Value, "getPrefix", new java.lang.Class[0]);
				generator.storeLocal(prefix);
				generator.loadLocal(prefix);
				generator.push("xmlns");
				generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
				generator.ifFalse(notEqual);
				compiler.generateDynamicError("Computed element name has prefix xmlns", "XQDY0096", compElem.getLocation(), false);
				generator.goTo(endCompElem);
				methodInfo.placeLabel(notEqual);
				generator.goTo(test1);
				methodInfo.placeLabel(notQNameInstance);
				// Reached when the item is neither a string nor a QName value, for example when
				// the name expression yields an integer.
				compiler.generateDynamicError("Computed element name has incorrect type", compElem.isXSLT() ? "XTDE0820" : "XPTY0004", compElem.getLocation(), true);
				generator.goTo(endCompElem);
			}
			else
			{
				compiler.generateDynamicError("Computed element name has incorrect type", compElem.isXSLT() ? "XTDE0820" : "XPTY0004", compElem.getLocation(), true);
				generator.goTo(endCompElem);
			}
			
			// At test1, prefix and localName are set. nsUri is non-null only when a QName value
			// supplied it, and in that case that URI takes precedence over prefix resolution and
			// over the namespace expression.
			methodInfo.placeLabel(test1);
			// Compute the namespace URI
			
			Expression nsExp = compElem.getNamespaceExp();
			if (nsExp == null)
			{
				generator.loadLocal(nsUri);
				generator.ifNonNull(uriNotNull.label());
				// The namespace resolver is stored as a static of the generated class and pushed
				// as the receiver. getURIForPrefix is called with true as its second argument, and
				// a null result means the prefix has no binding.
				ExpressionCompiler.allocateStatic(compiler, compElem.getNamespaceResolver());
				generator.loadLocal(prefix);
				generator.push(true);
				generator.invokeInstanceMethod(ClassLiteral<NamespaceResolver>.Value, "getURIForPrefix", new java.lang.Class[]{ClassLiteral<System.String>.Value, java.lang.Boolean.TYPE});
				generator.dup();
				generator.ifNonNull(notNullEle3.label());
				generator.pop();
				compiler.generateParameterizedDynamicError(new com.weldelia.ee.bytecode.util.MessageTemplate(generator, "Undeclared prefix in element name: {$1}", prefix), compElem.isXSLT() ? "XTDE0830" : "XQDY0074", compElem.getLocation(), false);
				generator.goTo(endCompElem);
				methodInfo.placeLabel(notNullEle3);
				generator.storeLocal(nsUri);
				methodInfo.placeLabel(uriNotNull);
			}
			else
			{
				// Even with a namespace expression, a URI already taken from a QName value wins
				// and the expression is not evaluated.
				generator.loadLocal(nsUri);
				generator.ifNonNull(uriNotNull.label());
				
				// A string literal namespace is pushed as a constant with no run-time URI check.
				// Any other expression is evaluated to a string and checked with
				// StandardURIChecker.
				if (nsExp is StringLiteral)
				{
					generator.push(((StringLiteral) nsExp).getStringValue());
					generator.storeLocal(nsUri);
				}
				else
				{
					compiler.compileToPrimitive(nsExp, ClassLiteral<System.String>.Value, com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
					generator.storeLocal(nsUri);
					generator.invokeStaticMethod(ClassLiteral<StandardURIChecker>.Value, "getInstance", new java.lang.Class[0]);
					generator.loadLocal(nsUri);
					generator.invokeInstanceMethod(ClassLiteral<StandardURIChecker>.Value, "isValidURI", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
					generator.ifTrue(uriNotNull);
					compiler.generateDynamicError("The value of the namespace attribute must be a valid URI", "XTDE0835", compElem.getLocation(), false);
					generator.goTo(endCompElem);
				}
				// An empty URI means no namespace, so the prefix is dropped. For example, prefix
				// "p" with URI "" gives an unprefixed name.
				methodInfo.placeLabel(uriNotNull);
				generator.loadLocal(nsUri);
				generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "length", new java.lang.Class[0]);
				generator.push(0);
				generator.ifCmp(org.objectweb.asm.Type.getType(java.lang.Integer.TYPE), org.objectweb.asm.commons.GeneratorAdapter.NE, notEqual2.label());
				
				generator.push("");
				generator.storeLocal(prefix);
				methodInfo.placeLabel(notEqual2);
				// On this path a prefix of xmlns is not an error. It is replaced by x-xmlns, so
				// the built name never carries that reserved prefix.
				generator.loadLocal(prefix);
				generator.push("xmlns");
				generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
				generator.ifFalse(doneCompElem);
				generator.push("x-xmlns");
				generator.storeLocal(prefix);
			}
			
			// No element may be placed in the namespace reserved for xmlns declarations, whatever
			// its prefix.
			methodInfo.placeLabel(doneCompElem);
			generator.loadLocal(nsUri);
			generator.push("http://www.w3.org/2000/xmlns/");
			generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
			generator.ifFalse(XMLNSTest);
			
			compiler.generateParameterizedDynamicError(new com.weldelia.ee.bytecode.util.MessageTemplate(generator, "Cannot create element in namespace {$1}", nsUri), compElem.isXSLT() ? "XTDE0835" : "XQDY0096", compElem.getLocation(), false);
			generator.goTo(endCompElem);
			// The two equals results are compared as booleans, so the XML namespace and the xml
			// prefix must occur together or not at all. For example, prefix "xml" with URI "urn:a"
			// gives false against true. The generated code then builds an exception through
			// Callback.makeXmlNamespaceException, passing the XSLT flag, system id and line
			// number, and throws it.
			methodInfo.placeLabel(XMLNSTest);
			generator.loadLocal(nsUri);
			generator.push(NamespaceConstant.XML);
			generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
			generator.loadLocal(prefix);
			generator.push("xml");
			generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
			generator.ifCmp(org.objectweb.asm.Type.getType(java.lang.Boolean.TYPE), org.objectweb.asm.commons.GeneratorAdapter.EQ, allocLab.label());
			
			generator.loadLocal(prefix);
			generator.loadLocal(nsUri);
			generator.push(compElem.isXSLT());
			generator.push(compElem.getLocation().getSystemId());
			generator.push(compElem.getLocation().getLineNumber());
			generator.invokeStaticMethod(ClassLiteral<com.weldelia.ee.bytecode.util.Callback>.Value, "makeXmlNamespaceException", new java.lang.Class[]{ClassLiteral<System.String>.Value, ClassLiteral<System.String>.Value, java.lang.Boolean.TYPE, ClassLiteral<System.String>.Value, java.lang.Integer.TYPE});
			generator.throwException();
			
			// Only reached when every check passed. The FingerprintedQName is constructed from
			// prefix, URI and local name in that order and left on the stack as the result.
			methodInfo.placeLabel(allocLab);
			generator.newInstance(ClassLiteral<FingerprintedQName>.Value);
			generator.dup();
			generator.loadLocal(prefix);
			generator.loadLocal(nsUri);
			generator.invokeInstanceMethod(ClassLiteral<System.Object>.Value, "toString", new java.lang.Class[0]);
			generator.loadLocal(localName);
			generator.invokeConstructor(ClassLiteral<FingerprintedQName>.Value, new java.lang.Class[]{ClassLiteral<System.String>.Value, ClassLiteral<System.String>.Value, ClassLiteral<System.String>.Value});
			
			// Error branches jump here. Releasing the locals is compile-time bookkeeping that
			// frees their slots for later allocation in the same method.
			methodInfo.placeLabel(endCompElem);
			methodInfo.releaseLocal(localName);
			methodInfo.releaseLocal(nsUri);
			methodInfo.releaseLocal(prefix);
		}
		
		
		/// <summary>
		/// Overridden to generate no instructions, so this compiler outputs no namespace nodes.
		/// </summary>
		override protected internal void  outputNamespaceNodes(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void identifyExpression(com.weldelia.ee.bytecode.util.CompilerService compiler, Expression expression, System.String evalMode)
		{
			// The annotation text combines a fixed tag with the evaluation mode, for example
			// "ComputedElement-" followed by the mode string passed in.
			ExpressionCompiler.visitAnnotation(compiler, "ComputedElement-"+evalMode);
		}
	}
}
