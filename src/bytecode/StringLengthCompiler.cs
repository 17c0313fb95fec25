/*
 * Generates bytecode that leaves the string-length result as an int, or as a long when one is
 * required, and produces the item form through compileItemFromInt. With no argument it measures
 * the context item's string value; otherwise it measures the compiled argument's CharSequence.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using com.weldelia.bytecode.util;
using System.Xml.Serialization;
using java.util;
using ikvm.@internal;
namespace com.weldelia.bytecode
{
	public class StringLengthCompiler : ToItemCompiler
	{
        public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			Expression[] arguments = ((StringLength)expression).getArguments();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "StringLengthCompiler");
			// string-length() with no argument measures the context item, which needs a runtime
			// check when the context may be absent.
			if (arguments.Length == 0)
			{
				compiler.generateGetContext();
				currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getContextItem", new java.lang.Class[0]);
				if (((StringLength)expression).isContextPossiblyUndefined())
				{
					// The null test consumes the duplicate. On null, a prebuilt XPDY0002
					// exception, with this expression as locator, is thrown instead of calling
					// getStringValueCS on null.
					currentGenerator.dup();
					LabelInfo labelInfo = currentMethod.newLabel("notNullLen");
					currentGenerator.ifNonNull(labelInfo.label());
					XPathException value = new XPathException("The context item for string-length() is absent", "XPDY0002");
					value.setLocator(expression);
					ExpressionCompiler.allocateStatic(compiler, value);
					currentGenerator.throwException();
					currentMethod.placeLabel(labelInfo);
				}
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[0]);
			}
			else
			{
				// An empty argument becomes an empty string, so its length is 0.
				compiler.compileToPrimitive(arguments[0], ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			}
			currentGenerator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "getStringLength", new java.lang.Class[]
			{
				ClassLiteral<java.lang.CharSequence>.Value
			});
			// StringValue.getStringLength returns an int, which is widened here; for "abc" that
			// gives 3, or 3L when a long is required.
			if (requiredClass == java.lang.Long.TYPE)
			{
				currentGenerator.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
			}
		}
        public override void compileToItem(CompilerService compiler, Expression expression)
		{
			ToItemCompiler.compileItemFromInt(compiler, expression);
		}
	}
}
