/*
 * Emits bytecode for a namespace node constructor. compileNodeName turns the name expression into
 * a checked prefix string. pushNode expects the receiver, the prefix and the URI on the operand
 * stack, with the URI on top. It checks the prefix and URI as a pair and calls namespace on the
 * receiver with the resulting binding. Dynamic errors use XSLT or XQuery error codes depending on
 * isXSLT.
 */
namespace com.weldelia.ee.bytecode
{
	public class NamespaceConstructorCompiler : SimpleNodeConstructorCompiler
	{
		public NamespaceConstructorCompiler() : base()
		{
		}

		protected internal override bool isNamedNodeKind()
		{
			return true;
		}

		protected internal override void compileNodeName(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.instruct.NamespaceConstructor nsCons = (net.sf.saxon.expr.instruct.NamespaceConstructor) expression;
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.ee.bytecode.util.LabelInfo lab = methodInfo.newLabel("nameOK");
			// In XSLT the name is compiled straight to a CharSequence, with an empty value treated
			// as unreachable; in XQuery it is evaluated as an item and its type is checked.
			if (((net.sf.saxon.expr.instruct.NamespaceConstructor) expression).isXSLT())
			{
				compiler.compileToPrimitive(nsCons.getNameExp(), typeof(java.lang.CharSequence), com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
			}
			else
			{
				compiler.compileToItem(nsCons.getNameExp());
				// An empty name yields "" and jumps straight to the end label, skipping the
				// trimming and every prefix check.
				if (net.sf.saxon.value.Cardinality.allowsZero(nsCons.getNameExp().getCardinality()))
				{
					com.weldelia.ee.bytecode.util.LabelInfo notNull;
					notNull = methodInfo.newLabel("nameNotNull");
					gen.dup();
					gen.ifNonNull(notNull.label());
					gen.pop();
					gen.push("");
					gen.goTo(lab);
					methodInfo.placeLabel(notNull);
				}
				gen.checkClass(typeof(net.sf.saxon.value.AtomicValue));
				com.weldelia.ee.bytecode.util.LabelInfo isString;
				isString = methodInfo.newLabel("isString");
				com.weldelia.ee.bytecode.util.LabelInfo notString;
				notString = methodInfo.newLabel("isNotString");
				gen.dup();
				// Each dup keeps the value while a type test consumes one copy; a value that is
				// not a StringValue, or that is an AnyURIValue even though it passed that test,
				// goes to the type error.
				gen.ifNotInstance(typeof(net.sf.saxon.value.StringValue), notString);
				gen.dup();
				gen.ifInstance(typeof(net.sf.saxon.value.AnyURIValue), notString);
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.AtomicValue), "getStringValueCS");
				gen.goTo(isString);
				methodInfo.placeLabel(notString);
				compiler.generateDynamicError("Namespace prefix is not an xs:string or xs:untypedAtomic", "XPTY0004", expression.getLocation(), true);
				methodInfo.placeLabel(isString);
			}
			// Both paths meet with a CharSequence on the stack; trimming turns " p " into "p", and
			// toString gives a String so the later equals against "xmlns" compares contents.
			gen.invokeStaticMethod(typeof(net.sf.saxon.value.Whitespace), "trim", new java.lang.Class[]{typeof(java.lang.CharSequence)});
			gen.invokeInstanceMethod(typeof(object), "toString");
			gen.dup();
			gen.invokeInstanceMethod(typeof(java.lang.CharSequence), "length");
			// A prefix that is zero-length after trimming is accepted and skips the NCName and
			// xmlns checks.
			gen.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, lab.label());
			gen.dup();
			gen.invokeStaticMethod(typeof(net.sf.saxon.om.NameChecker), "isValidNCName", new java.lang.Class[]{typeof(java.lang.CharSequence)});
			com.weldelia.ee.bytecode.util.LabelInfo nameOK;
			nameOK = methodInfo.newLabel("validNCName");
			gen.ifTrue(nameOK);
			compiler.generateDynamicError("Namespace prefix is invalid", nsCons.isXSLT() ? "XTDE0920" : "XQDY0074", nsCons.getLocation(), false);
			methodInfo.placeLabel(nameOK);
			gen.dup();
			gen.push("xmlns");
			gen.invokeInstanceMethod(typeof(object), "equals", new java.lang.Class[]{typeof(object)});
			// Only the exact prefix xmlns reaches the error below; any other valid NCName jumps to
			// the end with the prefix left on the stack.
			gen.ifFalse(lab);
			compiler.generateDynamicError("Namespace prefix must not be 'xmlns'", nsCons.isXSLT() ? "XTDE0920" : "XQDY0101", nsCons.getLocation(), false);
			methodInfo.placeLabel(lab);
		}

		protected internal override void pushNode(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.ee.bytecode.util.LabelInfo xmltestok = methodInfo.newLabel("xmltestok");
			com.weldelia.ee.bytecode.util.LabelInfo xmlns = methodInfo.newLabel("xmlnsOk");
			com.weldelia.ee.bytecode.util.LabelInfo validURI = methodInfo.newLabel("validURI");
			// With prefix and URI on top, dup2 and dup give prefix, URI, prefix, URI, URI; the
			// length test consumes the last copy, and a zero-length URI raises the error.
			gen.dup2();
			gen.dup();
			gen.invokeInstanceMethod(typeof(java.lang.CharSequence), "length");
			com.weldelia.ee.bytecode.util.LabelInfo nonempty;
			nonempty = methodInfo.newLabel("nonEmptyUri");
			gen.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.NE, nonempty.label());
			compiler.generateDynamicError("Namespace URI must not be zero-length", ((net.sf.saxon.expr.instruct.Instruction) expression).isXSLT() ? "XTDE0930" : "XQDY0101", expression.getLocation(), false);
			methodInfo.placeLabel(nonempty);
			gen.push("http://www.w3.org/XML/1998/namespace");
			gen.invokeInstanceMethod(typeof(object), "equals", new java.lang.Class[]{typeof(object)});
			gen.swap();
			gen.push("xml");
			gen.invokeInstanceMethod(typeof(object), "equals", new java.lang.Class[]{typeof(object)});
			// The two equals results (URI is the XML namespace, prefix is xml) must agree: prefix
			// xml with another URI gives false and true and fails, while prefix a with another URI
			// gives false and false and passes.
			gen.ifICmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, xmltestok.label());
			compiler.generateDynamicError("Namespace prefix 'xml' and namespace uri http://www.w3.org/XML/1998/namespace must only be used together", ((net.sf.saxon.expr.instruct.Instruction) expression).isXSLT() ? "XTDE0925" : "XQDY0101", expression.getLocation(), false);
			methodInfo.placeLabel(xmltestok);
			gen.dup();
			gen.push("http://www.w3.org/2000/xmlns/");
			gen.invokeInstanceMethod(typeof(object), "equals", new java.lang.Class[]{typeof(object)});
			// Any prefix bound to the xmlns namespace URI is rejected, whatever the prefix is.
			gen.ifFalse(xmlns);
			compiler.generateDynamicError("Namespace URI must not be http://www.w3.org/2000/xmlns/", ((net.sf.saxon.expr.instruct.Instruction) expression).isXSLT() ? "XTDE0905" : "XQDY0101", expression.getLocation(), false);
			methodInfo.placeLabel(xmlns);
			// URI syntax is validated only when the configured XSD version is 1.0.
			if (compiler.getConfiguration().getXsdVersion() == net.sf.saxon.Configuration.XSD10)
			{
				gen.dup();
				gen.invokeStaticMethod(typeof(net.sf.saxon.lib.StandardURIChecker), "getInstance", new java.lang.Class[]{});
				// swap puts the checker below the URI copy so that the checker is the receiver of
				// isValidURI.
				gen.swap();
				gen.invokeInstanceMethod(typeof(net.sf.saxon.lib.StandardURIChecker), "isValidURI", new java.lang.Class[]{typeof(java.lang.CharSequence)});
				gen.ifTrue(validURI);
				compiler.generateDynamicError("The string value of the constructed namespace node must be a valid URI", "XTDE0905", expression.getLocation(), false);
				methodInfo.placeLabel(validURI);
			}
			// The remaining prefix and URI become a NamespaceBinding, which is passed with the int
			// 32 to namespace on the receiver left beneath them.
			gen.invokeStaticMethod(typeof(net.sf.saxon.om.NamespaceBinding), "makeNamespaceBinding", new java.lang.Class[]{typeof(java.lang.CharSequence), typeof(java.lang.CharSequence)});
			gen.push(32);
			gen.invokeInstanceMethod(typeof(net.sf.saxon.@event.Receiver), "namespace", new java.lang.Class[]{typeof(net.sf.saxon.om.NamespaceBindingSet), java.lang.Integer.TYPE});
		}
	}

}
