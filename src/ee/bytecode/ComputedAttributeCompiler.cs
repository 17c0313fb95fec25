/*
 * Emits JVM bytecode through ASM's GeneratorAdapter for a computed attribute constructor, in two
 * forms. compileToPush sends the attribute to the current Receiver through attribute(...), and
 * compileToItem builds a standalone Orphan attribute node. Both call pushNodeName, which generates
 * the runtime code that turns the name expression, and an optional namespace expression, into a
 * FingerprintedQName, raising XQuery or XSLT dynamic errors for invalid names. Each public method
 * evaluates select to a CharSequence, with an empty result giving an empty string, and emits
 * validation through FixedAttributeCompiler. compileToItem and pushNodeName release the locals
 * they allocate once the generated code no longer reads them.
 */
using com.weldelia.ee.bytecode.util;

using ikvm.@internal;

using java.lang;

using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

using org.objectweb.asm;
using org.objectweb.asm.commons;
using Type = org.objectweb.asm.Type;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	///     Generates bytecode for an expression that constructs an attribute node
	/// </summary>
	public class ComputedAttributeCompiler : ToPushCompiler
	{
		[IKVM.Attributes.LineNumberTable(26)]
		public ComputedAttributeCompiler()
		{
		}

		/// <summary>
		/// Generates code that pushes the arguments of Receiver.attribute in order (receiver, name,
		/// type annotation, value, location, options) and then invokes it, so the attribute is
		/// written to the receiver rather than returned. Unlike compileToItem, the name expression
		/// is evaluated here before select.
		/// </summary>
		[IKVM.Attributes.Throws(new string[]
		            {
			            "com.weldelia.ee.bytecode.util.CannotCompileException"
		            })]
		[IKVM.Attributes.LineNumberTable(
			new byte[]
				{
					159, 173, 103, 103, 108, 107, 136, 108, 104, 109, 130, 102, 104, 109, 104, 136, 109, 100,
					138, 245, 69, 145, 143, 104, 118, 107, 114, 126, 168, 104, 103, 127, 31, 99, 137
				})]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			var generator = compiler.getCurrentGenerator();
			var method = compiler.getCurrentMethod();
			var select = ((ComputedAttribute) expression).getSelect();
			ExpressionCompiler.visitAnnotation(compiler, "ComputedAttributeCompiler - push");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			var options = ((ComputedAttribute) expression).getOptions();
			var location = expression.getLocation();
			var notEqual = method.newLabel("notEqual");
			// The receiver goes first because it is the target of the final attribute call;
			// everything pushed after it becomes an argument of that call.
			compiler.generateGetReceiver();
			pushNodeName(compiler, expression);
			// The name is stored and reloaded so that one copy stays on the stack as the first
			// argument, while nameVar supplies it again to the validation code and to the xml:id
			// fingerprint test.
			var nameVar = generator.newLocal(ClassLiteral<NodeName>.Value);
			generator.storeLocal(nameVar);
			generator.loadLocal(nameVar);
			var schemaType = ((ComputedAttribute) expression).getSchemaType();
			// With no schema type the attribute is annotated as untypedAtomic; otherwise the type
			// object is made available to the generated code as a static and pushed as the
			// SimpleType argument.
			if (schemaType != null)
			{
				ExpressionCompiler.allocateStatic(compiler, schemaType);
			}
			else
			{
				generator.getStaticField(ClassLiteral<BuiltInAtomicType>.Value, "UNTYPED_ATOMIC",
					ClassLiteral<BuiltInAtomicType>.Value);
			}

			// An empty select result is handled according to OnEmpty.RETURN_EMPTY_STRING, giving the CharSequence
			// value.
			compiler.compileToPrimitive(select, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			// The validation code is emitted after the value is on the stack and is given nameVar,
			// so it can refer to the computed name without recomputing it.
			FixedAttributeCompiler.generateAttributeValidationPushCode(compiler, (ComputedAttribute) expression, null,
				nameVar);
			generator.loadLocal(nameVar);
			// When the name is xml:id, the value is whitespace-collapsed before
			// being pushed. The NE mode jumps past the collapse when the fingerprint differs.
			generator.invokeInstanceMethod(ClassLiteral<NodeName>.Value, "getFingerprint", new Class[0]);
			generator.push(StandardNames.XML_ID);
			// The stack holds the value under the fingerprint and XML_ID; ifICmp pops both ints,
			// so on the fall-through path collapseWhitespace takes the value and replaces it with
			// the collapsed form.
			generator.ifICmp(GeneratorAdapter.NE, notEqual.label());
			generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "collapseWhitespace", new Class[]
			                                                                                    {
				                                                                                    ClassLiteral<CharSequence>.Value
			                                                                                    });
			method.placeLabel(notEqual);
			// Location and options are the last two arguments; options is a compile-time int
			// pushed as a constant.
			ExpressionCompiler.allocateStatic(compiler, location);
			generator.push(options);
			// The parameter list here has to match the push order above exactly, or the call will
			// not line up with the stack contents.
			generator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "attribute", new Class[]
			                                                                          {
				                                                                          ClassLiteral<NodeName>.Value,
				                                                                          ClassLiteral<SimpleType>.Value,
				                                                                          ClassLiteral<CharSequence>.Value,
				                                                                          ClassLiteral<Location>.Value, Integer.TYPE
			                                                                          });
		}

		/// <summary>
		/// Generates code that builds an attribute node with no receiver. The value is computed
		/// first and kept in valueVar. An Orphan is then created with the Configuration taken from
		/// the XPathContext and given its node kind, string value and name. Unlike compileToPush,
		/// select is evaluated here before the name expression.
		/// </summary>
		[IKVM.Attributes.Throws(new string[]
		            {
			            "com.weldelia.ee.bytecode.util.CannotCompileException"
		            })]
		[IKVM.Attributes.LineNumberTable(
			new byte[]
				{
					31, 103, 103, 107, 135, 103, 145, 109, 136, 130, 112, 102, 102, 118, 121, 109, 104, 104, 103,
					126, 104, 104, 126, 104, 104, 126, 136, 135, 99, 135, 104, 106
				})]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			var generator = compiler.getCurrentGenerator();
			var method = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "ComputedAttributeCompiler - item");
			var computedAttribute = (ComputedAttribute) expression;
			var select = computedAttribute.getSelect();
			compiler.compileToPrimitive(select, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			// The value is parked in a local because the Orphan must exist on the stack before
			// setStringValue can be called on it.
			var valueVar = method.allocateLocal(ClassLiteral<CharSequence>.Value);
			generator.storeLocal(valueVar);
			// The dup keeps one reference to the new Orphan after the constructor call consumes
			// the other.
			generator.newInstance(Type.getType(ClassLiteral<Orphan>.Value));
			generator.dup();
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getConfiguration", new Class[0]);
			generator.invokeConstructor(ClassLiteral<Orphan>.Value, new Class[]
			                                                        {
				                                                        ClassLiteral<Configuration>.Value
			                                                        });
			// The orphan is reloaded before each setter call, since each call takes the orphan
			// reference off the stack.
			var orphanVar = method.allocateLocal(ClassLiteral<Orphan>.Value);
			generator.storeLocal(orphanVar);
			generator.loadLocal(orphanVar);
			// The attribute node kind is pushed as the short argument to setNodeKind.
			generator.push(net.sf.saxon.type.Type.ATTRIBUTE);
			generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeKind", new Class[]
			                                                                         {
				                                                                         Short.TYPE
			                                                                         });
			generator.loadLocal(orphanVar);
			generator.loadLocal(valueVar);
			generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setStringValue", new Class[]
			                                                                             {
				                                                                             ClassLiteral<CharSequence>.Value
			                                                                             });
			generator.loadLocal(orphanVar);
			// pushNodeName leaves the NodeName above the orphan reference, so it becomes the
			// argument of setNodeName.
			pushNodeName(compiler, expression);
			generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeName", new Class[]
			                                                                          {
				                                                                          ClassLiteral<NodeName>.Value
			                                                                          });
			// The final load leaves the orphan on the stack for the code emitted by
			// validateOrphanAttribute.
			generator.loadLocal(orphanVar);
			FixedAttributeCompiler.validateOrphanAttribute(compiler, computedAttribute);
			method.releaseLocal(valueVar);
			method.releaseLocal(orphanVar);
		}

		/// <summary>
		/// Called by both compile methods. On every path that reaches the FingerprintedQName
		/// constructor it leaves exactly one name object on the stack. For example, the string
		/// "p:attr" with no namespace expression is trimmed, split into prefix "p" and local name
		/// "attr", and "p" is resolved through the expression's namespace resolver.
		/// </summary>
		[IKVM.Attributes.Throws(new string[]
		            {
			            "com.weldelia.ee.bytecode.util.CannotCompileException"
		            })]
		[IKVM.Attributes.LineNumberTable(
			new byte[]
				{
					81, 103, 103, 103, 103, 104, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110,
					110, 110, 110, 142, 110, 110, 102, 104, 110, 102, 136, 103, 102, 109, 118, 126, 110, 104, 104, 102,
					102, 118, 107, 126, 104, 102, 143, 26, 165, 104, 169, 110, 110, 110, 145, 105, 126, 105, 134, 103,
					112, 136, 103, 112, 104, 104, 107, 126, 104, 99, 143, 26, 165, 138, 107, 136, 137, 168, 105, 143, 26,
					229, 69, 137, 107, 102, 109, 112, 134, 118, 104, 102, 118, 104, 104, 109, 107, 104, 105, 104, 107,
					126, 104, 104, 118, 103, 114, 119, 104, 105, 104, 118, 103, 114, 102, 107, 104, 136, 105, 112, 118,
					104, 104, 118, 103, 114, 102, 118, 104, 126, 104, 104, 109, 107, 104, 169, 104, 107, 126, 107, 104,
					126, 156, 104, 104, 108, 113, 113, 159, 31, 166, 105, 107, 104, 126, 104, 119, 136, 105, 119, 138,
					119, 168, 169, 102, 104, 109, 104, 118, 103, 114, 107, 104, 169, 108, 104, 103, 127, 7, 102, 109,
					102, 143, 26, 165, 104, 105, 104, 142, 104, 109, 104, 113, 173, 113, 136, 118, 104, 126, 104, 119,
					136, 105, 104, 112, 104, 104, 118, 103, 124, 107, 104, 136, 105, 104, 118, 146, 113, 104, 126, 104,
					104, 141, 107, 168, 105, 104, 107, 126, 104, 143, 26, 165, 136, 105, 107, 134, 104, 104, 104, 127,
					10, 137, 105, 105, 105, 107
				})]
		private void pushNodeName(CompilerService compiler, Expression expression)
		{
			// Computes the attribute's NodeName from the name expression and the optional
			// namespace expression, leaving a FingerprintedQName on the stack on success. Each
			// failing check raises its dynamic error and jumps to endCompAttr. Local roles: localNameVar
			// holds the local name, uriVar the namespace URI, prefixVar the prefix, and lexicalNameVar the
			// trimmed lexical name used in error messages.
			var computedAttribute = (ComputedAttribute) expression;
			var nameExp = computedAttribute.getNameExp();
			var namespaceExp = computedAttribute.getNamespaceExp();
			var generator = compiler.getCurrentGenerator();
			var method = compiler.getCurrentMethod();
			// Labels are created up front because forward jumps refer to them before they are
			// placed. Some are placed only inside one branch of the compile-time tests below, and
			// in the other branch they are never jumped to.
			var notNull2 = method.newLabel("notNull2");
			var notNull3 = method.newLabel("notNull3");
			var uriNotNull = method.newLabel("uriNotNull");
			var notStrInstance = method.newLabel("notStrInstance");
			var notQNameInstance = method.newLabel("notQNameInstance");
			var endCompAttr = method.newLabel("endCompAttr");
			var doneAtt = method.newLabel("doneAtt");
			var done1 = method.newLabel("done1");
			var qnameOK = method.newLabel("qnameOK");
			var uriGTZero = method.newLabel("uriGTZero");
			var prefixOK = method.newLabel("prefixOK");
			var test1 = method.newLabel("test1");
			var test2 = method.newLabel("test2");
			var notEqual = method.newLabel("notEqual");
			var notEqual2 = method.newLabel("notEqual2");
			var notEqual_rawName = method.newLabel("notEqual_rawName");
			var notEqual_prefix = method.newLabel("notEqual_prefix");
			// uriVar and prefixVar start as null so that the later ifNonNull tests can tell
			// whether an earlier path has already filled them.
			var localNameVar = method.allocateLocal(ClassLiteral<String>.Value);
			var uriVar = method.allocateLocal(ClassLiteral<String>.Value);
			generator.pushNull();
			generator.storeLocal(uriVar);
			var prefixVar = method.allocateLocal(ClassLiteral<String>.Value);
			generator.pushNull();
			generator.storeLocal(prefixVar);
			compiler.compileToItem(nameExp);
			// One copy of the name item is consumed by the StringValue instance test, and the
			// other is used by whichever branch follows.
			generator.dup();
			generator.ifNotInstance(ClassLiteral<StringValue>.Value, notStrInstance);
			// A string name is trimmed first, so " p:attr " is handled as "p:attr".
			generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
			generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "trimWhitespace", new Class[]
			                                                                               {
				                                                                               ClassLiteral<CharSequence>.
					                                                                               Value
			                                                                               });
			// The trimmed name is kept in a local for the error messages below, and is also left
			// on the stack as input to the next checks.
			var lexicalNameVar = method.allocateLocal(ClassLiteral<String>.Value);
			generator.storeLocal(lexicalNameVar);
			generator.loadLocal(lexicalNameVar);
			// The check for the bare name "xmlns" is emitted only when there is no namespace
			// expression.
			if (namespaceExp == null)
			{
				generator.dup();
				generator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString", new Class[0]);
				generator.push("xmlns");
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
				                                                                      {
					                                                                      ClassLiteral<Object>.Value
				                                                                      });
				generator.ifFalse(notEqual_rawName);
				// On the error path this pop discards the leftover name copy. On the not-equal
				// path that copy stays on the stack as the argument to getQNameParts.
				generator.pop();
				compiler.generateParameterizedDynamicError(
					new MessageTemplate(generator, "Invalid attribute name: {$1}", lexicalNameVar),
					!computedAttribute.isXSLT() ? "XQDY0044" : "XTDE0855", computedAttribute.getLocation(), false);
				generator.goTo(endCompAttr);
				method.placeLabel(notEqual_rawName);
			}

			var tryBegin = method.newLabel("tryBegin");
			var tryEnd = method.newLabel("tryEnd");
			var catchBegin = method.newLabel("catchBegin");
			// The protected region covers only the getQNameParts call, so a lexical name that is
			// not a valid QName is routed to catchBegin and reported as XQDY0074 or XTDE0850.
			generator.visitTryCatchBlock(tryBegin, tryEnd, catchBegin, "net/sf/saxon/om/QNameException");
			method.placeLabel(tryBegin);
			generator.invokeStaticMethod(ClassLiteral<NameChecker>.Value, "getQNameParts", new Class[]
			                                                                                {
				                                                                                ClassLiteral<CharSequence>.
					                                                                                Value
			                                                                                });
			method.placeLabel(tryEnd);
			// The array is duplicated so that element 0 (the prefix) and element 1 (the local
			// name) can both be read; after the second arrayLoad the array is no longer on the
			// stack. For "p:attr" this gives prefix "p" and local name "attr".
			generator.dup();
			generator.push(0);
			generator.arrayLoad(Type.getType(ClassLiteral<String>.Value));
			generator.storeLocal(prefixVar);
			generator.push(1);
			generator.arrayLoad(Type.getType(ClassLiteral<String>.Value));
			generator.storeLocal(localNameVar);
			generator.loadLocal(prefixVar);
			generator.push("xmlns");
			generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
			                                                                      {
				                                                                      ClassLiteral<Object>.Value
			                                                                      });
			generator.ifFalse(notEqual_prefix);
			// The prefix "xmlns" is an error only without a namespace expression. With one, the
			// prefix is reset to "" so that a prefix is chosen later for the supplied URI.
			if (namespaceExp == null)
			{
				compiler.generateParameterizedDynamicError(
					new MessageTemplate(generator, "Invalid attribute name: {$1}", lexicalNameVar),
					!computedAttribute.isXSLT() ? "XQDY0044" : "XTDE0860", computedAttribute.getLocation(), false);
				generator.goTo(endCompAttr);
			}
			else
			{
				generator.push("");
				generator.storeLocal(prefixVar);
			}

			method.placeLabel(notEqual_prefix);
			// The string path jumps past the exception handler and the QName handling to reach the
			// namespace resolution at test1.
			generator.goTo(test1);
			// On the JVM the handler is entered with the QNameException on the stack, and the
			// error raised here uses the trimmed name stored earlier.
			method.placeLabel(catchBegin);
			compiler.generateParameterizedDynamicError(new MessageTemplate(generator, "Invalid attribute name: {$1}", lexicalNameVar),
				!computedAttribute.isXSLT() ? "XQDY0074" : "XTDE0850", computedAttribute.getLocation(), false);
			method.placeLabel(notStrInstance);
			// This is a compile-time choice. When QName items are not allowed as names, any
			// non-string name item raises XQDY0004.
			if (computedAttribute.isAllowNameAsQName())
			{
				generator.dup();
				generator.ifNotInstance(ClassLiteral<QNameValue>.Value, notQNameInstance);
				generator.checkCast(Type.getType(ClassLiteral<QNameValue>.Value));
				generator.dup();
				generator.invokeInstanceMethod(ClassLiteral<QNameValue>.Value, "getLocalName", new Class[0]);
				generator.storeLocal(localNameVar);
				generator.dup();
				generator.invokeInstanceMethod(ClassLiteral<QNameValue>.Value, "getNamespaceURI", new Class[0]);
				// The QName's namespace URI goes into uriVar. This non-null value later makes the
				// notNull3 test skip both the prefix resolution and the namespace expression.
				generator.storeLocal(uriVar);
				// A null namespace URI is replaced by "" so that the length calls below never run
				// on null.
				generator.loadLocal(uriVar);
				generator.ifNonNull(notNull2.label());
				generator.push("");
				generator.storeLocal(uriVar);
				method.placeLabel(notNull2);
				generator.loadLocal(localNameVar);
				generator.push("xmlns");
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
				                                                                      {
					                                                                      ClassLiteral<Object>.Value
				                                                                      });
				generator.ifFalse(qnameOK);
				// A QName whose local name is xmlns is rejected only when it has no namespace. The
				// NE mode, the ASM not-equal comparison, lets a non-zero URI length skips
				// the error.
				generator.loadLocal(uriVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "length", new Class[0]);
				generator.push(0);
				generator.ifICmp(GeneratorAdapter.NE, qnameOK.label());
				compiler.generateDynamicError("Invalid attribute name: xmlns", "XQDY0044",
					computedAttribute.getLocation(), false);
				generator.goTo(endCompAttr);
				// A QName with no namespace gets the prefix "". The leftover QNameValue is popped,
				// and the code skips prefix suggestion and the XML-namespace check.
				method.placeLabel(qnameOK);
				generator.loadLocal(uriVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "length", new Class[0]);
				generator.push(0);
				generator.ifICmp(GeneratorAdapter.NE, uriGTZero.label());
				generator.pop();
				generator.push("");
				generator.storeLocal(prefixVar);
				generator.goTo(test2);
				method.placeLabel(uriGTZero);
				// With a non-empty URI, the QName's own prefix is used. getPrefix consumes the
				// QNameValue that was still on the stack.
				generator.checkCast(Type.getType(ClassLiteral<QNameValue>.Value));
				generator.invokeInstanceMethod(ClassLiteral<QNameValue>.Value, "getPrefix", new Class[0]);
				generator.storeLocal(prefixVar);
				generator.loadLocal(prefixVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "length", new Class[0]);
				generator.push(0);
				// If the prefix is empty but the URI is not, a prefix is suggested by the NamePool
				// of the runtime context. If no prefix is suggested, "ns0" is used.
				generator.ifICmp(GeneratorAdapter.NE, prefixOK.label());
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getNamePool", new Class[0]);
				generator.loadLocal(uriVar);
				generator.invokeInstanceMethod(ClassLiteral<NamePool>.Value, "suggestPrefixForURI", new Class[]
				                                                                                    {
					                                                                                    ClassLiteral<String>.
						                                                                                    Value
				                                                                                    });
				generator.storeLocal(prefixVar);
				generator.loadLocal(prefixVar);
				generator.ifNonNull(prefixOK.label());
				generator.push("ns0");
				generator.storeLocal(prefixVar);
				method.placeLabel(prefixOK);
				generator.loadLocal(uriVar);
				generator.push("http://www.w3.org/XML/1998/namespace");
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
				                                                                      {
					                                                                      ClassLiteral<Object>.Value
				                                                                      });
				// The two equals results are compared with the ASM equal mode. The check
				// passes when "is the XML namespace" and "prefix is xml" agree, and any mismatch
				// throws the exception built by makeXmlNamespaceException.
				generator.push("xml");
				generator.loadLocal(prefixVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
				                                                                      {
					                                                                      ClassLiteral<Object>.Value
				                                                                      });
				generator.ifCmp(Type.getType(Boolean.TYPE), GeneratorAdapter.EQ, test2.label());
				// The prefix and URI come from locals, while the XSLT flag, system id and line
				// number are compile-time values pushed as constants. The exception object that is
				// returned is then thrown.
				generator.loadLocal(prefixVar);
				generator.loadLocal(uriVar);
				generator.push(computedAttribute.isXSLT());
				generator.push(computedAttribute.getLocation().getSystemId());
				generator.push(computedAttribute.getLocation().getLineNumber());
				generator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeXmlNamespaceException", new Class[]
				                                                                                        {
					                                                                                        ClassLiteral
						                                                                                        <
						                                                                                        String>.
						                                                                                        Value,
					                                                                                        ClassLiteral
						                                                                                        <
						                                                                                        String>.
						                                                                                        Value,
					                                                                                        Boolean.TYPE,
					                                                                                        ClassLiteral
						                                                                                        <
						                                                                                        String>.
						                                                                                        Value,
					                                                                                        Integer.TYPE
				                                                                                        });
				generator.throwException();
				method.placeLabel(test2);
				// A QName whose chosen prefix is "xmlns" is rejected here with XQDY0044.
				generator.push("xmlns");
				generator.loadLocal(prefixVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
				                                                                      {
					                                                                      ClassLiteral<Object>.Value
				                                                                      });
				generator.ifFalse(test1);
				compiler.generateDynamicError(
					"Invalid attribute namespace: http://www.w3.org/2000/xmlns/", "XQDY0044",
					computedAttribute.getLocation(), false);
				generator.goTo(doneAtt);
				// This point is reached when the name item is neither a StringValue nor a
				// QNameValue.
				method.placeLabel(notQNameInstance);
				compiler.generateDynamicError("Attribute name must be either a string or a QName", "XQDY0004",
					computedAttribute.getLocation(), false);
				generator.goTo(endCompAttr);
			}
			else
			{
				compiler.generateDynamicError("Attribute name must be either a string or a QName", "XQDY0004",
					computedAttribute.getLocation(), false);
				generator.goTo(endCompAttr);
			}

			// The string path and the QName path join here, with the local name and prefix set in
			// both cases.
			method.placeLabel(test1);
			if (namespaceExp == null)
			{
				// Without a namespace expression, uriVar is non-null only on the QName path, so
				// only string names go on to prefix resolution.
				generator.loadLocal(uriVar);
				generator.ifNonNull(uriNotNull.label());
				generator.loadLocal(prefixVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "length", new Class[0]);
				generator.push(0);
				generator.ifICmp(GeneratorAdapter.NE, notEqual.label());
				generator.push("");
				generator.storeLocal(uriVar);
				method.placeLabel(notEqual);
				// The expression's compile-time namespace resolver is made available as a static.
				// Passing false as the second argument means an unprefixed name is not placed in
				// the default namespace.
				ExpressionCompiler.allocateStatic(compiler, computedAttribute.getNamespaceResolver());
				generator.loadLocal(prefixVar);
				generator.push(false);
				generator.invokeInstanceMethod(ClassLiteral<NamespaceResolver>.Value, "getURIForPrefix", new Class[]
				                                                                                            {
					                                                                                            ClassLiteral
						                                                                                            <
						                                                                                            String>.
						                                                                                            Value,
					                                                                                            Boolean.TYPE
				                                                                                            });
				// The duplicate is consumed by the null test. A null result is popped before the
				// undeclared-prefix error, and a non-null result is stored in uriVar at notNull3.
				generator.dup();
				generator.ifNonNull(notNull3.label());
				generator.pop();
				compiler.generateParameterizedDynamicError(
					new MessageTemplate(generator, "Undeclared prefix in attribute name: {$1}", prefixVar),
					!computedAttribute.isXSLT() ? "XQDY0074" : "XTDE0860", computedAttribute.getLocation(), false);
				generator.goTo(endCompAttr);
				method.placeLabel(notNull3);
				generator.storeLocal(uriVar);
				method.placeLabel(uriNotNull);
			}
			else
			{
				// When a namespace expression is present, it is evaluated only if uriVar is still
				// null, so a QName item's own namespace takes precedence over it.
				generator.loadLocal(uriVar);
				generator.ifNonNull(uriNotNull.label());
				// A string-literal URI is pushed as a constant with no runtime check. A computed
				// URI is checked with StandardURIChecker, and an invalid one raises XTDE0865.
				if ((object) namespaceExp is StringLiteral)
				{
					generator.push(((StringLiteral) namespaceExp).getStringValue());
					generator.storeLocal(uriVar);
				}
				else
				{
					compiler.compileToPrimitive(namespaceExp, ClassLiteral<String>.Value, OnEmpty.UNREACHABLE);
					generator.storeLocal(uriVar);
					generator.invokeStaticMethod(ClassLiteral<StandardURIChecker>.Value, "getInstance", new Class[0]);
					generator.loadLocal(uriVar);
					generator.invokeInstanceMethod(ClassLiteral<StandardURIChecker>.Value, "isValidURI",
						new Class[]
						{
							ClassLiteral<CharSequence>.Value
						});
					generator.ifTrue(uriNotNull);
					compiler.generateDynamicError(
						"The value of the namespace attribute must be a valid URI", "XTDE0865",
						computedAttribute.getLocation(), false);
					generator.goTo(endCompAttr);
				}

				method.placeLabel(uriNotNull);
				generator.loadLocal(uriVar);
				// uriVar arrives here from the QName path, the literal path and the checked path.
				// It is cast to String and stored back before the String calls that follow.
				generator.checkCast(Type.getType(ClassLiteral<String>.Value));
				generator.storeLocal(uriVar);
				generator.loadLocal(uriVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "length", new Class[0]);
				generator.push(0);
				// An empty URI forces the prefix to "". For example, "p:attr" with namespace ""
				// becomes an attribute named attr with no prefix and no namespace.
				generator.ifCmp(Type.getType(Integer.TYPE), GeneratorAdapter.NE, notEqual2.label());
				generator.push("");
				generator.storeLocal(prefixVar);
				generator.goTo(doneAtt);
				method.placeLabel(notEqual2);
				// A non-empty prefix is kept as written. An empty prefix with a non-empty URI
				// takes a prefix suggested by the configuration's NamePool, which is captured at
				// compile time, with "ns0" used when no prefix is suggested.
				generator.loadLocal(prefixVar);
				generator.invokeInstanceMethod(ClassLiteral<String>.Value, "length", new Class[0]);
				generator.ifZCmp(GeneratorAdapter.NE, doneAtt.label());
				ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getNamePool());
				generator.loadLocal(uriVar);
				generator.invokeInstanceMethod(ClassLiteral<NamePool>.Value, "suggestPrefixForURI", new Class[]
				                                                                                   {
					                                                                                   ClassLiteral<String>.
						                                                                                   Value
				                                                                                   });
				generator.storeLocal(prefixVar);
				generator.loadLocal(prefixVar);
				generator.ifNonNull(doneAtt.label());
				generator.push("ns0");
				generator.storeLocal(prefixVar);
			}

			method.placeLabel(doneAtt);
			// This final check applies to every path: the xmlns namespace URI is rejected whether
			// it came from a QName item, a resolved prefix or the namespace expression.
			generator.loadLocal(uriVar);
			generator.push("http://www.w3.org/2000/xmlns/");
			generator.invokeInstanceMethod(ClassLiteral<String>.Value, "equals", new Class[]
			                                                                      {
				                                                                      ClassLiteral<Object>.Value
			                                                                      });
			generator.ifFalse(done1);
			compiler.generateParameterizedDynamicError(
				new MessageTemplate(generator, "Cannot create attribute in namespace {$1}", uriVar),
				!computedAttribute.isXSLT() ? "XQDY0044" : "XTDE0865", computedAttribute.getLocation(), false);
			generator.goTo(endCompAttr);
			method.placeLabel(done1);
			// The constructor takes prefix, URI and local name in that order, and the dup leaves
			// the new FingerprintedQName on the stack as the result.
			generator.newInstance(ClassLiteral<FingerprintedQName>.Value);
			generator.dup();
			generator.loadLocal(prefixVar);
			generator.loadLocal(uriVar);
			generator.loadLocal(localNameVar);
			generator.invokeConstructor(ClassLiteral<FingerprintedQName>.Value, new Class[]
			                                                                    {
				                                                                    ClassLiteral<String>.Value,
				                                                                    ClassLiteral<String>.Value,
				                                                                    ClassLiteral<String>.Value
			                                                                    });
			// Every error branch jumps here, which skips construction of the name. All four locals
			// are released only after the last generated code that reads them.
			method.placeLabel(endCompAttr);
			method.releaseLocal(localNameVar);
			method.releaseLocal(uriVar);
			method.releaseLocal(prefixVar);
			method.releaseLocal(lexicalNameVar);
		}
	}
}
