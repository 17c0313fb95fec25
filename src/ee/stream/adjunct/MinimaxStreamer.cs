/*
 * Streams the minimum or maximum of a sequence of atomic values into a downstream feed, one item
 * at a time. For argument 0 the streamer supplies its own feed; other arguments get default feed
 * makers. The feed resets its state in open, folds each item into a running extreme in
 * processItem, and in close applies NaN handling and numeric promotion before emitting at most one
 * item. Both processItem and close skip all work once hasFailed reports true.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream.adjunct
{
	public class MinimaxStreamer : StreamingAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		internal class MinimaxFeed : com.weldelia.ee.stream.feed.ItemFeed
		{
			/// <summary>
			/// Holds the current extreme. For max it holds the largest value, because the comparer
			/// is reversed rather than the test.
			/// </summary>
			private AtomicValue min;

			private net.sf.saxon.expr.sort.AtomicComparer atomicComparer;

			/// <summary>
			/// Set by any double or untypedAtomic input; close then promotes the result to double.
			/// </summary>
			private bool foundDouble;

			private bool foundFloat;

			/// <summary>
			/// Records a NaN that was kept because NaN is not ignored; close then replaces the
			/// result with NaN.
			/// </summary>
			private bool foundNaN;

			/// <summary>
			/// The widened type of all kept items, used to cast the final result in close.
			/// </summary>
			private net.sf.saxon.type.AtomicType lowestCommonSuperType;

			private bool ignoreNaN;

			public MinimaxFeed(Expression expression, com.weldelia.ee.stream.feed.Feed result, XPathContext context) : base(expression, result, context)
			{
			}

			public override void open(com.weldelia.ee.stream.watch.Terminator arg)
			{
				SystemFunctionCall systemFunctionCall = (SystemFunctionCall)base.getExpression();
				net.sf.saxon.functions.SystemFunction targetFunction = systemFunctionCall.getTargetFunction();
				// For the collation-taking function path, ignoreNaN stays false.
				bool ignoreNaN = targetFunction is net.sf.saxon.functions.Minimax && ((net.sf.saxon.functions.Minimax)systemFunctionCall.getTargetFunction()).isIgnoreNaN();
				this.ignoreNaN = ignoreNaN;
				// Clearing these fields lets one feed be reopened. The comparer is not cleared and
				// carries over.
				this.min = null;
				this.foundDouble = false;
				this.foundFloat = false;
				this.foundNaN = false;
				this.lowestCommonSuperType = null;
				base.getResult().open(arg);
			}

			public override void processItem(net.sf.saxon.om.Item arg)
			{
				if (!this.hasFailed())
				{
					AtomicValue atomicValue = (AtomicValue)arg;
					net.sf.saxon.type.TypeHierarchy typeHierarchy = base.getContext().getConfiguration().getTypeHierarchy();
					if (atomicValue is net.sf.saxon.value.UntypedAtomicValue)
					{
						try
						{
							net.sf.saxon.type.StringToDouble stringToDoubleConverter = base.getContext().getConfiguration().getConversionRules().getStringToDoubleConverter();
							// An untypedAtomic such as "3" becomes the double 3.0e0 and forces a
							// double result.
							atomicValue = new net.sf.saxon.value.DoubleValue(stringToDoubleConverter.stringToNumber(atomicValue.getStringValueCS()));
							this.foundDouble = true;
						}
						catch (java.lang.NumberFormatException)
						{
							XPathException ex = new XPathException("Failure converting " + net.sf.saxon.trans.Err.wrap(atomicValue.getStringValueCS()) + " to a number");
							ex.setErrorCode("FORG0001");
							ex.setXPathContext(base.getContext());
							this.dynamicError(ex);
							return;
						}
					}
					else if (atomicValue is net.sf.saxon.value.DoubleValue)
					{
						this.foundDouble = true;
					}
					else
					{
						if (atomicValue is net.sf.saxon.value.FloatValue)
						{
							this.foundFloat = true;
						}
					}
					// NaN skips the ordered-type check below. With ignoreNaN set, the item is
					// dropped before it can affect the result or the type tracking.
					if (atomicValue.isNaN())
					{
						if (this.ignoreNaN)
						{
							return;
						}
						this.foundNaN = true;
					}
					else
					{
						// A value whose primitive type is not ordered raises type error FORG0006.
						if (!atomicValue.getPrimitiveType().isOrdered(false))
						{
							XPathException ex = new XPathException("Type " + atomicValue.getPrimitiveType() + " is not an ordered type");
							ex.setErrorCode("FORG0006");
							ex.setIsTypeError(true);
							ex.setXPathContext(base.getContext());
							this.dynamicError(ex);
							return;
						}
					}
					// The first kept item seeds both the result and the supertype without any
					// comparison.
					if (this.min == null)
					{
						this.min = atomicValue;
						this.lowestCommonSuperType = atomicValue.getItemType();
					}
					else
					{
						// The comparer is built on the first comparison, so a single-item input
						// never resolves a collation.
						if (this.atomicComparer == null)
						{
							SystemFunctionCall systemFunctionCall = (SystemFunctionCall)base.getExpression();
							net.sf.saxon.functions.SystemFunction targetFunction = systemFunctionCall.getTargetFunction();
							int isMax;
							if (targetFunction is net.sf.saxon.functions.Minimax)
							{
								this.atomicComparer = ((net.sf.saxon.functions.Minimax)targetFunction).getAtomicComparer(base.getContext());
								isMax = ((targetFunction is net.sf.saxon.functions.Minimax.Max) ? 1 : 0);
							}
							else
							{
								// The target function takes its collation name as its last
								// argument, and that argument is evaluated here once.
								System.Diagnostics.Debug.Assert(targetFunction is net.sf.saxon.functions.CollatingFunctionFree);
								Expression collationArg = systemFunctionCall.getArg(systemFunctionCall.getArity() - 1);
								string collationName = collationArg.evaluateAsString(base.getContext()).ToString();
								net.sf.saxon.lib.StringCollator collation = base.getContext().getConfiguration().getCollation(collationName);
								if (collation == null)
								{
									this.dynamicError(new XPathException("Unknown collation " + collationName, "FOCH0002"));
								}
								this.atomicComparer = new net.sf.saxon.expr.sort.GenericAtomicComparer(collation, base.getContext());
								isMax = ((targetFunction.getFunctionName().getLocalPart() == "max") ? 1 : 0);
							}
							if (isMax != 0)
							{
								// The reversed order makes the same "less than" test select larger
								// values. For example, 5 compared against a current 3 gives a
								// negative result, so 5 replaces 3.
								this.atomicComparer = new net.sf.saxon.expr.sort.DescendingComparer(this.atomicComparer);
							}
						}
						// Widens per item, so integer and decimal inputs give decimal.
						this.lowestCommonSuperType = (net.sf.saxon.type.AtomicType)net.sf.saxon.type.Type.getCommonSuperType(this.lowestCommonSuperType, atomicValue.getItemType(), typeHierarchy);
						try
						{
							try
							{
								// Only a strictly smaller value replaces the current one, so on
								// ties the earliest item is kept.
								if (this.atomicComparer.compareAtomicValues(atomicValue, this.min) < 0)
								{
									this.min = atomicValue;
								}
							}
							catch (XPathException ex)
							{
								this.dynamicError(ex);
							}
						}
						catch (InvalidCastException)
						{
							XPathException ex = new XPathException("Cannot compare " + this.min.getItemType() + " with " + atomicValue.getItemType());
							ex.setErrorCode("FORG0006");
							ex.setIsTypeError(true);
							ex.setXPathContext(base.getContext());
							this.dynamicError(ex);
						}
					}
				}
			}

			public override void close()
			{
				if (!this.hasFailed())
				{
					// For empty input, nothing is emitted and only close is forwarded.
					if (this.min != null)
					{
						if (this.foundNaN)
						{
							// The NaN result is promoted below to double if a double was also
							// seen.
							this.min = net.sf.saxon.value.FloatValue.NaN;
						}
						net.sf.saxon.lib.ConversionRules conversionRules = base.getContext().getConfiguration().getConversionRules();
						// Double promotion takes priority over float. For inputs 1 and 2.5e0, the
						// result 1 is converted to 1.0e0.
						if (this.foundDouble)
						{
							if (!(this.min is net.sf.saxon.value.DoubleValue))
							{
								this.min = net.sf.saxon.type.Converter.convert(this.min, net.sf.saxon.type.BuiltInAtomicType.DOUBLE, conversionRules);
							}
						}
						else
						{
							if (this.foundFloat && !(this.min is net.sf.saxon.value.FloatValue))
							{
								this.min = net.sf.saxon.type.Converter.convert(this.min, net.sf.saxon.type.BuiltInAtomicType.FLOAT, conversionRules);
							}
						}
						// The result is cast to the common supertype unless that supertype is the
						// generic numeric type.
						if (this.lowestCommonSuperType != net.sf.saxon.type.NumericType.getInstance())
						{
							this.min = net.sf.saxon.type.Converter.convert(this.min, this.lowestCommonSuperType, conversionRules);
						}
						base.getResult().processItem(this.min);
					}
					base.getResult().close();
				}
			}
		}

		public MinimaxStreamer()
		{
		}

		public override com.weldelia.ee.stream.feed.FeedMaker getFeedMaker(int arg)
		{
			// Only the first argument is streamed through this feed.
			return (arg == 0) ? this : base.getDefaultFeedMaker(arg);
		}

		public virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, XPathContext context)
		{
			return new MinimaxStreamer.MinimaxFeed(base.getExpression(), @out, context);
		}
	}
}
