/*
 * Registers math:pow with Saxon as an extension function of exactly two arguments. The first
 * argument may be an empty sequence, while the second must be a single xs:double. The result is
 * likewise zero or one xs:double, and each call site gets a PowCall bound to this definition.
 */
using System;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;
namespace com.weldelia.functions.xpath3 {
  [Serializable]
  public class PowFn : ExtensionFunctionDefinition {
    public static string NAMESPACE;
    private static StructuredQName POW;

    public PowFn() {

    }

    public override StructuredQName getFunctionQName() {
      return POW;
    }

    public override int getMinimumNumberOfArguments() {
      return 2;
    }

    public override int getMaximumNumberOfArguments() {
      return 2;
    }

    public override bool trustResultType() {
      return true;
    }

    public override SequenceType[] getArgumentTypes() {
      // The base accepts zero or one double and the exponent exactly one, and the optional result
      // type below matches the optional base.
      return new SequenceType[]{SequenceType.OPTIONAL_DOUBLE, SequenceType.SINGLE_DOUBLE};
    }

    public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes) {
      return SequenceType.OPTIONAL_DOUBLE;
    }

    public override ExtensionFunctionCall makeCallExpression() {
      return new PowCall(this);
    }

    static PowFn() {
      NAMESPACE = "http://www.w3.org/2005/xpath-functions/math";
      POW = new StructuredQName("math", NAMESPACE, "pow");
    }
  }
}
