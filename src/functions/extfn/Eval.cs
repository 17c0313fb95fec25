/*
 * Runs an expression prepared earlier, passed as an external object in the first argument, inside
 * a fresh context, binding each later argument to one of its variables, and returns the results
 * lazily.
 */
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;

#nullable disable
namespace com.weldelia.functions.extfn
{
  public class Eval : Evaluate
  {
    public override Sequence call(XPathContext context, Sequence[] arguments)
    {
      XPathContextMajor xpathContextMajor = context.newCleanContext();
      Evaluate.PreparedExpression preparedExpression = (Evaluate.PreparedExpression) ((ExternalObject) arguments[0].head()).getObject();
      xpathContextMajor.setOrigin(preparedExpression);
      xpathContextMajor.openStackFrame(preparedExpression.stackFrameMap);
      for (int index = 1; index < arguments.Length; ++index)
      {
        // Argument index i binds variables[i - 1]; for example, arguments[2] fills the slot of the
        // second variable.
        int localSlotNumber = preparedExpression.variables[index - 1].getLocalSlotNumber();
        xpathContextMajor.setLocalVariable(localSlotNumber, arguments[index].iterate().materialize());
      }
      // Passes the caller's current iterator into the new context.
      xpathContextMajor.setCurrentIterator(context.getCurrentIterator());
      return SequenceTool.toLazySequence(preparedExpression.expression.iterate(xpathContextMajor));
    }
  }
}
