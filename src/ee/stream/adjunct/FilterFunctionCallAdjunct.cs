/*
 * Supports streaming a call to a user-defined function whose first argument is streamed.
 * computeStreamability assigns usages to the call's operands and hands them to the general
 * streamability rules. makeItemFeed resolves the target function at run time and evaluates the
 * remaining arguments before it builds a FilterFeed.
 */
namespace com.weldelia.ee.stream.adjunct{
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.value;
using java.util;

public partial class FilterFunctionCallAdjunct : TransmissionAdjunct
{
	public FilterFunctionCallAdjunct()
	{
	}
	
	public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
	{
		List reasonList = reasons;
		// A null reasons list is replaced by a fresh one so the general rules always receive a
		// list; any reasons written to it are then dropped.
		if (reasonList == null)
		{
			reasonList = new ArrayList();
		}
		UserFunctionCall userFunctionCall = (UserFunctionCall)this.getExpression();
		UserFunction function = userFunctionCall.getFunction();
		Operand[] argOperands = userFunctionCall.getOperanda().copy();
		// Argument 0 always gets usage OperandUsage.TRANSMISSION. Each later argument's usage follows the
		// primary type of the function's declared type for that argument.
		argOperands[0].setUsage(OperandUsage.TRANSMISSION);
		// Starts at 1 because argument 0 was set above; the call needs at least one argument, or
		// indexing argOperands[0] fails.
		int argIndex = 1;
		while (argIndex < argOperands.Length)
		{
			Operand operand = argOperands[argIndex];
			net.sf.saxon.type.ItemType primaryType = function.getArgumentType(argIndex).getPrimaryType();
			operand.setUsage(Operand.typeDeterminedUsage(primaryType));
			argIndex++;
		}
		List operands = Arrays.asList(argOperands);
		return Streamability.generalStreamabilityRules(userFunctionCall, operands, contextInfo, reasonList);
	}
	
	public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
	{
		UserFunctionCall userFunctionCall;
		userFunctionCall = (UserFunctionCall)this.getExpression();
		Component targetComponent;
		targetComponent = userFunctionCall.getTargetComponent(context);
		UserFunction targetFunction;
		targetFunction = userFunctionCall.getTargetFunction(context);
		Sequence[] arguments;
		arguments = SequenceTool.makeSequenceArray(targetFunction.getArity());
		// Arguments from index 1 upward are evaluated once and materialized when the feed is made,
		// so for arity 3 slots 1 and 2 are filled and slot 0 stays unset in this method.
		for (int i = 1; i < arguments.Length; i++)
		{
			arguments[i] = userFunctionCall.getArg(i).iterate(context).materialize();
		}
		return new FilterFunctionCallAdjunct.FilterFeed(this, @out, context, arguments, context, targetComponent, @out, targetFunction);
	}
}
}
