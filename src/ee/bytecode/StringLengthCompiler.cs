using com.weldelia.ee.bytecode.util;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using ikvm.@internal;

namespace com.weldelia.ee.bytecode
{

	/// <summary>
	/// Compiler for the <code>string-length()</code> function
	/// </summary>
	/// <seealso cref="net.sf.saxon.@functions.StringLength"/>
	public class StringLengthCompiler : ToItemCompiler
	{

		/// <summary>
		/// Compile an expression, generating bytecodes to push the result
		/// to the Java stack. Specifically, <code>compileToPrimitive</code> does not generate
		/// the Item returned by the expression, because it won't (for example) if the
		/// return value is definitely a string. Instead, itjusts generates an equivalent
		/// value (equivalent under atomization), with type <code>required</code>.
		/// </summary>
		/// <param name="compiler">The generator used for generating the code</param>
		/// <param name="expression">The expression to be compiled</param>
		/// <param name="requiredClass">A Java Class. The type to produce</param>
		/// <param name="onEmpty">(NOT USED IN THIS CLASS)</param>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			SystemFunctionCall call = (SystemFunctionCall)expression;
			StringLength_1 sl = (StringLength_1) call.getTargetFunction();

            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();

            ExpressionCompiler.visitAnnotation(compiler, "StringLengthCompiler");

			// Push the string value to the Java stack

			if (sl.getArity() == 0)
			{
				// The zero-argument form takes its string from the context item.
				compiler.generateGetContext();
				gen.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]); // from net.sf.saxon.expr.XPathContext
				// The copy is consumed by the null test; the original is the target of
				// getStringValueCS.
				gen.dup();
				LabelInfo notNullLen = method.newLabel("notNullLen");
				gen.ifNonNull(notNullLen.label());
				// An absent context item raises XPDY0002 instead of giving a length.
				compiler.generateDynamicError("The context item for string-length() is absent", "XPDY0002", expression.getLocation(), false);
				method.placeLabel(notNullLen);
				gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]); // from net.sf.saxon.om.Item
			}
			else
			{
				// An empty argument is turned into a zero-length string, so the length of an empty
				// sequence is 0.
				compiler.compileToPrimitive(call.getArg(0), ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			}

			// getStringLength takes a CharSequence and returns an int; every branch above leaves a
			// CharSequence on the stack.
			gen.invokeStaticMethod(ClassLiteral<StringValue>.Value, "getStringLength",
                           new Class[] { ClassLiteral<CharSequence>.Value });


            // Widening is only needed for a long; for any other required class the int is left as
            // it is.
            if (requiredClass == java.lang.Long.TYPE)
            {
                gen.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
            }

        }

		/// <summary>
		/// Generate code to evaluate the expression to an item (optional)
		/// </summary>
		/// <param name="compiler">The generator used for generating the code</param>
		///  <param name="expression">The expression</param>
        /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
		public override void compileToItem(CompilerService compiler, Expression expression)
		{

			// The item form is built from the int length produced by compileToPrimitive.
			compileItemFromInt(compiler, expression);
		}
	}
}
