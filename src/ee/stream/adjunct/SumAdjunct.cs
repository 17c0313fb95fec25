/*
 * Streams sum() by folding each arriving item into a running total and sending the total on when
 * the input closes. getFeedMaker returns this adjunct for argument 0, and makeItemFeed creates a
 * SumFeed over the call. SumFeed.processItem lets the first item fix the kind of total. Untyped
 * atomic values are converted to double, numbers are added through ArithmeticExpression and
 * durations through DurationValue.add. A mix of kinds is reported with code FORG0006 through
 * dynamicError. close supplies the value for empty input and passes the single total to the result
 * feed before closing it.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class SumAdjunct : StreamingAdjunct, FeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public SumAdjunct()
		{
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(21)]
		public override FeedMaker getFeedMaker(int arg)
		{
			FeedMaker result;
			// Argument 0 is summed by this adjunct; other arguments use the base class's default
			// feed maker.
			result = ((arg != 0) ? base.getDefaultFeedMaker(arg) : this);
			return result;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(25)]
		public virtual Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new SumFeed((SystemFunctionCall)this.getExpression(), @out, context);
		}

		[SourceFile("SumAdjunct.java")]
		[Modifiers(Modifiers.Super)]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal sealed class SumFeed : ItemFeed
		{
			/// <summary>
			/// Null until the first item arrives; after that, its runtime type decides which branch
			/// later items take.
			/// </summary>
			private AtomicValue runningTotal;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159,
				175,
				235,
				61,
				199
			})]
			public SumFeed(SystemFunctionCall expr, Feed result, XPathContext context) : base(expr, result, context)
			{
				this.runningTotal = null;
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159,
				187,
				107,
				103,
				108,
				103,
				103,
				107,
				104,
				141,
				112,
				144,
				159,
				6,
				104,
				108,
				136,
				108,
				112,
				104,
				111,
				104,
				108,
				104,
				108,
				106,
				129,
				121,
				109,
				104,
				108,
				104,
				108,
				106,
				129,
				158,
				144,
				159,
				6,
				104,
				108,
				170
			})]
			public override void processItem(Item item)
			{
				// Once the feed has failed, later items are skipped without being checked.
				if (!this.hasFailed())
				{
					XPathContext context = this.getContext();
					ConversionRules conversionRules = context.getConfiguration().getConversionRules();
					StringToDouble stringToDoubleConverter = conversionRules.getStringToDoubleConverter();
					AtomicValue atomicValue = (AtomicValue)item;
					// First item: it becomes the total as it stands, after any conversion, instead
					// of being added to zero.
					if (this.runningTotal == null)
					{
						if (atomicValue is UntypedAtomicValue)
						{
							// Untyped input is converted with the configuration's string-to-double
							// rules; for example untyped "3" becomes the double 3.
							atomicValue = stringToDoubleConverter.convert(atomicValue).asAtomic();
						}
						if (!(atomicValue is NumericValue) && !(atomicValue is DurationValue))
						{
							XPathException ex = new XPathException(new java.lang.StringBuilder().append("Input to sum() contains a value of type ").append(atomicValue.getPrimitiveType().getDisplayName()).append(" which is neither numeric, nor a duration").ToString());
							ex.setXPathContext(context);
							ex.setErrorCode("FORG0006");
							this.dynamicError(ex);
						}
						this.runningTotal = atomicValue;
						return;
					}
					else if (this.runningTotal is NumericValue)
					{
						if (atomicValue is UntypedAtomicValue)
						{
							atomicValue = stringToDoubleConverter.convert(atomicValue).asAtomic();
						}
						else if (!(atomicValue is NumericValue))
						{
							XPathException ex = new XPathException("Input to sum() contains a mix of numeric and non-numeric values");
							ex.setXPathContext(context);
							ex.setErrorCode("FORG0006");
							this.dynamicError(ex);
							return;
						}
						// Numeric totals are combined through ArithmeticExpression.compute, so
						// mixed numeric types such as an integer total and a double item are
						// promoted by its rules.
						this.runningTotal = ArithmeticExpression.compute(this.runningTotal, 0, atomicValue, context);
						return;
					}
					else if (this.runningTotal is DurationValue)
					{
						// Durations combine only with durations; an untyped item is not converted
						// here and counts as a mix.
						if (!(atomicValue is DurationValue))
						{
							XPathException ex = new XPathException("Input to sum() contains a mix of duration and non-duration values");
							ex.setXPathContext(context);
							ex.setErrorCode("FORG0006");
							this.dynamicError(ex);
							return;
						}
						this.runningTotal = ((DurationValue)this.runningTotal).@add((DurationValue)atomicValue);
						return;
					}
					else
					{
						// Reached when the total is neither numeric nor a duration.
						XPathException ex = new XPathException(new java.lang.StringBuilder().append("Input to sum() contains a value of type ").append(atomicValue.getPrimitiveType().getDisplayName()).append(" which is neither numeric, nor a duration").ToString());
						ex.setXPathContext(context);
						ex.setErrorCode("FORG0006");
						this.dynamicError(ex);
						return;
					}
				}
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				54,
				107,
				136,
				115,
				141,
				114,
				183,
				103,
				108,
				136
			})]
			public override void close()
			{
				if (!this.hasFailed())
				{
					// Empty input: the one-argument form yields integer zero; otherwise the second
					// argument supplies the result.
					if (this.runningTotal == null)
					{
						if (((SystemFunctionCall)this.getExpression()).getArity() == 1)
						{
							this.runningTotal = Int64Value.ZERO;
						}
						else
						{
							Expression arg = ((SystemFunctionCall)this.getExpression()).getArg(1);
							// The second argument is evaluated only when no item arrived, and uses
							// this feed's context.
							this.runningTotal = (AtomicValue)arg.evaluateItem(this.getContext());
						}
					}
					Feed result = this.getResult();
					// Exactly one item, the total, goes to the result, and then the result is
					// closed.
					result.processItem(this.runningTotal);
					result.close();
				}
			}
		}
	}
}
