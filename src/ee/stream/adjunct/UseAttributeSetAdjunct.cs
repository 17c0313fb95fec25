/*
 * Decides whether a use of an attribute set can be streamed. The declared streamable flag is
 * tested first, and only a set declared streamable goes on to the inherited rules.
 */
namespace com.weldelia.ee.stream.adjunct{
using System;
using System.Collections.Generic;
using com.weldelia.ee.stream;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.value;

public class UseAttributeSetAdjunct : StreamingAdjunct {
    public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons) {
      net.sf.saxon.expr.instruct.UseAttributeSet expression = (net.sf.saxon.expr.instruct.UseAttributeSet)getExpression();
      // An undeclared set is roaming and free-ranging whatever its contents, with a reason added
      // only when a reasons list was given.
      if (!expression.isDeclaredStreamable()) {
        if (reasons != null) {
          reasons.add("Attribute set " + expression.getTargetAttributeSetName().getDisplayName() + " is not declared streamable");
        }
        return PostureAndSweep.ROAMING_AND_FREE_RANGING;
      }
      return base.computeStreamability(contextInfo, reasons);
    }
    public UseAttributeSetAdjunct()
      : base() {
    }
}
}
