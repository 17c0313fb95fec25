/*
 * Computes a streamed average. append adds each atomic item to a running total and counts it.
 * close divides the total by the count, sends the one result downstream and then closes it. The
 * first item fixes the kind of total, and untyped atomic values are converted to double. Later
 * items must be numeric or untyped when the total is numeric, or durations when it is a duration.
 * A mismatch raises FORG0006.
 */
namespace com.weldelia.stream.feed {
    using net.sf.saxon.expr;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.type;
    using net.sf.saxon.value;

  public class AvgFeed : ItemFeed {

    /// <summary>
    /// Null until the first item arrives. After that it holds the sum so far, with its type set by
    /// the first item.
    /// </summary>
    private AtomicValue runningTotal;

    /// <summary>
    /// Number of items appended, used as the divisor in close.
    /// </summary>
    private int count;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AvgFeed(Expression expr, Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
      this.runningTotal = null;
      this.count = 0;
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void append(Item item) {
      XPathContext c = this.getContext();
      ConversionRules rules = c.getConfiguration().getConversionRules();
      net.sf.saxon.type.StringConverter toDouble = rules.getStringConverter(net.sf.saxon.type.BuiltInAtomicType.DOUBLE);
      this.count++;
      net.sf.saxon.value.AtomicValue val;
      // Items must already be atomic, because the cast fails for anything else.
      val = (net.sf.saxon.value.AtomicValue) item;
      // For the first item, only an untyped value is converted. Any other first value is stored as
      // is and is checked only when a second item arrives.
      if(this.runningTotal == null) {
        if(val is net.sf.saxon.value.UntypedAtomicValue) {
          val = toDouble.convert(val).asAtomic();
        }

        this.runningTotal = val;
      }
      else {
        if(this.runningTotal is net.sf.saxon.value.NumericValue) {
          if(val is net.sf.saxon.value.UntypedAtomicValue) {
            val = toDouble.convert(val).asAtomic();
          }
          else if(!(val is net.sf.saxon.value.NumericValue)) {
            XPathException err = new XPathException("Input to avg() contains a mix of numeric and non-numeric values");
            err.setXPathContext(c);
            err.setErrorCode("FORG0006");
            throw err;
          }

          // Example: a total of 3 plus untyped "1.5", converted to double 1.5, gives a double
          // total of 4.5.
          this.runningTotal = net.sf.saxon.expr.ArithmeticExpression.compute(this.runningTotal, Calculator.PLUS, val, c);
        }
        else {
          if(this.runningTotal is net.sf.saxon.value.DurationValue) {
            if(!(val is net.sf.saxon.value.DurationValue)) {
              XPathException err = new XPathException("Input to avg() contains a mix of duration and non-duration values");
              err.setXPathContext(c);
              err.setErrorCode("FORG0006");
              throw err;
            }

            // Duration totals are summed with the duration's own add method, not with the
            // arithmetic calculator.
            this.runningTotal = ((net.sf.saxon.value.DurationValue) this.runningTotal).add((net.sf.saxon.value.DurationValue) val);
          }
          else {
            XPathException err = new XPathException("Input to avg() contains a value of type " + val.getPrimitiveType().getDisplayName() + " which is neither numeric, nor a duration");
            err.setXPathContext(c);
            err.setErrorCode("FORG0006");
            throw err;
          }
        }
      }
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void close() {
      com.weldelia.stream.feed.Feed output = this.getResult();
      // With no items nothing is appended, so the average is the empty sequence. Example: items 2,
      // 4 and 6 give a total of 12, divided by a count of 3, giving 4.
      if(this.count > 0) {
        output.append(net.sf.saxon.expr.ArithmeticExpression.compute(this.runningTotal, Calculator.DIV, new net.sf.saxon.value.Int64Value((long)this.count), this.getContext()));
      }

      // The downstream feed is closed whether or not a value was produced.
      output.close();
    }
  }
}
