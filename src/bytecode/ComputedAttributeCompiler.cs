/*
 * Emits JVM bytecode for a computed attribute constructor in two forms. compileToPush generates
 * code that evaluates the attribute's name and content and passes them to the current Receiver's
 * attribute method. compileToItem generates code that builds a standalone Orphan attribute node
 * instead. Both forms call pushNodeName, which emits code that resolves the name and leaves a
 * FingerprintedQName on the operand stack, or raises the XSLT or XQuery error code for the problem
 * it finds. When the instruction has an onEmpty expression, both forms run it in place of the
 * attribute if the content evaluates to a zero-length string.
 */
namespace com.weldelia.bytecode {
	
	
	public class ComputedAttributeCompiler : ToPushCompiler {
		
		/// <summary>
		/// The operand stack is built in Receiver.attribute argument order: receiver, node name,
		/// schema type, content, and finally the location id and options. Every branch below must
		/// keep that layout until the attribute call at the end. The name is evaluated before the
		/// content, so a name error is raised before any content is computed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void compileToPush(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			net.sf.saxon.expr.Expression contentExpression = ((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getContentExpression();
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "ComputedAttributeCompiler - push");
			com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			int options = ((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getOptions();
			int staticLocationIdentifier = expression.getLocationId();
			// done1 is where the whitespace-collapsing step is skipped. done2 exists only when an
			// onEmpty branch is generated.
			com.weldelia.bytecode.util.LabelInfo done1 = currentMethod.newLabel("notEqual");
			com.weldelia.bytecode.util.LabelInfo done2 = null;
			compiler.generateGetReceiver();
			pushNodeName(compiler, expression);
			// The node name is needed again after validation to test its name code. It is
			// therefore stored in a local and reloaded, which leaves one copy on the stack for the
			// attribute call.
			int nodeNameLocalVar = gen.newLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeName>.Value);
			gen.storeLocal(nodeNameLocalVar);
			gen.loadLocal(nodeNameLocalVar);
			// A declared schema type is embedded as a static constant. Without one, the attribute
			// is annotated as UNTYPED_ATOMIC.
			net.sf.saxon.type.SimpleType type = ((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getSchemaType();
			if (type != null) {
				com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, type);
			} else {
				gen.getStaticField(ikvm.@internal.ClassLiteral<net.sf.saxon.type.BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ikvm.@internal.ClassLiteral<net.sf.saxon.type.BuiltInAtomicType>.Value);
			}
			// Empty content is compiled to a zero-length string rather than null, so the length
			// test below and the attribute call never receive null.
			compiler.compileToPrimitive(contentExpression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
			if (((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getOnEmpty() != null) {
				com.weldelia.bytecode.util.LabelInfo notEmpty = currentMethod.newLabel("notEmpty");
				// The duplicate is consumed by the length test, so the content itself stays on the
				// stack for the attribute call.
				gen.dup();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "length", new java.lang.Class[] {
						});
				// Opcode 154 is IFNE, so a non-zero length jumps past the fallback. For example,
				// content "" gives length 0 and falls through to the onEmpty branch.
				gen.ifZCmp(154, notEmpty.label());
				// The four pops remove the content, type, node name and receiver. This restores
				// the stack to its state before this instruction, so the onEmpty expression can
				// push its own output.
				gen.pop();
				gen.pop();
				gen.pop();
				gen.pop();
				compiler.compileToPush(((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getOnEmpty());
				done2 = currentMethod.newLabel("doneAttr");
				((org.objectweb.asm.commons.GeneratorAdapter) gen).goTo(done2.label());
				currentMethod.placeLabel(notEmpty);
			}
			// Validation code is emitted only on the non-empty path. It is given -1 and the local
			// that holds the node name.
			com.weldelia.bytecode.FixedAttributeCompiler.generateAttributeValidationPushCode(compiler, (net.sf.saxon.expr.instruct.ComputedAttribute) expression, -1, nodeNameLocalVar);
			gen.loadLocal(nodeNameLocalVar);
			// The name code is ANDed with 1048575 (opcode 126 is IAND), which keeps its low 20
			// bits. The result is compared with 388 using IFNE. Only when the two are equal does
			// control fall through to collapseWhitespace; any other value jumps to done1.
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeName>.Value, "getNameCode", new java.lang.Class[] {
					});
			gen.push(1048575);
			gen.math(126, org.objectweb.asm.Type.getType(java.lang.Integer.TYPE));
			gen.push(388);
			gen.ifICmp(154, done1.label());
			// The collapsed CharSequence replaces the content in the same stack position, so the
			// argument layout is unchanged.
			gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Whitespace>.Value, "collapseWhitespace", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			currentMethod.placeLabel(done1);
			// The location id and options are compile-time constants baked into the generated
			// code.
			gen.push(staticLocationIdentifier);
			gen.push(options);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "attribute", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeName>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.type.SimpleType>.Value, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
			// The onEmpty branch jumps here, past the attribute call, so an attribute with empty
			// content is never written.
			if (done2 != null) {
				currentMethod.placeLabel(done2);
			}
		}
		
		/// <summary>
		/// Emits code that leaves exactly one FingerprintedQName on the stack. The name item may be
		/// a string, which is parsed as a lexical QName, or, when the instruction allows it, a
		/// QNameValue. All labels are created up front, but which ones get placed depends on
		/// compile-time branches. Every error path jumps to endCompAttr after its
		/// throwXPathException code, skipping construction of the name.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void pushNodeName(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expr) {
			net.sf.saxon.expr.instruct.ComputedAttribute instruction = (net.sf.saxon.expr.instruct.ComputedAttribute) expr;
			net.sf.saxon.expr.Expression nameExpr = instruction.getNameExpression();
			net.sf.saxon.expr.Expression namespaceExpr = instruction.getNamespaceExpression();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			com.weldelia.bytecode.util.LabelInfo notNull2 = currentMethod.newLabel("notNull2");
			com.weldelia.bytecode.util.LabelInfo notNull3 = currentMethod.newLabel("notNull3");
			com.weldelia.bytecode.util.LabelInfo uriNotNull = currentMethod.newLabel("uriNotNull");
			com.weldelia.bytecode.util.LabelInfo notStrInstance = currentMethod.newLabel("notStrInstance");
			com.weldelia.bytecode.util.LabelInfo notQNameInstance = currentMethod.newLabel("notQNameInstance");
			com.weldelia.bytecode.util.LabelInfo endCompAttr = currentMethod.newLabel("endCompAttr");
			com.weldelia.bytecode.util.LabelInfo doneAtt = currentMethod.newLabel("doneAtt");
			com.weldelia.bytecode.util.LabelInfo done1 = currentMethod.newLabel("done1");
			com.weldelia.bytecode.util.LabelInfo qnameOK = currentMethod.newLabel("qnameOK");
			com.weldelia.bytecode.util.LabelInfo uriGTZero = currentMethod.newLabel("uriGTZero");
			com.weldelia.bytecode.util.LabelInfo prefixOK = currentMethod.newLabel("prefixOK");
			com.weldelia.bytecode.util.LabelInfo test1 = currentMethod.newLabel("test1");
			com.weldelia.bytecode.util.LabelInfo test2 = currentMethod.newLabel("test2");
			com.weldelia.bytecode.util.LabelInfo notEqual = currentMethod.newLabel("notEqual");
			com.weldelia.bytecode.util.LabelInfo notEqual2 = currentMethod.newLabel("notEqual2");
			com.weldelia.bytecode.util.LabelInfo notEqual_rawName = currentMethod.newLabel("notEqual_rawName");
			com.weldelia.bytecode.util.LabelInfo notEqual_prefix = currentMethod.newLabel("notEqual_prefix");
			// nsVar and prefixVar start as null. The string path leaves nsVar null until test1,
			// and test1 uses that null to tell the string path apart from the QName path, which
			// has already set it. localNameVar is assigned on both paths before it is read.
			int localNameVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<java.lang.String>.Value);
			int nsVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<java.lang.String>.Value);
			gen.pushNull();
			gen.storeLocal(nsVar);
			int prefixVar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<java.lang.String>.Value);
			gen.pushNull();
			gen.storeLocal(prefixVar);
			// The name is compiled to an item and duplicated, so the instanceof test consumes the
			// copy and the item stays on the stack.
			compiler.compileToItem(nameExpr);
			gen.dup();
			gen.ifNotInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, notStrInstance);
			// On the string path, surrounding whitespace is trimmed before parsing; for example, "
			// a:b " becomes "a:b". The trimmed name is kept in avar2 for use in error messages.
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, "getStringValueCS", new java.lang.Class[] {
					});
			gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Whitespace>.Value, "trimWhitespace", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			int avar2 = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<java.lang.String>.Value);
			gen.storeLocal(avar2);
			gen.loadLocal(avar2);
			// Without a namespace expression, a bare name "xmlns" is rejected with XTDE0855 for
			// XSLT or XQDY0044 for XQuery. The pop discards the name before the error code runs.
			if (namespaceExpr == null) {
				gen.dup();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "toString", new java.lang.Class[] {
							});
				gen.push("xmlns");
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
				gen.ifFalse(notEqual_rawName);
				gen.pop();
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new com.weldelia.bytecode.util.MessageTemplate(gen, "Invalid attribute name", avar2, ""), instruction.isXSLT() ? "XTDE0855" : "XQDY0044", instruction, false);
				gen.goTo(endCompAttr);
				currentMethod.placeLabel(notEqual_rawName);
			}
			// swap places the name checker beneath the name, the order getQNameParts expects for
			// an instance call with one argument.
			net.sf.saxon.om.NameChecker nameChecker = compiler.getConfiguration().getNameChecker();
			com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, nameChecker);
			gen.swap();
			com.weldelia.bytecode.util.LabelInfo tryBegin = currentMethod.newLabel("tryBegin");
			com.weldelia.bytecode.util.LabelInfo tryEnd = currentMethod.newLabel("tryEnd");
			com.weldelia.bytecode.util.LabelInfo catchBegin = currentMethod.newLabel("catchBegin");
			// The protected range covers only the getQNameParts call. A QNameException thrown from
			// it transfers control to catchBegin.
			gen.visitTryCatchBlock(tryBegin, tryEnd, catchBegin, "net/sf/saxon/om/QNameException");
			currentMethod.placeLabel(tryBegin);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NameChecker>.Value, "getQNameParts", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			currentMethod.placeLabel(tryEnd);
			// Element 0 of the returned array is stored as the prefix and element 1 as the local
			// name; for example, "a:b" yields "a" and "b". The dup lets both loads share one array
			// reference, and the stack is empty afterwards.
			gen.dup();
			gen.push(0);
			gen.arrayLoad(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<java.lang.String>.Value));
			gen.storeLocal(prefixVar);
			gen.push(1);
			gen.arrayLoad(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<java.lang.String>.Value));
			gen.storeLocal(localNameVar);
			// A prefix of "xmlns" is an error when there is no namespace expression. When a
			// namespace expression is present, the prefix is reset to "" so that a prefix can be
			// chosen later for the supplied URI.
			gen.loadLocal(prefixVar);
			gen.push("xmlns");
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
			gen.ifFalse(notEqual_prefix);
			if (namespaceExpr == null) {
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new com.weldelia.bytecode.util.MessageTemplate(gen, "Invalid attribute name: ", avar2, ""), instruction.isXSLT() ? "XTDE0860" : "XQDY0044", instruction, false);
				gen.goTo(endCompAttr);
			} else {
				gen.push("");
				gen.storeLocal(prefixVar);
			}
			currentMethod.placeLabel(notEqual_prefix);
			// The string path continues at test1. The catch handler is placed after this jump, so
			// normal flow never falls into it.
			gen.goTo(test1);
			currentMethod.placeLabel(catchBegin);
			// A lexically invalid name raises XTDE0850 for XSLT or XQDY0074 for XQuery.
			com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new com.weldelia.bytecode.util.MessageTemplate(gen, "Invalid attribute name: ", avar2, ""), instruction.isXSLT() ? "XTDE0850" : "XQDY0074", instruction, false);
			currentMethod.placeLabel(notStrInstance);
			// On the QName path, the local name and namespace URI come from the value itself, and
			// a null URI is normalised to "".
			if (instruction.isAllowNameAsQName()) {
				gen.dup();
				gen.ifNotInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.value.QNameValue>.Value, notQNameInstance);
				gen.checkCast(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.QNameValue>.Value));
				gen.dup();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.QNameValue>.Value, "getLocalName", new java.lang.Class[] {
							});
				gen.storeLocal(localNameVar);
				gen.dup();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.QNameValue>.Value, "getNamespaceURI", new java.lang.Class[] {
							});
				gen.storeLocal(nsVar);
				gen.loadLocal(nsVar);
				gen.ifNonNull(notNull2.label());
				gen.push("");
				gen.storeLocal(nsVar);
				currentMethod.placeLabel(notNull2);
				// A local name "xmlns" is rejected only when its URI is empty. IFNE jumps to
				// qnameOK when the URI length is non-zero.
				gen.loadLocal(localNameVar);
				gen.push("xmlns");
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
				gen.ifFalse(qnameOK);
				gen.loadLocal(nsVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "length", new java.lang.Class[] {
							});
				gen.push(0);
				gen.ifICmp(154, qnameOK.label());
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Invalid attribute name: xmlns", "XQDY0044", instruction, false);
				gen.goTo(endCompAttr);
				currentMethod.placeLabel(qnameOK);
				// When the URI is empty, the QName is popped and the prefix is forced to "", since
				// an attribute in no namespace carries no prefix. This path skips the XML
				// namespace check.
				gen.loadLocal(nsVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "length", new java.lang.Class[] {
							});
				gen.push(0);
				gen.ifICmp(154, uriGTZero.label());
				gen.pop();
				gen.push("");
				gen.storeLocal(prefixVar);
				gen.goTo(test2);
				currentMethod.placeLabel(uriGTZero);
				// When there is a URI, the value's own prefix is kept. If that prefix is empty,
				// the NamePool of the dynamic context suggests one, and "ns0" is used when the
				// suggestion is null.
				gen.checkCast(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.QNameValue>.Value));
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.QNameValue>.Value, "getPrefix", new java.lang.Class[] {
							});
				gen.storeLocal(prefixVar);
				gen.loadLocal(prefixVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "length", new java.lang.Class[] {
							});
				gen.push(0);
				gen.ifICmp(154, prefixOK.label());
				compiler.generateGetContext();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getNamePool", new java.lang.Class[] {
							});
				gen.loadLocal(nsVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NamePool>.Value, "suggestPrefixForURI", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.String>.Value});
				gen.storeLocal(prefixVar);
				gen.loadLocal(prefixVar);
				gen.ifNonNull(prefixOK.label());
				gen.push("ns0");
				gen.storeLocal(prefixVar);
				currentMethod.placeLabel(prefixOK);
				// The two equals results are booleans compared with 153 (IFEQ, equal). The check
				// passes when the URI is the XML namespace and the prefix is "xml", or when
				// neither holds. A mismatch either way throws the exception built by
				// Callback.makeXmlNamespaceException.
				gen.loadLocal(nsVar);
				gen.push("http://www.w3.org/XML/1998/namespace");
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
				gen.push("xml");
				gen.loadLocal(prefixVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
				gen.ifCmp(org.objectweb.asm.Type.getType(java.lang.Boolean.TYPE), 153, test2.label());
				gen.loadLocal(prefixVar);
				gen.loadLocal(nsVar);
				com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, instruction);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<com.weldelia.bytecode.util.Callback>.Value, "makeXmlNamespaceException", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Instruction>.Value});
				gen.throwException();
				currentMethod.placeLabel(test2);
				// On the QName path, a prefix of "xmlns" is rejected with XQDY0044; any other
				// prefix continues to test1.
				gen.push("xmlns");
				gen.loadLocal(prefixVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
				gen.ifFalse(test1);
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Invalid attribute namespace: http://www.w3.org/2000/xmlns/", "XQDY0044", instruction, false);
				gen.goTo(doneAtt);
				// An item that is neither a string nor a QName raises XQDY0004. The same error is
				// raised for any non-string item when the instruction does not allow QName names.
				currentMethod.placeLabel(notQNameInstance);
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Attribute name must be either a string or a QName", "XQDY0004", instruction, false);
				gen.goTo(endCompAttr);
			} else {
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Attribute name must be either a string or a QName", "XQDY0004", instruction, false);
				gen.goTo(endCompAttr);
			}
			// At test1 the stack is empty and the prefix and local name are set. nsVar is non-null
			// only when the QName path has set it.
			currentMethod.placeLabel(test1);
			// With no namespace expression, a string name's prefix, empty or not, is looked up
			// through the instruction's static namespace resolver with false as the second
			// argument. A non-null result becomes nsVar; a null result raises the
			// undeclared-prefix error, XTDE0860 for XSLT or XPTY0074 for XQuery.
			if (namespaceExpr == null) {
				gen.loadLocal(nsVar);
				gen.ifNonNull(uriNotNull.label());
				gen.loadLocal(prefixVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "length", new java.lang.Class[] {
							});
				gen.push(0);
				gen.ifICmp(154, notEqual.label());
				gen.push("");
				gen.storeLocal(nsVar);
				currentMethod.placeLabel(notEqual);
				com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, instruction.getNamespaceResolver());
				gen.loadLocal(prefixVar);
				gen.push(false);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value, "getURIForPrefix", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.String>.Value, java.lang.Boolean.TYPE});
				gen.dup();
				gen.ifNonNull(notNull3.label());
				gen.pop();
				com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new com.weldelia.bytecode.util.MessageTemplate(gen, "Undeclared prefix in attribute name", prefixVar, ""), instruction.isXSLT() ? "XTDE0860" : "XPTY0074", instruction, false);
				gen.goTo(endCompAttr);
				currentMethod.placeLabel(notNull3);
				gen.storeLocal(nsVar);
				currentMethod.placeLabel(uriNotNull);
			} else {
				// With a namespace expression, and unless the QName path already supplied a URI, a
				// string literal is stored directly. A computed value is compiled with empty
				// mapped to null and checked by StandardURIChecker; an invalid URI raises
				// XTDE0865.
				gen.loadLocal(nsVar);
				gen.ifNonNull(uriNotNull.label());
				if (namespaceExpr is net.sf.saxon.expr.StringLiteral) {
					gen.push(((net.sf.saxon.expr.StringLiteral) namespaceExpr).getStringValue());
					gen.storeLocal(nsVar);
				} else {
					compiler.compileToPrimitive(namespaceExpr, ikvm.@internal.ClassLiteral<java.lang.String>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
					gen.storeLocal(nsVar);
					gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.lib.StandardURIChecker>.Value, "getInstance", new java.lang.Class[] {
								});
					gen.loadLocal(nsVar);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.lib.StandardURIChecker>.Value, "isValidURI", new java.lang.Class[] {
								ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
					gen.ifTrue(uriNotNull);
					com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "The value of the namespace attribute must be a valid URI", "XTDE0865", instruction, false);
					gen.goTo(endCompAttr);
				}
				currentMethod.placeLabel(uriNotNull);
				gen.loadLocal(nsVar);
				gen.checkCast(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<java.lang.String>.Value));
				gen.storeLocal(nsVar);
				// An empty URI forces the prefix to "". A non-empty URI keeps a non-empty prefix;
				// an empty prefix is replaced by the compile-time configuration NamePool's
				// suggestion, or by "ns0" when that suggestion is null.
				gen.loadLocal(nsVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "length", new java.lang.Class[] {
							});
				gen.push(0);
				gen.ifCmp(org.objectweb.asm.Type.getType(java.lang.Integer.TYPE), 154, notEqual2.label());
				gen.push("");
				gen.storeLocal(prefixVar);
				gen.goTo(doneAtt);
				currentMethod.placeLabel(notEqual2);
				gen.loadLocal(prefixVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "length", new java.lang.Class[] {
							});
				gen.ifZCmp(154, doneAtt.label());
				com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getNamePool());
				gen.loadLocal(nsVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NamePool>.Value, "suggestPrefixForURI", new java.lang.Class[] {
							ikvm.@internal.ClassLiteral<java.lang.String>.Value});
				gen.storeLocal(prefixVar);
				gen.loadLocal(prefixVar);
				gen.ifNonNull(doneAtt.label());
				gen.push("ns0");
				gen.storeLocal(prefixVar);
			}
			// Every path that is not an error reaches this check. A URI equal to the xmlns
			// namespace is rejected with XTDE0835 for XSLT or XQDY0044 for XQuery, and the message
			// includes the URI.
			currentMethod.placeLabel(doneAtt);
			gen.loadLocal(nsVar);
			gen.push("http://www.w3.org/2000/xmlns/");
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.Object>.Value});
			gen.ifFalse(done1);
			com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, new com.weldelia.bytecode.util.MessageTemplate(gen, "Cannot create attribute in namespace ", nsVar, ""), instruction.isXSLT() ? "XTDE0835" : "XQDY0044", instruction, false);
			gen.goTo(endCompAttr);
			currentMethod.placeLabel(done1);
			// The constructor arguments are pushed in the order prefix, URI, local name.
			gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.om.FingerprintedQName>.Value);
			gen.dup();
			gen.loadLocal(prefixVar);
			gen.loadLocal(nsVar);
			gen.loadLocal(localNameVar);
			gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.om.FingerprintedQName>.Value, new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<java.lang.String>.Value});
			currentMethod.placeLabel(endCompAttr);
			// The slots allocated at the start, plus avar2, are returned once the method has
			// finished emitting code.
			currentMethod.releaseLocal(localNameVar);
			currentMethod.releaseLocal(nsVar);
			currentMethod.releaseLocal(prefixVar);
			currentMethod.releaseLocal(avar2);
		}
		
		/// <summary>
		/// Emits code that evaluates the content before the name, which is the reverse of the push
		/// form. The content is kept in cvar because it is needed both for the empty test and for
		/// setStringValue.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void compileToItem(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "ComputedAttributeCompiler - item");
			net.sf.saxon.expr.instruct.ComputedAttribute instruction = (net.sf.saxon.expr.instruct.ComputedAttribute) expression;
			net.sf.saxon.expr.Expression content = instruction.getContentExpression();
			compiler.compileToPrimitive(content, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
			int cvar = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value);
			gen.storeLocal(cvar);
			com.weldelia.bytecode.util.LabelInfo done2 = null;
			// When the content is empty, the item produced by onEmpty is used instead, and done2
			// skips node construction entirely.
			if (((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getOnEmpty() != null) {
				com.weldelia.bytecode.util.LabelInfo notEmpty = currentMethod.newLabel("notEmpty");
				gen.loadLocal(cvar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "length", new java.lang.Class[] {
							});
				gen.ifZCmp(154, notEmpty.label());
				compiler.compileToItem(((net.sf.saxon.expr.instruct.ComputedAttribute) expression).getOnEmpty());
				done2 = currentMethod.newLabel("doneAttr");
				((org.objectweb.asm.commons.GeneratorAdapter) gen).goTo(done2.label());
				currentMethod.placeLabel(notEmpty);
			}
			((org.objectweb.asm.commons.GeneratorAdapter) gen).newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.Orphan>.Value));
			gen.dup();
			compiler.generateGetContext();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration", new java.lang.Class[] {
						});
			gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.Orphan>.Value, new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<net.sf.saxon.Configuration>.Value});
			int avar2 = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.Orphan>.Value);
			gen.storeLocal(avar2);
			gen.loadLocal(avar2);
			// The node kind is set to 2 through setNodeKind, which takes a short.
			gen.push(2);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.Orphan>.Value, "setNodeKind", new java.lang.Class[] {
						java.lang.Short.TYPE});
			gen.loadLocal(avar2);
			gen.loadLocal(cvar);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.Orphan>.Value, "setStringValue", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			// The orphan is loaded beneath the name that pushNodeName emits, so setNodeName
			// receives both the receiver and its argument.
			gen.loadLocal(avar2);
			pushNodeName(compiler, expression);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.util.Orphan>.Value, "setNodeName", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeName>.Value});
			// The orphan is loaded so that it is on top of the stack for the code emitted by
			// validateOrphanAttribute.
			gen.loadLocal(avar2);
			com.weldelia.bytecode.FixedAttributeCompiler.validateOrphanAttribute(compiler, instruction);
			if (done2 != null) {
				currentMethod.placeLabel(done2);
			}
			// The two slots are released only after both the onEmpty path and the construction
			// path have been emitted.
			currentMethod.releaseLocal(cvar);
			currentMethod.releaseLocal(avar2);
		}
	}
}
