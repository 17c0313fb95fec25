/*
 * Defines a family of one-argument double functions in the math namespace for Saxon. An abstract
 * base fixes the arity at one, accepts and returns zero or one xs:double, and creates a
 * TrigonometricCall bound to the concrete definition. Each nested subclass supplies only its
 * qualified name and a compute implementation. The qualified names live in private static fields
 * filled by the static constructor, which the nested classes can read because they are members of
 * the enclosing type. Besides the trigonometric functions, the family also covers square root,
 * logarithms and exponentials.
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
  public abstract class TrigonometricFn : ExtensionFunctionDefinition {
    /// <summary>
    /// Every name shares the math prefix and namespace URI and differs only in its local part, and
    /// each is returned by exactly one nested subclass.
    /// </summary>
    private static StructuredQName SIN;
    private static StructuredQName COS;
    private static StructuredQName TAN;
    private static StructuredQName ASIN;
    private static StructuredQName ACOS;
    private static StructuredQName ATAN;
    private static StructuredQName SQRT;
    private static StructuredQName LOG;
    private static StructuredQName LOG10;
    private static StructuredQName EXP;
    private static StructuredQName EXP10;



    public TrigonometricFn() {

    }

    public override int getMinimumNumberOfArguments() {
      return 1;
    }

    public override int getMaximumNumberOfArguments() {
      return 1;
    }

    /// <summary>
    /// True tells Saxon not to verify the value returned by a call against the optional-double
    /// result type.
    /// </summary>
    public override bool trustResultType() {
      return true;
    }

    /// <summary>
    /// The single argument is typed xs:double?, so a call may pass an empty sequence as well as one
    /// double.
    /// </summary>
    public override SequenceType[] getArgumentTypes() {
      return new SequenceType[]{SequenceType.OPTIONAL_DOUBLE};
    }

    public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes) {
      return SequenceType.OPTIONAL_DOUBLE;
    }

    public override ExtensionFunctionCall makeCallExpression() {
      return new TrigonometricCall(this);
    }

    /// <summary>
    /// Each nested subclass implements this as a plain double-to-double function over
    /// java.lang.Math.
    /// </summary>
    protected internal abstract double compute(double d);
    [Serializable]
    public class SinFn : TrigonometricFn {
      public SinFn() {

      }

      public override StructuredQName getFunctionQName() {
        return SIN;
      }

      protected internal override double compute(double input) {
        return java.lang.Math.sin(input);
      }
    }
    [Serializable]
    public class CosFn : TrigonometricFn {
      public CosFn() {

      }

      public override StructuredQName getFunctionQName() {
        return COS;
      }

      protected internal override double compute(double input) {
        return java.lang.Math.cos(input);
      }
    }
    [Serializable]
    public class TanFn : TrigonometricFn {
      public TanFn() {

      }

      public override StructuredQName getFunctionQName() {
        return TAN;
      }

      protected internal override double compute(double input) {
        return java.lang.Math.tan(input);
      }
    }
    [Serializable]
    public class AsinFn : TrigonometricFn {
      public AsinFn() {

      }

      public override StructuredQName getFunctionQName() {
        return ASIN;
      }

      protected internal override double compute(double input) {
        // java.lang.Math.asin returns NaN for inputs outside -1 to 1, so asin(2) is NaN.
        return java.lang.Math.asin(input);
      }
    }
    [Serializable]
    public class AcosFn : TrigonometricFn {
      public AcosFn() {

      }

      public override StructuredQName getFunctionQName() {
        return ACOS;
      }

      protected internal override double compute(double input) {
        // As with asin, inputs outside -1 to 1 give NaN, and acos(1) is 0.
        return java.lang.Math.acos(input);
      }
    }
    [Serializable]
    public class AtanFn : TrigonometricFn {
      public AtanFn() {

      }

      public override StructuredQName getFunctionQName() {
        return ATAN;
      }

      protected internal override double compute(double input) {
        return java.lang.Math.atan(input);
      }
    }
    [Serializable]
    public class SqrtFn : TrigonometricFn {
      public SqrtFn() {

      }

      public override StructuredQName getFunctionQName() {
        return SQRT;
      }

      protected internal override double compute(double input) {
        // A negative input such as sqrt(-4) gives NaN, while sqrt(-0.0) stays -0.0.
        return java.lang.Math.sqrt(input);
      }
    }
    [Serializable]
    public class LogFn : TrigonometricFn {
      public LogFn() {

      }

      public override StructuredQName getFunctionQName() {
        return LOG;
      }

      protected internal override double compute(double input) {
        // Natural logarithm, where log(0) is negative infinity and any negative input yields NaN.
        return java.lang.Math.log(input);
      }
    }
    [Serializable]
    public class Log10Fn : TrigonometricFn {
      public Log10Fn() {

      }

      public override StructuredQName getFunctionQName() {
        return LOG10;
      }

      protected internal override double compute(double input) {
        // Base-10 logarithm, so log10(1000) is 3.0, with the same zero and negative-input results
        // as log.
        return java.lang.Math.log10(input);
      }
    }
    [Serializable]
    public class ExpFn : TrigonometricFn {
      public ExpFn() {

      }

      public override StructuredQName getFunctionQName() {
        return EXP;
      }

      protected internal override double compute(double input) {
        // Large inputs overflow to positive infinity, as exp(1000) does, and very negative inputs
        // underflow to 0.
        return java.lang.Math.exp(input);
      }
    }
    [Serializable]
    public class Exp10Fn : TrigonometricFn {
      public Exp10Fn() {

      }

      public override StructuredQName getFunctionQName() {
        return EXP10;
      }

      protected internal override double compute(double input) {
        // Ten to the power of the input via Math.pow: x=2 gives 100.0, x=-1 gives 0.1 and x=0
        // gives 1.0.
        return java.lang.Math.pow(10d, input);
      }
    }

    /// <summary>
    /// Runs before any subclass's getFunctionQName can be reached, so none of the names is null
    /// when Saxon asks for them.
    /// </summary>
    static TrigonometricFn() {
      SIN = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "sin");
      COS = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "cos");
      TAN = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "tan");
      ASIN = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "asin");
      ACOS = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "acos");
      ATAN = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "atan");
      SQRT = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "sqrt");
      LOG = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "log");
      LOG10 = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "log10");
      EXP = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "exp");
      EXP10 = new StructuredQName("math", "http://www.w3.org/2005/xpath-functions/math", "exp10");
    }
  }
}
