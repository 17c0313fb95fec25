using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;

namespace com.weldelia.stream
{
	/// <summary>
	/// This class provides various static methods to help in analyzing an expression
	/// tree to assess its suitability for processing in streaming mode.
	/// </summary>
	public class Streamability : global::java.lang.Object
	{
		/// <summary>Bit map containing the set of axes that select nodes sideways</summary>
		public const int sidewaysAxes = 3264;

		/// <summary>
		/// Rewrite a for expression in the form "for $n in E return F" as a path expression "E/F" in which
		/// references to the range variable are replaced by references to the context item.
		/// </summary>
		/// <param name="forEx">the for expression to be rewritten</param>
		/// <returns>a rewritten path expression, or null if no rewrite is possible</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Expression rewriteForExpressionAsMappingExpression(ForExpression forEx)
		{
			// The action is copied before rewriting, because the substitution modifies the tree in
			// place.
			Expression sequence = forEx.getSequence();
			Expression expression = forEx.getAction().copy();
			// A null here means the range variable is used under a changed focus, where "." would
			// denote another item, so no rewrite is possible.
			expression = replaceVariableReferenceByDot(expression, (Binding)forEx);
			if (expression != null)
			{
				return new SlashExpression(sequence, expression);
			}
			return null;
		}

		/// <summary>
		/// Test whether an expression consumes its input incrementally, that is, whether it is a child
		/// selection or a path or for-each whose selecting and action parts both consume incrementally.
		/// </summary>
		/// <param name="exp">the expression to be tested</param>
		/// <returns>true if the expression consumes its input incrementally</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool isIncrementallyConsuming(Expression exp)
		{
			// An empty reasons list is passed, so any reasons gathered by this test are discarded.
			if (isChildSelection(exp, false, new global::java.util.ArrayList()))
			{
				return true;
			}
			if (exp is SlashExpression && isIncrementallyConsuming(((SlashExpression)exp).getControllingExpression()) && isIncrementallyConsuming(((SlashExpression)exp).getControlledExpression()))
			{
				return true;
			}
			if (exp is ForEach && isIncrementallyConsuming(((ForEach)exp).getControllingExpression()) && isIncrementallyConsuming(((ForEach)exp).getControlledExpression()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rewrite a quantified exression in the form "some/all $n in E satisfies F" as an expression
		/// "exists/empty .[boolean(f)]" where "." represents a reference to the dot variable.
		/// </summary>
		/// <param name="quant">the quantified expression to be rewritten</param>
		/// <returns>The rewritten expression, or null if no rewrite is possible</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Expression rewriteQuantifiedExpressionAsFilterExpression(QuantifiedExpression quant)
		{
			Expression sequence = quant.getSequence();
			Expression expression = quant.getAction().copy();
			expression = replaceVariableReferenceByDot(expression, (Binding)quant);
			if (expression != null)
			{
				// Operator 32 is taken as "some": exists(E[boolean(F)]). Any other operator is
				// treated as "every": empty(E[not(F)]), true when no item fails F.
				if (quant.getOperator() == 32)
				{
					BooleanFn expression2 = (BooleanFn)SystemFunctionCall.makeSystemFunction("boolean", new Expression[]
					{
						expression
					});
					Expression expression3 = new FilterExpression(sequence, expression2);
					return SystemFunctionCall.makeSystemFunction("exists", new Expression[]
					{
						expression3
					});
				}
				NotFn expression4 = (NotFn)SystemFunctionCall.makeSystemFunction("not", new Expression[]
				{
					expression
				});
				Expression expression5 = new FilterExpression(sequence, expression4);
				return SystemFunctionCall.makeSystemFunction("empty", new Expression[]
				{
					expression5
				});
			}
			return null;
		}

		/// <summary>
		/// Test whether an expression, or any of its subexpressions, selects nodes using a sideways axis.
		/// </summary>
		/// <param name="e">the expression to be tested</param>
		/// <returns>true if a sideways axis is used</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool selectsSideways(Expression e)
		{
			// Each axis number is used as a bit position in the sidewaysAxes mask, and any
			// sideways step found in any subexpression makes the whole tree match.
			if (e is AxisExpression && (1 << (int)((AxisExpression)e).getAxis() & 3264) != 0)
			{
				return true;
			}
			global::java.util.Iterator enumerator = e.iterateSubExpressions();
			while (enumerator.hasNext())
			{
				Expression expression = (Expression)enumerator.next();
				if (selectsSideways(expression))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Test whether a given expression is a child selection expression in a streaming context,
		/// parameterized according to whether additional constructs are allowed
		/// </summary>
		/// <param name="exp">the expression to be tested</param>
		/// <param name="allowExtensions"> (not currently used) true if the "streaming extensions" are allowed -
		/// currently these are: doc() and document() allowed as initial step; log() allowed as final step</param>
		/// <param name="reasons">the reasons why the expression is not streamable</param>
		/// <returns>true if the expression is a child selection expression</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/Expression;ZLjava/util/List<Ljava/lang/String;>;)Z")]
		public static bool isChildSelection(Expression exp, bool allowExtensions, global::java.util.List reasons)
		{
			int extensions = (allowExtensions ? 1 : 0);
			// Axis number 3 is the only axis accepted here as a plain child step.
			if (exp is AxisExpression && ((AxisExpression)exp).getAxis() == 3)
			{
				return true;
			}
			if (exp is SlashExpression)
			{
				// A leading "." step adds nothing, so only the remaining steps are tested.
				if (((SlashExpression)exp).getFirstStep() is ContextItemExpression)
				{
					return isChildSelection(((SlashExpression)exp).getRemainingSteps(), extensions != 0, reasons);
				}
				if (isChildSelection(((SlashExpression)exp).getFirstStep(), extensions != 0, reasons) && isChildSelection(((SlashExpression)exp).getRemainingSteps(), extensions != 0, reasons))
				{
					return true;
				}
			}
			if (exp is FilterExpression)
			{
				FilterExpression filterExpression = (FilterExpression)exp;
				// A filter whose overall streamability grade is 3 is rejected at once. Otherwise
				// the base must be a child selection and the predicate must have grade 0.
				if (exp.getStreamability(3, extensions != 0, reasons) == 3)
				{
					return false;
				}
				if (isChildSelection(filterExpression.getControllingExpression(), extensions != 0, reasons) && filterExpression.getControlledExpression().getStreamability(3, extensions != 0, reasons) == 0)
				{
					return true;
				}
			}
			if (exp is FirstItemExpression)
			{
				FirstItemExpression firstItemExpression = (FirstItemExpression)exp;
				if (isChildSelection(firstItemExpression.getBaseExpression(), extensions != 0, reasons))
				{
					return true;
				}
			}
			if (exp is VennExpression)
			{
				// Only the first two operands are examined, and both must be child selections.
				Expression[] operands = ((VennExpression)exp).getOperands();
				if (isChildSelection(operands[0], extensions != 0, reasons) && isChildSelection(operands[1], extensions != 0, reasons))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replace all references to a given variable within an expression by a reference to the context item .
		/// </summary>
		/// <param name="exp">the expression to be modified</param>
		/// <param name="binding">the binding declaration for the variables to be replaced by context item expressions</param>
		/// <returns>the modified expression in which all references to the dot variable are replaced by
		/// a reference to the context item; or null if this is not possible because of references to $. within an inner
		/// expression that sets up a different focus.</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static Expression replaceVariableReferenceByDot(Expression exp, Binding binding)
		{
			global::java.util.Iterator enumerator = exp.iterateSubExpressionInfo();
			while (enumerator.hasNext())
			{
				SubExpressionInfo subExpressionInfo = (SubExpressionInfo)enumerator.next();
				// A reference to the variable inside a subexpression with a different focus cannot
				// be rewritten to ".", so the whole rewrite is abandoned.
				if (!subExpressionInfo.hasSameFocus && ExpressionTool.dependsOnVariable(subExpressionInfo.expression, new Binding[]
				{
					binding
				}))
				{
					return null;
				}
				if (subExpressionInfo.expression is LocalVariableReference && ((LocalVariableReference)subExpressionInfo.expression).getBinding() == binding)
				{
					// The replacement is made in place on exp, which is why callers pass a copy.
					exp.replaceSubExpression(subExpressionInfo.expression, new ContextItemExpression());
				}
				else
				{
					// A null from a nested level abandons the whole rewrite.
					if (replaceVariableReferenceByDot(subExpressionInfo.expression, binding) == null)
					{
						return null;
					}
				}
			}
			return exp;
		}
	}
}
