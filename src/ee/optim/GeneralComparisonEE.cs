using System;
using FilterExpression = net.sf.saxon.expr.FilterExpression;

namespace com.weldelia.ee.optim
{
	
	/// <summary>
	/// A general comparison with optimized evaluation: equality comparisons against a multi-valued
	/// variable may be rewritten as indexed filters, and comparisons between two long sequences use a hash join.
	/// </summary>
	public class GeneralComparisonEE:net.sf.saxon.expr.GeneralComparison
	{
		/// <summary>Try to convert the comparison into an indexed use of the filter predicate.
		/// If this is possible, return an expression that does the conversion, otherwise
		/// return null.</summary>
		private net.sf.saxon.expr.Expression tryIndexedComparison(net.sf.saxon.expr.Expression operand, net.sf.saxon.expr.Expression otherOperand)
		{
			// Rewrites "$v = expr" as "exists($v[. = expr])" so the filter can be evaluated by
			// index. The variable must allow several items, since a singleton gains nothing from
			// this. The other operand must not depend on the focus, because inside the predicate
			// the context item becomes each item of the variable.
			if (operand is net.sf.saxon.expr.VariableReference && net.sf.saxon.value.Cardinality.allowsMany(operand.getCardinality()) && (otherOperand.getDependencies() & net.sf.saxon.expr.StaticProperty.DEPENDS_ON_FOCUS) == 0)
			{
				// Inside the predicate "." stands for each item of the variable in turn.
				net.sf.saxon.expr.ContextItemExpression dot = new net.sf.saxon.expr.ContextItemExpression();
				GeneralComparisonEE comparison = new GeneralComparisonEE(dot, net.sf.saxon.expr.parser.Token.EQUALS, otherOperand);
				FilterExpression expr2 = new FilterExpression(operand, comparison);
				// The comparison is true exactly when the filtered sequence is non-empty.
				return net.sf.saxon.functions.SystemFunction.makeCall("exists", getRetainedStaticContext(), new net.sf.saxon.expr.Expression[]{expr2});
			}
			return null;
		}
		
		/// <summary>Create a general comparison expression</summary>
		/// <param name="p0">the left-hand operand</param>
		/// <param name="op">the operator, as a token returned by the Tokenizer (e.g. Token.LT)</param>
		/// <param name="p1">the right-hand operand</param>
		public GeneralComparisonEE(net.sf.saxon.expr.Expression p0, int op, net.sf.saxon.expr.Expression p1) : base(p0, op, p1)
		{
		}
		
		/// <summary>Test if a pair of atomic values are equal. This function takes account of the possibility that one
		/// or other of the operands is untyped atomic, in which case the type of the other operand is used.</summary>
		/// <param name="value1">the first value</param>
		/// <param name="value2">the second value</param>
		/// <param name="context">the XPath evaluation context</param>
		/// <returns>true if the values are equal according to the rules of XPath general comparison</returns>
		/// <throws>XPathException if the types are such that the items cannot be compared</throws>

		private bool compareOneToOne(net.sf.saxon.value.AtomicValue value1, net.sf.saxon.value.AtomicValue value2, net.sf.saxon.expr.XPathContext context)
		{
			// Operands whose types were not proven comparable at compile time are checked here.
			// Incomparable types raise XPTY0004 instead of returning false.
			if (needsRuntimeCheck() && !net.sf.saxon.type.UType.isGenerallyComparable(value1.getUType(), value2.getUType()))
			{
				net.sf.saxon.trans.XPathException x = new net.sf.saxon.trans.XPathException("Cannot compare " + net.sf.saxon.type.Type.displayTypeName(value1) + " to " + net.sf.saxon.type.Type.displayTypeName(value2));
				x.setErrorCode("XPTY0004");
				x.setLocation(getLocation());
				x.setIsTypeError(true);
				throw x;
			}
			return net.sf.saxon.expr.GeneralComparison.compare(value1, singletonOperator, value2, comparer.provideContext(context), false, context, getRetainedStaticContext());
		}

		/// <summary>Compare a general comparison operation (using "=" or "!=") where
		/// the first operand is a sequence of length >1 and the second operand is
		/// a singleton</summary>
		/// <param name="sequence">the first operand</param>
		/// <param name="singleton">the second operand</param>
		/// <param name="context">the XPath evaluation context</param>
		/// <returns>true if the result of the general comparison is true, that is, if there
		/// is some pair of values that are equal</returns>
		/// <throws>XPathException if the items in the sequences cannot be atomized; or are not comparable</throws>

		private bool compareManyToOne(net.sf.saxon.om.SequenceIterator sequence, net.sf.saxon.value.AtomicValue singleton, net.sf.saxon.expr.XPathContext context)
		{
			net.sf.saxon.value.AtomicValue x;
			while ((x = (net.sf.saxon.value.AtomicValue) sequence.next()) != null)
			{
				if (compareOneToOne(x, singleton, context))
				{
					sequence.close();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>Compare a general comparison operation (using "=" or "!=") where
		/// the first operand is a singleton and the second is a sequence of length >1</summary>
		/// <param name="singleton">the first operand</param>
		/// <param name="sequence">the second operand</param>
		/// <param name="context">the XPath evaluation context</param>
		/// <returns>true if the result of the general comparison is true, that is, if there
		/// is some pair of values that are equal</returns>
		/// <throws>XPathException if the items in the sequences cannot be atomized; or are not comparable</throws>

		private bool compareOneToMany(net.sf.saxon.value.AtomicValue singleton, net.sf.saxon.om.SequenceIterator sequence, net.sf.saxon.expr.XPathContext context)
		{
			net.sf.saxon.value.AtomicValue x;
			while ((x = (net.sf.saxon.value.AtomicValue) sequence.next()) != null)
			{
				if (compareOneToOne(singleton, x, context))
				{
					sequence.close();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Rebuilds a sequence as first, second followed by the rest, inserting before position 1.
		/// </summary>
		private static net.sf.saxon.om.SequenceIterator prependTwo(net.sf.saxon.om.Item first, net.sf.saxon.om.Item second, net.sf.saxon.om.SequenceIterator rest)
		{
			net.sf.saxon.om.Item[] args = new net.sf.saxon.om.Item[]{first, second};
			return new net.sf.saxon.functions.InsertBefore.InsertIterator(rest, new net.sf.saxon.tree.iter.ArrayIterator(args), 1);
		}
		
		/// <summary>
		/// Tests whether some pair of items from left and right is equal, pulling one item from each side
		/// per round. An empty side gives false and closes the other side. The common type is fixed
		/// by the first item of each side.
		/// </summary>
		private bool hashJoin(net.sf.saxon.om.SequenceIterator left, net.sf.saxon.om.SequenceIterator right, net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.sort.AtomicComparer atomicComparer)
		{
			net.sf.saxon.value.AtomicValue ao = (net.sf.saxon.value.AtomicValue) left.next();
			if (ao == null)
			{
				right.close();
				return false;
			}
			net.sf.saxon.value.AtomicValue bo = (net.sf.saxon.value.AtomicValue) right.next();
			if (bo == null)
			{
				left.close();
				return false;
			}

			net.sf.saxon.lib.ConversionRules rules = context.getConfiguration().getConversionRules();
			net.sf.saxon.expr.sort.AtomicComparer comparer = atomicComparer.provideContext(context);

			// All numeric subtypes are collapsed to NUMERIC, so that for example an xs:integer and
			// an xs:double fall into one key space.
			net.sf.saxon.type.UType aot = ao.getItemType().getUType();
			if (net.sf.saxon.type.UType.NUMERIC.subsumes(aot))
			{
				aot = net.sf.saxon.type.UType.NUMERIC;
			}
			net.sf.saxon.type.UType bot = bo.getItemType().getUType();
			if (net.sf.saxon.type.UType.NUMERIC.subsumes(bot))
			{
				bot = net.sf.saxon.type.UType.NUMERIC;
			}
			net.sf.saxon.type.UType commonType;
			// An untypedAtomic left item takes the type of the right item. Otherwise the left
			// item's type is used. For example, an untyped "2" against 2.0 gives NUMERIC.
			if (aot.equals(bot))
			{
				commonType = aot;
			}
			else if (aot.equals(net.sf.saxon.type.UType.UNTYPED_ATOMIC))
			{
				commonType = bot;
			}
			else 
			{
				commonType = aot;
			}
			net.sf.saxon.type.StringConverter converter;
			if (commonType.equals(net.sf.saxon.type.UType.NUMERIC))
			{
				// NB if the other operand is xs:string then untypedAtomic values are cast
				converter = rules.getStringToDoubleConverter();
			}
			else 
			{
				// Values are converted from their string form by the converter of the common type.
				// The cast assumes the common type is a built-in atomic type.
				converter = ((net.sf.saxon.type.BuiltInAtomicType) commonType.toItemType()).getStringConverter(rules);
			}
			net.sf.saxon.lib.StringCollator stringComparer = atomicComparer.getCollator();
			int implicitzone = context.getImplicitTimezone();
			// set1 holds the match keys of left items that are already in the common type, and
			// set2 the same for right items. list1 and list2 hold items of another type that must
			// be compared one pair at a time.
			java.util.HashSet set1 = new java.util.HashSet(20);
			java.util.HashSet /*<AtomicMatchKey>*/ set2 = null;
			java.util.ArrayList list1 = null;
			java.util.ArrayList list2 = null;
			int exhausted1 = 0, exhausted2 = 0;
			
			do
			{
				// If both sequences have items, we try to match against whatever
				// combinations are possible and avoid indexing where possible
				if (exhausted1 == 0)
				{
					net.sf.saxon.type.UType t1 = aot;
					net.sf.saxon.value.AtomicValue m1 = ao;

					// If the first atomic value is untypedAtomic and we are going to match it against a known type,
					// then we convert it to that type.
					if (t1 == net.sf.saxon.type.UType.UNTYPED_ATOMIC && commonType != net.sf.saxon.type.UType.UNTYPED_ATOMIC)
					{
						t1 = commonType;
						net.sf.saxon.type.ConversionResult convResult = converter.convertString(m1.getStringValueCS());
						if (convResult is net.sf.saxon.type.ValidationFailure)
						{
							string message = "Failure converting untypedAtomic value to " + commonType + " during comparison operation. " + ((net.sf.saxon.type.ValidationFailure) convResult).getMessage();
							net.sf.saxon.trans.XPathException err000 = new net.sf.saxon.trans.XPathException(message, "FORG0001", context);
							err000.setLocation(getLocation());
							throw err000;
							
						}
						m1 = (net.sf.saxon.value.AtomicValue) convResult;
					}

					if (t1 == commonType)
					{
						net.sf.saxon.expr.sort.AtomicMatchKey amk = m1.getXPathComparable(false, stringComparer, implicitzone);
						// Probes the keys of the right-hand items seen so far.
						if (set2 != null && set2.contains(amk))
						{
							// match found: finish
							left.close();
							right.close();
							return true;
						}
						else if (exhausted2 == 0)
						{
							// remember the value for comparison against subsequent values from the other input
							set1.add(amk);
						}
					}
					else if (commonType != net.sf.saxon.type.UType.UNTYPED_ATOMIC && ! net.sf.saxon.type.UType.isPossiblyComparable(t1, commonType, false))
					{
						// the types can never be compared: report an error
						string message = "Cannot compare " + t1 + " to " + commonType;
						net.sf.saxon.trans.XPathException err00 = new net.sf.saxon.trans.XPathException(message, "XPTY0004", context);
						err00.setLocation(getLocation());
						throw err00;
					}

					// An item outside the common type cannot be found through the hash sets, so it
					// is compared directly with each stored right-hand item of another type.
					if (aot != commonType && list2 != null)
					{
						foreach (net.sf.saxon.value.AtomicValue m2 in list2)
						{
							// Compare the two atomic values directly
							try
							{
							    if (net.sf.saxon.expr.GeneralComparison.compare(ao, net.sf.saxon.expr.parser.Token.FEQ, m2, comparer, false, context, getRetainedStaticContext()))
							    {
							        return true;
							    }
							}
							catch (net.sf.saxon.trans.XPathException)
							{
							    // A failed comparison is reported as a conversion error when one
							    // side was untyped, and as a type error otherwise.
							    net.sf.saxon.type.BuiltInAtomicType t01 = ao.getPrimitiveType();
							    net.sf.saxon.type.BuiltInAtomicType t2 = m2.getPrimitiveType();
							    net.sf.saxon.trans.XPathException err0;
							    if (t01.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
							    {
							        err0 = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of second operand (" + t2 + ")");
							        err0.setErrorCode("FORG0001");
							    }
							    else if (t2.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
							    {
							        err0 = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of first operand (" + t01 + ")");
							        err0.setErrorCode("FORG0001");
							    }
							    else
							    {
							        err0 = new net.sf.saxon.trans.XPathException("Cannot compare " + t01 + " to " + t2);
							        err0.setErrorCode("XPTY0004");
							    }
							    err0.setXPathContext(context);
							    err0.setLocation(getLocation());
							    throw err0;
							}
						}

					}
					// Items outside the common type, and untyped items, are kept for the direct
					// comparisons made later against the other side.
					if (aot != commonType || aot == net.sf.saxon.type.UType.UNTYPED_ATOMIC)
					{
						// else never want to use this set again
						if (exhausted2 == 0)
						{
							if (list1 == null)
							{
								list1 = new java.util.ArrayList(10);
							}
							list1.add(ao);
						}
					}

					// The type of the next item is recomputed, so items after the first may differ
					// from the common type.
					ao = (net.sf.saxon.value.AtomicValue) left.next();
					if (ao == null)
					{
						exhausted1 = 1;
					}
					else
					{
						aot = ao.getItemType().getUType();
						if (net.sf.saxon.type.UType.NUMERIC.subsumes(aot))
						{
							aot = net.sf.saxon.type.UType.NUMERIC;
						}
					}
				}

				// Now repeat for the second value

				if (exhausted2 == 0)
				{
					net.sf.saxon.type.UType t2 = bot;
					net.sf.saxon.value.AtomicValue m2 = bo;

					// If the second atomic value is untypedAtomic and we are going to match it against a known type,
					// then we convert it to that type.
					if (t2 == net.sf.saxon.type.UType.UNTYPED_ATOMIC && commonType != net.sf.saxon.type.UType.UNTYPED_ATOMIC)
					{
						t2 = commonType;
						net.sf.saxon.type.ConversionResult convResult = converter.convertString(m2.getStringValueCS());
						if (convResult is net.sf.saxon.type.ValidationFailure)
						{
							string message = "Failure converting untypedAtomic value to " + commonType + " during comparison operation. " + ((net.sf.saxon.type.ValidationFailure) convResult).getMessage();
							net.sf.saxon.trans.XPathException err00 = new net.sf.saxon.trans.XPathException(message, "FORG0001", context);
							err00.setLocation(getLocation());
							throw err00;
						}
						m2 = (net.sf.saxon.value.AtomicValue) convResult;
					}
					
					if (t2 == commonType)
					{

						net.sf.saxon.expr.sort.AtomicMatchKey m = m2.getXPathComparable(false, stringComparer, implicitzone);
						if (set1.contains(m))
						{
							// match found: finish
							left.close();
							right.close();
							return true;
						}
						else if (exhausted1 == 0)
						{
							// remember the value for comparison against subsequent values from the other input
							if (set2 == null)
							{
								set2 = new java.util.HashSet(20);
							}
							set2.add(m);
						}

					}

					// This is the mirror of the left-side direct comparison, with the operands in
					// reverse order.
					if (bot != commonType && list1 != null)
					{
						foreach (net.sf.saxon.value.AtomicValue m1 in list1)
						{
							// Compare the two atomic values directly
							int c1;
							try
							{
							    c1 = net.sf.saxon.expr.GeneralComparison.compare(bo, net.sf.saxon.expr.parser.Token.FEQ, m1, comparer, false, context, getRetainedStaticContext()) ? 1 : 0;
							}
							catch (net.sf.saxon.trans.XPathException)
							{
							    net.sf.saxon.type.BuiltInAtomicType t02 = bo.getPrimitiveType();
							    net.sf.saxon.type.BuiltInAtomicType t1 = m1.getPrimitiveType();
							    net.sf.saxon.trans.XPathException err0;
							    // The messages name m1 as the source of the untyped value, even
							    // though the comparison is called with bo first.
							    if (t1.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
							    {
							        err0 = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of second operand (" + t02 + ")");
							        err0.setErrorCode("FORG0001");
							    }
							    else if (t02.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
							    {
							        err0 = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of first operand (" + t1 + ")");
							        err0.setErrorCode("FORG0001");
							    }
							    else
							    {
							        err0 = new net.sf.saxon.trans.XPathException("Cannot compare " + t1 + " to " + t02);
							        err0.setErrorCode("XPTY0004");
							    }
							    err0.setXPathContext(context);
							    err0.setLocation(getLocation());
							    throw err0;
							}
							if (c1 == 1)
							{
								return true;
							}
						}

					}
					// As on the left side, the item is stored only while the left side can still
					// produce items to match it.
					if (bot != commonType || bot == net.sf.saxon.type.UType.UNTYPED_ATOMIC)
					{
						// else never want to use this set again
						if (exhausted1 == 0)
						{
							if (list2 == null)
							{
								list2 = new java.util.ArrayList(10);
							}
							list2.add(bo);
						}
					}

					bo = (net.sf.saxon.value.AtomicValue) right.next();
					if (bo == null)
					{
						exhausted2 = 1;
					}
					else
					{
						bot = bo.getItemType().getUType();
						if (net.sf.saxon.type.UType.NUMERIC.subsumes(bot))
						{
							bot = net.sf.saxon.type.UType.NUMERIC;
						}
					}
				}

			} while (exhausted1 == 0 || exhausted2 == 0);
			
			// end of main loop

			return false;
		}
		
		/// <summary>Optimize the expression</summary>
		/// <param name="visitor">the expression visitor</param>
		/// <param name="contextItemType">Information about the context item</param>
		/// <returns>the optimized expression</returns>
		/// <throws>XPathException if an error is discovered during path expression optimization</throws>
		public override net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
			// This applies only to "=" comparisons. The rewrite itself creates a comparison whose
			// parent is a FilterExpression, so this test also stops that comparison from being
			// rewritten again.
			if (singletonOperator == net.sf.saxon.expr.parser.Token.FEQ && !(getParentExpression() is FilterExpression))
			{
				net.sf.saxon.expr.Expression lhs = getLhsExpression();
				net.sf.saxon.expr.Expression rhs = getRhsExpression();
				net.sf.saxon.expr.Expression e = tryIndexedComparison(lhs, rhs);
				if (e != null)
				{
					// The new expression has not been checked yet, so it is type-checked before
					// being optimized.
					return e.typeCheck(visitor, contextItemType).optimize(visitor, contextItemType);
				}
				// Either operand may be the many-valued variable, so both orders are tried. The
				// left operand is preferred when both qualify.
				e = tryIndexedComparison(rhs, lhs);
				if (e != null)
				{
					return e.typeCheck(visitor, contextItemType).optimize(visitor, contextItemType);
				}
			}
			return base.optimize(visitor, contextItemType);
		}

		/// <summary>Copy an expression. This makes a deep copy.</summary>
		/// <returns>the copy of the original expression</returns>
		/// <param name="rebindings">variables that need to be re-bound</param>
		public override net.sf.saxon.expr.Expression copy(net.sf.saxon.expr.parser.RebindingMap rebindings)
		{
			GeneralComparisonEE gc2 = new GeneralComparisonEE(getLhsExpression().copy(rebindings), @operator, getRhsExpression().copy(rebindings));
			net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(this, gc2);
			gc2.setRetainedStaticContext(getRetainedStaticContext());
			// The fields set during type checking are carried over, so the copy evaluates the same
			// way without checking again.
			gc2.comparer = comparer;
			gc2.singletonOperator = singletonOperator;
			gc2.setNeedsRuntimeCheck(needsRuntimeCheck());
			gc2.comparisonCardinality = comparisonCardinality;
			return gc2;
		}

		public override bool effectiveBooleanValue(net.sf.saxon.expr.XPathContext context)
		{

			// Items are pulled one at a time so that short sequences never reach the hash join.
			// The right side is only evaluated once the left side is known to be non-empty.
			net.sf.saxon.om.SequenceIterator iter1 = getLhsExpression().iterate(context);
			net.sf.saxon.om.Item m1 = iter1.next();
			if (m1 == null)
			{
				return false;
			}
			net.sf.saxon.om.SequenceIterator iter2 = getRhsExpression().iterate(context);
			net.sf.saxon.om.Item m2 = iter2.next();
			if (m2 == null)
			{
				iter1.close();
				return false;
			}

			// See whether the first values compare equal

			if (compareOneToOne((net.sf.saxon.value.AtomicValue) m1, (net.sf.saxon.value.AtomicValue) m2, context))
			{
				iter1.close();
				iter2.close();
				return true;
			}

			// See whether we've reached the end of one or both sequences with no result yet

			net.sf.saxon.om.Item m3 = iter2.next();

			if (m3 == null)
			{
				// If the second sequence has atmost one item, finish now

				return compareManyToOne(iter1, (net.sf.saxon.value.AtomicValue) m2, context);
			}

			net.sf.saxon.om.Item m4 = iter1.next();

			if (m4 == null)
			{
				// If the first sequence has atmost one item, finish now

				if (compareOneToOne((net.sf.saxon.value.AtomicValue) m1, (net.sf.saxon.value.AtomicValue) m3, context))
				{
					iter1.close();
					iter2.close();
					return true;
				}
				return compareOneToMany((net.sf.saxon.value.AtomicValue) m1, iter2, context);
			}
			if (singletonOperator != net.sf.saxon.expr.parser.Token.FEQ)
			{
				iter1.close();
				iter2.close();
				return base.effectiveBooleanValue(context);
			}
			// Both sides have at least two items. The items already consumed are pushed back so
			// the join sees each full sequence. For example, (1,2,3) = (4,5) joins (1,2,3) with
			// (4,5).
			return hashJoin(prependTwo(m1, m4, iter1), prependTwo(m2, m3, iter2), context, comparer);
		}

		/// <summary>Get the operator corresponding to the inverse comparison.</summary>
		protected internal override net.sf.saxon.expr.GeneralComparison getInverseComparison()
		{
		    // The operands are swapped and the operator inverted. The static context is copied so
		    // that evaluation keeps the same collation and settings.
		    GeneralComparisonEE gc = new GeneralComparisonEE(getRhsExpression(), net.sf.saxon.expr.parser.Token.inverse(@operator), getLhsExpression());
		    gc.setRetainedStaticContext(getRetainedStaticContext());
		    return gc;
		}
		
		protected internal override string tag()
		{
			return "gcEE";
		}
	}
}
