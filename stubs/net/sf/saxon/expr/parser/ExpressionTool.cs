// Stand-in for the base engine's ExpressionTool: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ExpressionTool : java.lang.Object
	{
		public static int allocateSlots(net.sf.saxon.expr.Expression expression0, int arg1, net.sf.saxon.expr.instruct.SlotManager slotManager2)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.allocateSlots is not available in the engine stand-in");
		}

		public static void clearStreamabilityData(object arg0)
		{
		}

		public static bool containsGroupVariableReference(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.containsGroupVariableReference is not available in the engine stand-in");
		}

		public static bool containsLocalVariableReference(net.sf.saxon.expr.FilterExpression filterExpression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.containsLocalVariableReference is not available in the engine stand-in");
		}

		/// <summary>
		/// Copies no location here, unlike the engine, so the target keeps whatever location it
		/// had.
		/// </summary>
		public static void copyLocationInfo(object arg0, object arg1)
		{
		}

		public static bool dependsOnFocus(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.dependsOnFocus is not available in the engine stand-in");
		}

		public static bool dependsOnVariable(object arg0, net.sf.saxon.expr.Binding[] bindings1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.dependsOnVariable is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Sequence eagerEvaluate(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			if (arg0 is net.sf.saxon.expr.Literal)
			{
				return ((net.sf.saxon.expr.Literal)arg0).getValue();
			}
			return new net.sf.saxon.value.SequenceExtent(((net.sf.saxon.expr.Expression)arg0).iterate(xPathContext1));
		}

		public static object eagerEvaluationMode(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.eagerEvaluationMode is not available in the engine stand-in");
		}

		public static object eagerEvaluator(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.eagerEvaluator is not available in the engine stand-in");
		}

		/// <summary>
		/// Returns normally here; the engine throws a dynamic error for a value with no effective
		/// boolean value, so callers go on past it.
		/// </summary>
		public static void ebvError(string arg0)
		{
		}

		public static void ebvError(string arg0, net.sf.saxon.expr.Expression expression1)
		{
		}

		public static bool effectiveBooleanValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.effectiveBooleanValue is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Sequence evaluate(net.sf.saxon.expr.Expression expression0, int arg1, net.sf.saxon.expr.XPathContextMajor xPathContextMajor2, int arg3)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.evaluate is not available in the engine stand-in");
		}

		public static int expressionSize(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.expressionSize is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Operand findOperand(net.sf.saxon.expr.Expression parentExpression, net.sf.saxon.expr.Expression childExpression)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.findOperand is not available in the engine stand-in");
		}

		/// <summary>
		/// Adds nothing to the list here, unlike the engine, which gathers the functions that are
		/// called.
		/// </summary>
		public static void gatherCalledFunctions(object arg0, global::java.util.List list1)
		{
		}

		public static net.sf.saxon.expr.Expression getFocusSettingContainer(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.getFocusSettingContainer is not available in the engine stand-in");
		}

		public static bool isAllowedInUpdatingContext(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.isAllowedInUpdatingContext is not available in the engine stand-in");
		}

		public static bool isNotAllowedInUpdatingContext(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.isNotAllowedInUpdatingContext is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Sequence lazyEvaluate(object arg0, net.sf.saxon.expr.XPathContext xPathContext1, int arg2)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.lazyEvaluate is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.parser.Evaluator lazyEvaluator(net.sf.saxon.expr.Expression expression0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.lazyEvaluator is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression make(string arg0, net.sf.saxon.sxpath.IndependentContext independentContext1, int arg2, int arg3, object arg4)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.make is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression make(string arg0, object xPathStaticContext1, object xPathStaticContext2, int arg3, int arg4, object arg5, object arg6)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.make is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression makePathExpression(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.makePathExpression is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.ErrorExpression optimizeComponentBody(net.sf.saxon.expr.Expression expression0, net.sf.saxon.style.Compilation compilation1, net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor2, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo3, bool arg4)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.optimizeComponentBody is not available in the engine stand-in");
		}

		/// <summary>
		/// Leaves references bound to the old variable here; the engine rebinds them.
		/// </summary>
		public static void rebindVariableReferences(net.sf.saxon.expr.Expression expression0, object arg1, object arg2)
		{
		}

		public static bool refersToVariableOrFunction(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.refersToVariableOrFunction is not available in the engine stand-in");
		}

		public static void resetPropertiesWithinSubtree(net.sf.saxon.expr.Expression expression0)
		{
		}

		public static net.sf.saxon.expr.Expression resolveCallsToCurrentFunction(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionTool.resolveCallsToCurrentFunction is not available in the engine stand-in");
		}

		public static void setDeepRetainedStaticContext(net.sf.saxon.expr.Expression expression0, object arg1)
		{
		}

		public static bool processExpressionTree(net.sf.saxon.expr.Expression root, object result, net.sf.saxon.expr.ExpressionAction action)
		{
			if (action.process(root, result))
			{
				return true;
			}
			java.lang.Iterable operands = root.operands();
			if (operands != null)
			{
				java.util.Iterator it = operands.iterator();
				while (it.hasNext())
				{
					net.sf.saxon.expr.Operand operand = (net.sf.saxon.expr.Operand)it.next();
					if (processExpressionTree(operand.getChildExpression(), result, action))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
