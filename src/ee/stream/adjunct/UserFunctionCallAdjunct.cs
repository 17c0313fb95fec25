/*
 * Computes the posture and sweep of a call to a user-defined function from the function's declared
 * streamability. Each argument's operand usage is set on a copy, and the general streamability
 * rules are then applied. No watch maker is offered, and makeItemFeed always throws, so these
 * calls are not streamed through feeds.
 */
namespace com.weldelia.ee.stream.adjunct{
using System.Collections;
using System.Collections.Generic;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.z;
using net.sf.saxon.expr;
using net.sf.saxon.om;

public class UserFunctionCallAdjunct : StreamingAdjunct, FeedMaker {
    public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons) {
      // A scratch list stands in when the caller passes null, so generalStreamabilityRules and the
      // fallback branch can add messages without null checks.
      java.util.List messages = reasons;
      if (messages == null) messages = new java.util.ArrayList();
      UserFunctionCall expression = (UserFunctionCall)getExpression();
      UserFunction function = expression.getFunction();
      FunctionStreamability declaredStreamability = function.getDeclaredStreamability();
      // The usages are changed on the array returned by copy(). Arguments from index 1 get the
      // usage implied by their declared type, while index 0 gets the usage given by the
      // streamability category below.
      Operand[] args = expression.getOperanda().copy();
      for (int i = 1; i < args.Length; i++) {
        args[i].setUsage(Operand.typeDeterminedUsage(function.getArgumentType(i).getPrimaryType()));
      }
      if (declaredStreamability == FunctionStreamability.UNCLASSIFIED) {
        throw new java.lang.AssertionError();
      } else if (declaredStreamability == FunctionStreamability.ABSORBING) {
        throw new java.lang.AssertionError();
      } else if (declaredStreamability == FunctionStreamability.ASCENT) {
        args[0].setUsage(OperandUsage.INSPECTION);
        PostureAndSweep raw = Streamability.generalStreamabilityRules(expression, java.util.Arrays.asList(args), contextInfo, messages);
        // The ascent result is tightened: roaming or any movement becomes roaming and
        // free-ranging, grounded stays grounded and motionless, and anything else, such as
        // striding and motionless, becomes climbing and motionless.
        if (raw.getPosture() == Posture.ROAMING || raw.getSweep() != Sweep.MOTIONLESS) {
          return PostureAndSweep.ROAMING_AND_FREE_RANGING;
        } else if (raw.getPosture() == Posture.GROUNDED) {
          return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
        }
        return new PostureAndSweep(Posture.CLIMBING, Sweep.MOTIONLESS);
      } else if (declaredStreamability == FunctionStreamability.FILTER) {
        // Filter functions transmit their first argument, so the general rules can give a striding
        // or crawling result.
        args[0].setUsage(OperandUsage.TRANSMISSION);
        return Streamability.generalStreamabilityRules(expression, java.util.Arrays.asList(args), contextInfo, messages);
      } else if (declaredStreamability == FunctionStreamability.INSPECTION) {
        args[0].setUsage(OperandUsage.INSPECTION);
        return Streamability.generalStreamabilityRules(expression, java.util.Arrays.asList(args), contextInfo, messages);
      } else if (declaredStreamability == FunctionStreamability.SHALLOW_DESCENT) {
        throw new java.lang.AssertionError();
      } else {
        // Categories with no branch are reported as unimplemented and treated as roaming, which
        // makes the call non-streamable.
        messages.add("Saxon 9.8 does not implement streamability = " + declaredStreamability);
        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
      }
    }
    /// <summary>
    /// A null watch maker means the call gets no watch of its own.
    /// </summary>
    public override WatchMaker getWatchMaker(bool forGrouping) {
      return null;
    }
    public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context) {
      UserFunctionCall reference = (UserFunctionCall)getExpression();
      // Resolves the target at run time, using the dynamic context, before reading its declared
      // streamability.
      UserFunction function = reference.getTargetFunction(context);
      FunctionStreamability streamability = function.getDeclaredStreamability();
      if (streamability == FunctionStreamability.UNCLASSIFIED) {
        throw new java.lang.AssertionError();
      } else {
        throw new XPathException("Streamed calls on functions with streamability = " + streamability + " are currently not supported", "SXST0062");
      }
    }
    public UserFunctionCallAdjunct()
      : base() {
    }
}
}
