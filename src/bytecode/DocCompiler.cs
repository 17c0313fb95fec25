/*
 * Emits bytecode that evaluates a Doc expression's single argument and loads the document it
 * names. The argument is compiled to an item and checked as an AtomicValue. A null item skips
 * straight to the end and becomes the result. Otherwise, its string value, the static base URI,
 * the dynamic context and the Doc expression are passed to DocumentFn.makeDoc. A null node from
 * makeDoc throws an FODC0002 XPathException.
 */
using com.weldelia.bytecode.util;
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.bytecode
{
	public class DocCompiler : ToItemCompiler
	{
		public DocCompiler()
		{
		}

		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Doc doc = (Doc)expression;
			Expression expr = doc.getArguments()[0];
			string staticBaseURI = doc.getStaticBaseURI();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			LabelInfo label = currentMethod.newLabel("notNullDoc");
			LabelInfo label2 = currentMethod.newLabel("doneDoc");
			LabelInfo label3 = currentMethod.newLabel("endDoc");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			ExpressionCompiler.visitAnnotation(compiler, "Doc");
			compiler.compileToItem(expr);
			generator.checkClass(ClassLiteral<AtomicValue>.Value);
			// The duplicate is consumed by the null test, so on the null path the remaining null
			// is left as the result.
			generator.dup();
			generator.ifNonNull(label.label());
			generator.goTo(label3);
			currentMethod.placeLabel(label);
			generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValue", new java.lang.Class[0]);
			generator.push(staticBaseURI);
			compiler.generateGetContext();
			// The Doc expression is stored as a static and passed as makeDoc's SourceLocator
			// argument.
			ExpressionCompiler.allocateStatic(compiler, (Doc)expression);
			generator.invokeStaticMethod(ClassLiteral<DocumentFn>.Value, "makeDoc", new java.lang.Class[] { ClassLiteral<string>.Value, ClassLiteral<string>.Value, ClassLiteral<XPathContext>.Value, ClassLiteral<javax.xml.transform.SourceLocator>.Value });
			int num = currentMethod.allocateLocal(ClassLiteral<NodeInfo>.Value);
			// The node is kept in a local because the null test consumes the stack copy, and the
			// success path reloads it.
			generator.storeLocal(num);
			generator.loadLocal(num);
			generator.ifNonNull(label2.label());
			XPathException ex = new XPathException("Failed to load document " + staticBaseURI, "FODC0002");
			ex.setLocator(expression);
			// The exception is built at compile time and loaded from a static at run time. dup
			// keeps one reference for the throw after setXPathContext consumes the other.
			ExpressionCompiler.allocateStatic(compiler, ex);
			generator.dup();
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<XPathException>.Value, "setXPathContext", new java.lang.Class[] { ClassLiteral<XPathContext>.Value });
			generator.throwException();
			generator.goTo(label3);
			currentMethod.placeLabel(label2);
			generator.loadLocal(num);
			// Both paths reach here with one value on the stack: the null item or the loaded node.
			currentMethod.placeLabel(label3);
			currentMethod.releaseLocal(num);
		}
	}
}
