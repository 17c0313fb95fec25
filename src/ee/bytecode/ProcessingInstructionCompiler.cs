/*
 * Generates bytecode that builds a processing-instruction node for either XSLT or XQuery, by
 * filling in three steps of the inherited node-constructor compiler. compileNodeName evaluates the
 * name, trims it and checks it. The name must be a valid NCName and must not be "xml" in any case;
 * a failure raises the language's own error code. checkContent turns the content into a string and
 * runs the language's static content check. pushNode then hands name, content, location and a zero
 * int to the receiver.
 */
using System;
using SimpleNodeConstructorCompiler = com.weldelia.ee.bytecode.SimpleNodeConstructorCompiler;
using compiler = com.weldelia.ee.bytecode.util.CompilerService;
using exp = net.sf.saxon.expr;
using instruct = net.sf.saxon.expr.instruct;
using Location = net.sf.saxon.expr.parser.Location;
using Receiver = net.sf.saxon.@event.Receiver;
using NameChecker = net.sf.saxon.om.NameChecker;
using StringValue = net.sf.saxon.value.StringValue;
using Whitespace = net.sf.saxon.value.Whitespace;
using jlClass = java.lang.Class;
using jlException = java.lang.Exception;

namespace com.weldelia.ee.bytecode
{
	public class ProcessingInstructionCompiler : SimpleNodeConstructorCompiler
	{
		public ProcessingInstructionCompiler() : 
				base()
		{
		}

		/// <summary>
		/// Processing instructions carry a name, so this reports a named node kind.
		/// </summary>
		protected internal override bool isNamedNodeKind()
		{
			return true;
		}

		protected internal override void compileNodeName(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			instruct.ProcessingInstruction pi = (instruct.ProcessingInstruction) expression;
			// In XSLT the name expression is compiled straight to a string. In XQuery it is
			// evaluated as an item and its type is checked at run time.
			if (((instruct.ProcessingInstruction) expression).isXSLT())
			{
				compiler.compileToPrimitive(pi.getNameExp(), typeof(string), com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
			}
			else
			{
				compiler.compileToItem(pi.getNameExp());
				gen.checkClass(typeof(net.sf.saxon.value.AtomicValue));
				global::com.weldelia.ee.bytecode.util.LabelInfo isString = methodInfo.newLabel("isString");
				global::com.weldelia.ee.bytecode.util.LabelInfo isNotString = methodInfo.newLabel("isNotString");
				// Each dup keeps a copy of the atomic value for the next step, because
				// ifNotInstance and ifInstance consume the value they test.
				gen.dup();
				gen.ifNotInstance(typeof(net.sf.saxon.value.StringValue), isNotString);
				gen.dup();
				// xs:anyURI values are routed to the error even when they pass the StringValue
				// test.
				gen.ifInstance(typeof(net.sf.saxon.value.AnyURIValue), isNotString);
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.AtomicValue), "getStringValueCS", new jlClass[0]);
				gen.goTo(isString);
				methodInfo.placeLabel(isNotString);
				// This error is reached for any atomic value that is not a StringValue, or that is
				// an xs:anyURI. Both cases are reported as XPTY0004.
				compiler.generateDynamicError("Processing instruction name is not an xs:string or xs:untypedAtomic", "XPTY0004", expression.getLocation(), true);
				methodInfo.placeLabel(isString);
			}
			// Both paths meet here with the name as a CharSequence on the stack. Whitespace is
			// trimmed before validation, so " foo " is checked and used as "foo".
			gen.invokeStaticMethod(typeof(net.sf.saxon.value.Whitespace), "trim", typeof(java.lang.CharSequence));
			global::com.weldelia.ee.bytecode.util.LabelInfo nameOK = methodInfo.newLabel("validNCName");
			global::com.weldelia.ee.bytecode.util.LabelInfo bad = methodInfo.newLabel("PINotEqualXML");
			// The dup keeps the trimmed name on the stack after isValidNCName consumes its copy. A
			// false result falls through into XQDY0041 (XQuery) or XTDE0890 (XSLT).
			gen.dup();
			gen.invokeStaticMethod(typeof(net.sf.saxon.om.NameChecker), "isValidNCName", typeof(java.lang.CharSequence));
			gen.ifTrue(nameOK);
			compiler.generateParameterizedDynamicError(new com.weldelia.ee.bytecode.util.MessageTemplate(gen, "Invalid processing instruction name: {$1}", -1), !((instruct.ProcessingInstruction) expression).isXSLT() ? "XQDY0041" : "XTDE0890", expression.getLocation(), false);
			methodInfo.placeLabel(nameOK);
			// A second copy is taken for the case-insensitive comparison with "xml". The label bad
			// is the path where the name is acceptable, so a match such as "XML" or "Xml" falls
			// through to the error.
			gen.dup();
			gen.push("xml");
			gen.invokeInstanceMethod(typeof(string), "equalsIgnoreCase", typeof(string));
			gen.ifFalse(bad);
			// Drops the remaining name before raising XQDY0064 (XQuery) or XTDE0890 (XSLT).
			gen.pop();
			string errCode = !((instruct.ProcessingInstruction) expression).isXSLT() ? "XQDY0064" : "XTDE0890";
			compiler.generateDynamicError("Processing instructions cannot be named 'xml' in any combination of upper/lower case", errCode, expression.getLocation(), false);
			// On the good path the trimmed, validated name is left on the stack for the node
			// construction that follows.
			methodInfo.placeLabel(bad);
		}

		protected internal override void checkContent(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			instruct.ProcessingInstruction instruction = (instruct.ProcessingInstruction) expression;
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			// The content, whatever its class, is converted with toString so the static check
			// receives a String.
			gen.invokeInstanceMethod(typeof(java.lang.Object), "toString", new jlClass[0]);
			if (instruction.isXSLT())
			{
				// XSLT and XQuery apply different content rules, so each calls its own static
				// check on the string.
				gen.invokeStaticMethod(typeof(net.sf.saxon.expr.instruct.ProcessingInstruction), "checkContentXSLT", typeof(string));
			}
			else
			{
				gen.invokeStaticMethod(typeof(net.sf.saxon.expr.instruct.ProcessingInstruction), "checkContentXQuery", typeof(string));
			}
		}

		protected internal override void pushNode(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			// The receiver, name and content must already be on the stack. This adds the location
			// and a zero int to complete the four-argument processingInstruction call.
			bytecode.ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			gen.push(0);
			gen.invokeInstanceMethod(typeof(net.sf.saxon.@event.Receiver), "processingInstruction", new jlClass[]{typeof(string), typeof(java.lang.CharSequence), typeof(net.sf.saxon.expr.parser.Location), java.lang.Integer.TYPE});
		}
	}
}
