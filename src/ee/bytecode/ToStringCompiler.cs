using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// A ToStringCompiler is a Compiler which generates code to evaluate an expression to return
	/// its value as a string. Depending on the expression, this is likely to return either null
	/// (as in the case where the expression returns an empty sequence) or look something like
	/// <br />
	/// <pre>StringValue.makeStringValue(CharSequence)</pre>
	/// </summary>
	public abstract class ToStringCompiler : ToItemCompiler
	{
		/// <exception cref="CannotCompileException"></exception>
		protected internal void compileItemFromString(CompilerService compiler, Expression expression)
		{
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			Generator ga = compiler.getCurrentGenerator();
			// With a possible empty sequence, the empty path unwinds to returnNull and yields null
			// instead of a StringValue; otherwise an empty value raises an error.
			if (Cardinality.allowsZero(expression.getCardinality()))
			{
				LabelInfo returnNull = methodInfo.newLabel("returnNull");
				LabelInfo ending = methodInfo.newLabel("exit");

				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, new OnEmpty.UnwindAndJump(returnNull));

				ga.invokeStaticMethod(ikvm.@internal.ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[] {
								ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value
							}
				);
				ga.goTo(ending);
				methodInfo.placeLabel(returnNull);
				ga.pushNull();
				methodInfo.placeLabel(ending);
			}
			else
			{
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);
				ga.invokeStaticMethod(ikvm.@internal.ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[] {
						ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value
					}
				);
			}
		}
        /// <summary>
        /// Sealed so that every string-valued expression builds its item through the string path.
        /// </summary>
        public override sealed void compileToItem(CompilerService compiler, Expression expression)
		{
			compileItemFromString(compiler, expression);
		}
    }
}
