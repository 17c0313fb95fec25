/*
 * Registers a two-argument math:atan2 extension function with Saxon. The definition reports its
 * qualified name, requires exactly two single xs:double arguments and declares a single xs:double
 * result. For each call site it produces an Atan2Call bound to this definition.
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
  public class Atan2Fn : ExtensionFunctionDefinition {
    public static string NAMESPACE;
    private static StructuredQName ATAN2;

    public Atan2Fn() {

    }

    public override StructuredQName getFunctionQName() {
      return ATAN2;
    }

    public override int getMinimumNumberOfArguments() {
      return 2;
    }

    public override int getMaximumNumberOfArguments() {
      return 2;
    }

    /// <summary>
    /// Returning true tells Saxon to skip checking each call's result against the declared
    /// single-double type.
    /// </summary>
    public override bool trustResultType() {
      return true;
    }

    public override SequenceType[] getArgumentTypes() {
      return new SequenceType[]{SequenceType.SINGLE_DOUBLE, SequenceType.SINGLE_DOUBLE};
    }

    public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes) {
      return SequenceType.SINGLE_DOUBLE;
    }

    public override ExtensionFunctionCall makeCallExpression() {
      return new Atan2Call(this);
    }

    /// <summary>
    /// Runs before first use of the class, so ATAN2 is set by the time getFunctionQName is called.
    /// </summary>
    static Atan2Fn() {
      NAMESPACE = "http://www.w3.org/2005/xpath-functions/math";
      ATAN2 = new StructuredQName("math", NAMESPACE, "atan2");
    }
  }
}
