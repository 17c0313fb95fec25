/*
 * Emits JVM code that, at run time, evaluates the name expression of a computed element and leaves
 * a FingerprintedQName on the operand stack for the element-start code in ElementCreatorCompiler.
 * A string name is trimmed and split into prefix and local part by the configuration's
 * NameChecker. When the instruction allows it, a QNameValue supplies those parts and its URI
 * directly. The URI otherwise comes from the namespace expression or from the in-scope namespace
 * resolver. Each rejected case generates a throw of an XPath error, with the code chosen by
 * isXSLT() in several branches. The locals loc, loc2 and loc3 carry local name, URI and prefix
 * between these branches.
 */
using com.weldelia.bytecode.util;
using ikvm.@internal;
using java.lang;
using org.objectweb.asm;
namespace com.weldelia.bytecode
{
	/// <summary>
	/// Supplies the name-building step for computed element constructors, writes no namespace nodes
	/// of its own, and tags generated code with a ComputedElement annotation.
	/// </summary>
	public class ComputedElementCompiler : ElementCreatorCompiler
	{
		protected internal override void pushNodeName(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			// The cast assumes the caller passes a ComputedElement; any other Expression fails
			// here with an InvalidCastException while generating code, not at run time.
			net.sf.saxon.expr.instruct.ComputedElement computedElement = (net.sf.saxon.expr.instruct.ComputedElement)expression;
			net.sf.saxon.expr.Expression nameExpression = computedElement.getNameExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			LabelInfo label = currentMethod.newLabel("notNullEle");
			LabelInfo label1 = currentMethod.newLabel("notNullEle2");
			LabelInfo label2 = currentMethod.newLabel("notNullEle3");
			LabelInfo label3 = currentMethod.newLabel("uriNotNull");
			LabelInfo label4 = currentMethod.newLabel("notStrInstance");
			LabelInfo label5 = currentMethod.newLabel("notQNameInstance");
			LabelInfo label6 = currentMethod.newLabel("endCompElem");
			currentMethod.newLabel("end1");
			LabelInfo label7 = currentMethod.newLabel("doneCompElem");
			LabelInfo label8 = currentMethod.newLabel("test1");
			LabelInfo label9 = currentMethod.newLabel("allocLab");
			LabelInfo label10 = currentMethod.newLabel("notEqual");
			LabelInfo label11 = currentMethod.newLabel("notEqual2");
			LabelInfo label12 = currentMethod.newLabel("XMLNSTest");
			// Slot roles: loc holds the local name, loc2 the namespace URI, loc3 the prefix, and
			// loc4 the trimmed lexical name used in error messages.
			int loc = currentMethod.allocateLocal(ClassLiteral<string>.Value);
			int loc2 = currentMethod.allocateLocal(ClassLiteral<string>.Value);
			// loc2 starts as null so the later ifNonNull tests can tell whether a URI is already
			// known; only the QName branch fills it before those tests.
			currentGenerator.pushNull();
			currentGenerator.storeLocal(loc2);
			int loc3 = currentMethod.allocateLocal(ClassLiteral<string>.Value);
			int loc4 = currentMethod.allocateLocal(ClassLiteral<CharSequence>.Value);
			// The name is evaluated to a single item and cast to AtomicValue; a null on the stack
			// means the name expression returned an empty sequence.
			compiler.compileToItem(nameExpression);
			currentGenerator.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
			currentGenerator.dup();
			currentGenerator.ifNonNull(label.label());
			currentGenerator.pop();
			ExpressionCompiler.throwXPathException(compiler, "Invalid element name (empty sequence)", computedElement.isXSLT() ? "XTDE0820" : "XPTY0004", computedElement, false);
			currentGenerator.goTo(label6);
			currentMethod.placeLabel(label);
			// Only StringValue items take the lexical-parsing path; anything else jumps to
			// notStrInstance, where QName handling or a type error follows.
			currentGenerator.dup();
			currentGenerator.ifNotInstance(ClassLiteral<net.sf.saxon.value.StringValue>.Value, label4);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "getStringValueCS", new Class[0]);
			// Leading and trailing whitespace is removed before parsing, so " p:item " is parsed
			// as "p:item".
			currentGenerator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.Whitespace>.Value, "trimWhitespace", new Class[]
			{
				ClassLiteral<CharSequence>.Value
			});
			currentGenerator.storeLocal(loc4);
			net.sf.saxon.om.NameChecker nameChecker = compiler.getConfiguration().getNameChecker();
			ExpressionCompiler.allocateStatic(compiler, nameChecker);
			currentGenerator.loadLocal(loc4);
			LabelInfo label13 = currentMethod.newLabel("tryBegin");
			LabelInfo label14 = currentMethod.newLabel("tryEnd");
			LabelInfo label15 = currentMethod.newLabel("catchBegin");
			// The protected range covers only the getQNameParts call; a QNameException jumps to
			// catchBegin, which raises an invalid element name error quoting the trimmed name held
			// in loc4.
			currentGenerator.visitTryCatchBlock(label13, label14, label15, "net/sf/saxon/om/QNameException");
			currentMethod.placeLabel(label13);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.NameChecker>.Value, "getQNameParts", new Class[]
			{
				ClassLiteral<CharSequence>.Value
			});
			currentMethod.placeLabel(label14);
			// getQNameParts returns a two-element array; the array is duplicated so both slots can
			// be read, e.g. "p:item" puts "p" in loc3 and "item" in loc.
			currentGenerator.dup();
			currentGenerator.push(0);
			currentGenerator.arrayLoad(Type.getType(ClassLiteral<string>.Value));
			currentGenerator.storeLocal(loc3);
			currentGenerator.push(1);
			currentGenerator.arrayLoad(Type.getType(ClassLiteral<string>.Value));
			currentGenerator.storeLocal(loc);
			currentGenerator.goTo(label8);
			currentMethod.placeLabel(label15);
			ExpressionCompiler.throwXPathException(compiler, new MessageTemplate(currentGenerator, "Invalid element name: <", loc4, ">"), computedElement.isXSLT() ? "XTDE0820" : "XQDY0074", computedElement, false);
			currentMethod.placeLabel(label4);
			// This is decided while generating code: if the instruction does not allow QName
			// names, every non-string item produces a type error, and no QName test is emitted.
			if (computedElement.isAllowNameAsQName())
			{
				currentGenerator.dup();
				currentGenerator.ifNotInstance(ClassLiteral<net.sf.saxon.value.QNameValue>.Value, label5);
				currentGenerator.checkCast(Type.getType(ClassLiteral<net.sf.saxon.value.QNameValue>.Value));
				currentGenerator.dup();
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.QNameValue>.Value, "getLocalName", new Class[0]);
				currentGenerator.storeLocal(loc);
				currentGenerator.dup();
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.QNameValue>.Value, "getNamespaceURI", new Class[0]);
				currentGenerator.storeLocal(loc2);
				// A null URI from the QName is replaced by "", so loc2 is non-null afterwards and
				// the resolver lookup further down is skipped for QName names.
				currentGenerator.loadLocal(loc2);
				currentGenerator.ifNonNull(label1.label());
				currentGenerator.push("");
				currentGenerator.storeLocal(loc2);
				currentMethod.placeLabel(label1);
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.QNameValue>.Value, "getPrefix", new Class[0]);
				currentGenerator.storeLocal(loc3);
				// A QName whose prefix is "xmlns" is rejected with XQDY0096, whereas a string name
				// with that prefix is only renamed in the namespace-expression branch.
				currentGenerator.loadLocal(loc3);
				currentGenerator.push("xmlns");
				currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "equals", new Class[]
				{
					ClassLiteral<object>.Value
				});
				currentGenerator.ifFalse(label10);
				ExpressionCompiler.throwXPathException(compiler, "Computed element name has prefix xmlns", "XQDY0096", computedElement, false);
				currentGenerator.goTo(label6);
				currentMethod.placeLabel(label10);
				currentGenerator.goTo(label8);
				currentMethod.placeLabel(label5);
				// Reached when the item is neither a StringValue nor a QNameValue.
				ExpressionCompiler.throwXPathException(compiler, "Computed element name has incorrect type", computedElement.isXSLT() ? "XTDE0820" : "XPTY0004", computedElement, true);
				currentGenerator.goTo(label6);
			}
			else
			{
				ExpressionCompiler.throwXPathException(compiler, "Computed element name has incorrect type", computedElement.isXSLT() ? "XTDE0820" : "XPTY0004", computedElement, true);
				currentGenerator.goTo(label6);
			}
			// test1 is the join point: the local name is in loc, the prefix in loc3, and loc2 is
			// still null only when the name came from a string.
			currentMethod.placeLabel(label8);
			net.sf.saxon.expr.Expression namespaceExpression = computedElement.getNamespaceExpression();
			// With no namespace expression, a string name's prefix is looked up through the
			// instruction's static NamespaceResolver; a null result means the prefix is undeclared
			// and raises an error that quotes the prefix.
			if (namespaceExpression == null)
			{
				currentGenerator.loadLocal(loc2);
				currentGenerator.ifNonNull(label3.label());
				ExpressionCompiler.allocateStatic(compiler, computedElement.getNamespaceResolver());
				currentGenerator.loadLocal(loc3);
				currentGenerator.push(true);
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value, "getURIForPrefix", new Class[]
				{
					ClassLiteral<string>.Value,
					java.lang.Boolean.TYPE
				});
				currentGenerator.dup();
				currentGenerator.ifNonNull(label2.label());
				currentGenerator.pop();
				ExpressionCompiler.throwXPathException(compiler, new MessageTemplate(currentGenerator, "Undeclared prefix in element name", loc3, ""), computedElement.isXSLT() ? "XTDE0830" : "XPTY0074", computedElement, false);
				currentGenerator.goTo(label6);
				currentMethod.placeLabel(label2);
				currentGenerator.storeLocal(loc2);
				currentMethod.placeLabel(label3);
			}
			else
			{
				// With a namespace expression, a URI already taken from a QName bypasses it;
				// otherwise a literal is stored as a constant without a URI check, while any other
				// expression is evaluated at run time (empty gives null) and tested with
				// StandardURIChecker.
				currentGenerator.loadLocal(loc2);
				currentGenerator.ifNonNull(label3.label());
				if (namespaceExpression is net.sf.saxon.expr.StringLiteral)
				{
					currentGenerator.push(((net.sf.saxon.expr.StringLiteral)namespaceExpression).getStringValue());
					currentGenerator.storeLocal(loc2);
				}
				else
				{
					compiler.compileToPrimitive(namespaceExpression, ClassLiteral<string>.Value, OnEmpty.RETURN_NULL);
					currentGenerator.storeLocal(loc2);
					currentGenerator.invokeStaticMethod(ClassLiteral<net.sf.saxon.lib.StandardURIChecker>.Value, "getInstance", new Class[0]);
					currentGenerator.loadLocal(loc2);
					currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.lib.StandardURIChecker>.Value, "isValidURI", new Class[]
					{
						ClassLiteral<CharSequence>.Value
					});
					currentGenerator.ifTrue(label3);
					ExpressionCompiler.throwXPathException(compiler, "The value of the namespace attribute must be a valid URI", "XTDE0835", computedElement, false);
					currentGenerator.goTo(label6);
				}
				currentMethod.placeLabel(label3);
				// The URI's length is compared with zero, and that comparison decides whether the
				// prefix in loc3 is reset to "".
				currentGenerator.loadLocal(loc2);
				currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "length", new Class[0]);
				currentGenerator.push(0);
				currentGenerator.ifCmp(Type.getType(Integer.TYPE), 154, label11.label());
				currentGenerator.push("");
				currentGenerator.storeLocal(loc3);
				currentMethod.placeLabel(label11);
				// In this branch a leftover "xmlns" prefix is renamed to "x-xmlns" instead of
				// raising an error.
				currentGenerator.loadLocal(loc3);
				currentGenerator.push("xmlns");
				currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "equals", new Class[]
				{
					ClassLiteral<object>.Value
				});
				currentGenerator.ifFalse(label7);
				currentGenerator.push("x-xmlns");
				currentGenerator.storeLocal(loc3);
			}
			// Both namespace branches meet here; from this point the reserved xmlns namespace URI
			// is rejected whatever the prefix.
			currentMethod.placeLabel(label7);
			currentGenerator.loadLocal(loc2);
			currentGenerator.push("http://www.w3.org/2000/xmlns/");
			currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "equals", new Class[]
			{
				ClassLiteral<object>.Value
			});
			currentGenerator.ifFalse(label12);
			ExpressionCompiler.throwXPathException(compiler, new MessageTemplate(currentGenerator, "Cannot create element in namespace ", loc2, ""), computedElement.isXSLT() ? "XTDE0835" : "XQDY0096", computedElement, false);
			currentGenerator.goTo(label6);
			currentMethod.placeLabel(label12);
			// Two booleans are pushed, whether the URI is the XML namespace and whether the prefix
			// is "xml"; ifCmp compares them and either jumps to allocLab or builds an exception
			// through Callback.makeXmlNamespaceException from prefix, URI and the instruction and
			// throws it.
			currentGenerator.loadLocal(loc2);
			currentGenerator.push("http://www.w3.org/XML/1998/namespace");
			currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "equals", new Class[]
			{
				ClassLiteral<object>.Value
			});
			currentGenerator.loadLocal(loc3);
			currentGenerator.push("xml");
			currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "equals", new Class[]
			{
				ClassLiteral<object>.Value
			});
			currentGenerator.ifCmp(Type.getType(java.lang.Boolean.TYPE), 153, label9.label());
			currentGenerator.loadLocal(loc3);
			currentGenerator.loadLocal(loc2);
			ExpressionCompiler.allocateStatic(compiler, expression);
			currentGenerator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeXmlNamespaceException", new Class[]
			{
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				ClassLiteral<net.sf.saxon.expr.instruct.Instruction>.Value
			});
			currentGenerator.throwException();
			currentMethod.placeLabel(label9);
			// The new FingerprintedQName takes prefix, URI and local name in that order; it stays
			// on the stack as the value this method leaves for its caller.
			currentGenerator.newInstance(ClassLiteral<net.sf.saxon.om.FingerprintedQName>.Value);
			currentGenerator.dup();
			currentGenerator.loadLocal(loc3);
			currentGenerator.loadLocal(loc2);
			currentGenerator.invokeInstanceMethod(ClassLiteral<object>.Value, "toString", new Class[0]);
			currentGenerator.loadLocal(loc);
			currentGenerator.invokeConstructor(ClassLiteral<net.sf.saxon.om.FingerprintedQName>.Value, new Class[]
			{
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value
			});
			// endCompElem is the target of the jumps after each generated throw; releasing the
			// slots lets later code in the same method reuse them.
			currentMethod.placeLabel(label6);
			currentMethod.releaseLocal(loc);
			currentMethod.releaseLocal(loc2);
			currentMethod.releaseLocal(loc3);
		}

		protected internal override void outputNamespaceNodes(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}

		public override void identifyExpression(CompilerService compiler, net.sf.saxon.expr.Expression expression, string evalMode)
		{
			// For example, evalMode "push" yields the annotation "ComputedElement-push".
			ExpressionCompiler.visitAnnotation(compiler, new StringBuilder().append("ComputedElement-").append(evalMode).ToString());
		}

		public ComputedElementCompiler()
		{
		}
	}
}
