/*
 * Generates bytecode that pushes the context item from the dynamic context. When the expression
 * reports that the context may be undefined, a null check raises a dynamic error, with separate
 * wording and code for current(). Otherwise no check is emitted and a null item is left on the
 * stack as it is.
 */
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
namespace com.weldelia.ee.bytecode
{
	public class ContextItemCompiler:ToItemCompiler
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ContextItemCompiler():base()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void  compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new java.lang.Class[0]);
		
			// This is decided at compile time. The dup keeps the item for the caller, because
			// ifNonNull consumes the copy it tests.
			if (((ContextItemExpression)expression).isContextPossiblyUndefined())
			{
				com.weldelia.ee.bytecode.util.LabelInfo lab = methodInfo.newLabel("lab");
				generator.dup();
				generator.ifNonNull(lab.label());
				if (expression is net.sf.saxon.expr.CurrentItemExpression)
				{
					compiler.generateDynamicError("There is no context item for current()", "XTDE1360", expression.getLocation(), false);
				}
				else
				{
					compiler.generateDynamicError("There is no context item", "XPDY0002", expression.getLocation(), false);
				}
				methodInfo.placeLabel(lab);
			}
		}
	}
}
