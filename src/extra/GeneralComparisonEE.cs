/*
 * Extends the library's general comparison with faster paths used only when `singletonOperator` is
 * 50. During optimization, if either operand is a reference to an indexed let-variable that may
 * hold many items, the whole comparison is replaced by an `IndexedLookupExpression` over that
 * variable and the other operand. At run time, `effectiveBooleanValue` first checks whether either
 * operand's iterator reports a last position of 0 or 1. If so, it answers with an empty result or
 * a linear scan against the one value. Otherwise it calls `hashJoin`, which reads both sequences
 * in alternation and matches them through sets of comparison keys. All other operators fall
 * through to the base class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.extra;
namespace com.weldelia.extra
{
	[Serializable]
	public class GeneralComparisonEE : net.sf.saxon.expr.GeneralComparison
	{
		/// <summary>
		/// Returns true only for a `VariableReference` whose binding is a `LetExpression` flagged
		/// as indexed and whose cardinality allows more than one item. Any other binding kind, or a
		/// variable known to hold at most one item, gives false, so no index is built for it.
		/// </summary>
		[LineNumberTable(49)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool isIndexedVariable(net.sf.saxon.expr.Expression expression)
		{
			if (expression is net.sf.saxon.expr.VariableReference)
			{
				net.sf.saxon.expr.Binding binding = ((net.sf.saxon.expr.VariableReference)expression).getBinding();
				if (binding is net.sf.saxon.expr.LetExpression && ((net.sf.saxon.expr.LetExpression)binding).isIndexedVariable() && net.sf.saxon.value.Cardinality.allowsMany(((net.sf.saxon.expr.Expression)expression).getCardinality()))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the replacement expression: the indexed variable, the expression it is compared
		/// with, and this comparison's atomic comparer. It is simplified and then type-checked
		/// against the context item type before being handed back to `optimize`.
		/// </summary>
		[LineNumberTable(new byte[] { 7, 142, 104 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private net.sf.saxon.expr.Expression makeIndexTest(net.sf.saxon.expr.VariableReference varRef, net.sf.saxon.expr.Expression other, net.sf.saxon.expr.ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
		{
			IndexedLookupExpression indexedLookupExpression = new IndexedLookupExpression(varRef, other, getAtomicComparer());
			net.sf.saxon.expr.Expression expression = visitor.simplify((net.sf.saxon.expr.Expression)indexedLookupExpression);
			return expression.typeCheck(visitor, contextItemType);
		}

		[LineNumberTable(new byte[]
		{
			127, 108, 102, 102, 130, 108, 102, 102, 226, 69,
			103, 107, 134, 103, 107, 230, 70, 103, 136, 112,
			136, 195, 110, 99, 99, 227, 70, 99, 227, 69,
			103, 99, 99, 127, 3, 100, 109, 108, 223, 30,
			111, 104, 136, 169, 105, 107, 117, 102, 102, 98,
			135, 138, 159, 6, 127, 15, 111, 104, 136, 104,
			103, 145, 127, 0, 255, 13, 83, 229, 47, 97,
			104, 149, 113, 127, 13, 113, 113, 127, 13, 145,
			127, 20, 140, 104, 104, 232, 43, 235, 90, 216,
			103, 103, 137, 169, 108, 102, 136, 103, 107, 230,
			70, 103, 99, 99, 127, 3, 100, 109, 108, 223,
			30, 111, 104, 136, 169, 105, 107, 110, 102, 102,
			98, 103, 103, 142, 234, 75, 104, 103, 145, 127,
			0, 255, 13, 83, 229, 47, 97, 104, 149, 113,
			127, 13, 113, 113, 127, 13, 145, 127, 20, 140,
			104, 104, 232, 43, 235, 90, 120, 103, 103, 137,
			169, 108, 102, 136, 103, 107, 198, 110
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private bool hashJoin(net.sf.saxon.om.SequenceIterator iter0, net.sf.saxon.om.SequenceIterator iter1, net.sf.saxon.expr.XPathContext context, net.sf.saxon.sort.AtomicComparer comparer)
		{
			// Each iterator's first item is read up front. If either sequence is empty, the
			// comparison is false and the other iterator is closed unread.
			net.sf.saxon.value.AtomicValue item0 = (net.sf.saxon.value.AtomicValue)iter0.next();
			if (item0 == null)
			{
				iter1.close();
				return false;
			}
			net.sf.saxon.value.AtomicValue item1 = (net.sf.saxon.value.AtomicValue)iter1.next();
			if (item1 == null)
			{
				iter0.close();
				return false;
			}
			// All numeric primitive types are folded into `NUMERIC`. This lets integer and double
			// keys share one common type and be hashed through the same comparer.
			net.sf.saxon.type.BuiltInAtomicType type0 = item0.getPrimitiveType();
			if (type0.isPrimitiveNumeric())
			{
				type0 = net.sf.saxon.type.BuiltInAtomicType.NUMERIC;
			}
			net.sf.saxon.type.BuiltInAtomicType type1 = item1.getPrimitiveType();
			if (type1.isPrimitiveNumeric())
			{
				type1 = net.sf.saxon.type.BuiltInAtomicType.NUMERIC;
			}
			// The common type is chosen from the first item of each side only. Equal types keep
			// that type, and an untypedAtomic first item on the left adopts the right's type.
			// Otherwise the left's type wins, so untypedAtomic first on the right yields the
			// left's type. Example: untypedAtomic "5" against integer 7 gives `NUMERIC`.
			net.sf.saxon.type.BuiltInAtomicType commonType;
			if (type0 == type1)
			{
				commonType = type0;
			}
			else if (type0.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
			{
				commonType = type1;
			}
			else
			{
				commonType = type0;
			}
			// `keys0` is created eagerly and `keys1` only when first needed, so the left-side
			// probe must test `keys1` for null. The `others` lists hold items that cannot be
			// hashed under the common type and must be compared pairwise.
			java.util.HashSet keys0 = new java.util.HashSet(20);
			java.util.HashSet keys1 = null;
			java.util.ArrayList others0 = null;
			java.util.ArrayList others1 = null;
			bool done0 = false;
			bool done1 = false;
			// Each pass takes at most one item from each side, so matches are found as soon as
			// both partners have been read. Example: (1, 2) against (3, 2). Pass one stores 1 in
			// `keys0` and 3 in `keys1`. Pass two stores 2 in `keys0`, then the right's 2 is found
			// there and true is returned.
			do
			{
				if (!done0)
				{
					net.sf.saxon.type.BuiltInAtomicType itemType = type0;
					net.sf.saxon.value.AtomicValue value = item0;
					// An untypedAtomic item is cast to the common type before hashing, and a
					// failed cast raises FORG0001. When the common type is itself untypedAtomic,
					// no cast happens.
					if (itemType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) && !commonType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
					{
						itemType = commonType;
						net.sf.saxon.type.ConversionResult conversionResult = value.convert(commonType, true, context);
						if (conversionResult is net.sf.saxon.type.ValidationFailure)
						{
							string message = ("Failure converting untypedAtomic value to " + commonType.getDisplayName()) + " during comparison operation. " + ((net.sf.saxon.type.ValidationFailure)conversionResult).getMessage();
							net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(message, "FORG0001", context);
							ex.setLocator(this);
							throw ex;
						}
						value = (net.sf.saxon.value.AtomicValue)conversionResult;
					}
					// Only items of the common type are hashed. A key is stored only while the
					// other side still has items to read. Once the right side is exhausted,
					// nothing will ever probe `keys0` again.
					if (itemType == commonType)
					{
						net.sf.saxon.sort.ComparisonKey comparisonKey = comparer.getComparisonKey(value);
						if (keys1 != null && keys1.contains(comparisonKey))
						{
							iter0.close();
							iter1.close();
							return true;
						}
						if (!done1)
						{
							keys0.add(comparisonKey);
						}
					}
					else if (!commonType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) && !net.sf.saxon.type.Type.isComparable(itemType, commonType, false))
					{
						string message = "Cannot compare " + itemType + " to " + commonType;
						net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(message, "XPTY0004", context);
						ex.setLocator(this);
						throw ex;
					}
					// The test uses the item's original type, so even untypedAtomic items that
					// were successfully cast are also compared directly against every stored
					// right-side leftover.
					if (type0 != commonType && others1 != null)
					{
						for (int i = 0; i < others1.size(); i++)
						{
							try
							{
								if (net.sf.saxon.expr.GeneralComparison.compare(item0, 50, (net.sf.saxon.value.AtomicValue)others1.get(i), comparer, false, context))
								{
									return true;
								}
							}
							catch (net.sf.saxon.trans.XPathException)
							{
								net.sf.saxon.type.BuiltInAtomicType thisType = item0.getPrimitiveType();
								net.sf.saxon.type.BuiltInAtomicType otherType = ((net.sf.saxon.value.AtomicValue)others1.get(i)).getPrimitiveType();
								net.sf.saxon.trans.XPathException err;
								if (thisType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
								{
									err = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of second operand (" + otherType + ")");
									err.setErrorCode("FORG0001");
								}
								else if (otherType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
								{
									err = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of first operand (" + thisType + ")");
									err.setErrorCode("FORG0001");
								}
								else
								{
									err = new net.sf.saxon.trans.XPathException("Cannot compare " + thisType + " to " + otherType);
									err.setErrorCode("XPTY0004");
								}
								err.setXPathContext(context);
								err.setLocator(this);
								throw err;
							}
						}
					}
					// Items outside the common type, and untypedAtomic items even after casting,
					// are kept for later pairwise comparison with right-side items. They are kept
					// only while the right side has items left to read.
					if (type0 != commonType || type0.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
					{
						if (!done1)
						{
							if (others0 == null)
							{
								others0 = new java.util.ArrayList(10);
							}
							others0.add(item0);
						}
					}
					// Advancing normalizes numeric types the same way as the first read, so later
					// items are compared to the common type consistently.
					item0 = (net.sf.saxon.value.AtomicValue)iter0.next();
					if (item0 == null)
					{
						done0 = true;
					}
					else
					{
						type0 = item0.getPrimitiveType();
						if (type0.isPrimitiveNumeric())
						{
							type0 = net.sf.saxon.type.BuiltInAtomicType.NUMERIC;
						}
					}
				}
				// The right side mirrors the left side's steps, with the roles of `keys0`/`keys1`
				// and `others0`/`others1` swapped.
				if (!done1)
				{
					net.sf.saxon.type.BuiltInAtomicType itemType = type1;
					net.sf.saxon.value.AtomicValue value = item1;
					if (itemType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) && !commonType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
					{
						itemType = commonType;
						net.sf.saxon.type.ConversionResult conversionResult = value.convert(commonType, true, context);
						if (conversionResult is net.sf.saxon.type.ValidationFailure)
						{
							string message = ("Failure converting untypedAtomic value to " + commonType.getDisplayName()) + " during comparison operation. " + ((net.sf.saxon.type.ValidationFailure)conversionResult).getMessage();
							net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(message, "FORG0001", context);
							ex.setLocator(this);
							throw ex;
						}
						value = (net.sf.saxon.value.AtomicValue)conversionResult;
					}
					if (itemType == commonType)
					{
						net.sf.saxon.sort.ComparisonKey comparisonKey = comparer.getComparisonKey(value);
						// `keys0` always exists, so no null check is needed on this probe.
						if (keys0.contains(comparisonKey))
						{
							iter0.close();
							iter1.close();
							return true;
						}
						if (!done0)
						{
							if (keys1 == null)
							{
								keys1 = new java.util.HashSet(20);
							}
							keys1.add(comparisonKey);
						}
					}
					else if (!commonType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) && !net.sf.saxon.type.Type.isComparable(commonType, itemType, false))
					{
						string message = "Cannot compare " + commonType + " to " + itemType;
						net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(message, "XPTY0004", context);
						ex.setLocator(this);
						throw ex;
					}
					if (type1 != commonType && others0 != null)
					{
						for (int i = 0; i < others0.size(); i++)
						{
							try
							{
								if (net.sf.saxon.expr.GeneralComparison.compare(item1, 50, (net.sf.saxon.value.AtomicValue)others0.get(i), comparer, false, context))
								{
									return true;
								}
							}
							catch (net.sf.saxon.trans.XPathException)
							{
								net.sf.saxon.type.BuiltInAtomicType thisType = item1.getPrimitiveType();
								net.sf.saxon.type.BuiltInAtomicType otherType = ((net.sf.saxon.value.AtomicValue)others0.get(i)).getPrimitiveType();
								net.sf.saxon.trans.XPathException err;
								if (otherType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
								{
									err = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of second operand (" + thisType + ")");
									err.setErrorCode("FORG0001");
								}
								else if (thisType.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
								{
									err = new net.sf.saxon.trans.XPathException("Cannot convert untypedAtomic value to type of first operand (" + otherType + ")");
									err.setErrorCode("FORG0001");
								}
								else
								{
									err = new net.sf.saxon.trans.XPathException("Cannot compare " + otherType + " to " + thisType);
									err.setErrorCode("XPTY0004");
								}
								err.setXPathContext(context);
								err.setLocator(this);
								throw err;
							}
						}
					}
					if (type1 != commonType || type1.equals(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC))
					{
						if (!done0)
						{
							if (others1 == null)
							{
								others1 = new java.util.ArrayList(10);
							}
							others1.add(item1);
						}
					}
					item1 = (net.sf.saxon.value.AtomicValue)iter1.next();
					if (item1 == null)
					{
						done1 = true;
					}
					else
					{
						type1 = item1.getPrimitiveType();
						if (type1.isPrimitiveNumeric())
						{
							type1 = net.sf.saxon.type.BuiltInAtomicType.NUMERIC;
						}
					}
				}
			}
			while (!(done0 && done1));
			return false;
		}

		[LineNumberTable(new byte[]
		{
			20, 109, 109, 141, 109, 108, 102, 98, 103, 108,
			136, 109, 103, 162, 116, 159, 29, 108, 104, 104,
			136, 123, 130, 165, 109, 108, 102, 98, 103, 108,
			136, 109, 103, 162, 116, 159, 29, 108, 104, 104,
			136, 123, 130, 197, 146
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override bool effectiveBooleanValue(net.sf.saxon.expr.XPathContext context)
		{
			// Only operator 50 gets the special strategies below. Every other operator is
			// evaluated by the base class.
			if (singletonOperator == 50)
			{
				net.sf.saxon.om.SequenceIterator iter0 = operand0.iterate(context);
				net.sf.saxon.om.SequenceIterator iter1 = operand1.iterate(context);
				// Property bit 2 is taken to mean the iterator can report its length, and the
				// iterator is cast to `LastPositionFinder` accordingly. A right side of length 0
				// makes the comparison false without reading the left side.
				if ((iter1.getProperties() & 2) != 0)
				{
					int last = ((net.sf.saxon.expr.LastPositionFinder)iter1).getLastPosition();
					if (last == 0)
					{
						return false;
					}
					// With exactly one right-side value, each left item is compared to it
					// directly, and the scan stops at the first match. An incomparable pair is
					// reported as a type error with code XPTY0004.
					if (last == 1)
					{
						net.sf.saxon.value.AtomicValue single = (net.sf.saxon.value.AtomicValue)iter1.next();
						net.sf.saxon.type.BuiltInAtomicType singleType = single.getPrimitiveType();
						net.sf.saxon.value.AtomicValue item;
						while (true)
						{
							item = (net.sf.saxon.value.AtomicValue)iter0.next();
							if (item == null)
							{
								break;
							}
							if (!net.sf.saxon.type.Type.isGenerallyComparable(item.getPrimitiveType(), singleType, false))
							{
								net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException("Cannot compare " + net.sf.saxon.type.Type.displayTypeName(item) + " to " + net.sf.saxon.type.Type.displayTypeName(single));
								ex.setErrorCode("XPTY0004");
								ex.setLocator(this);
								ex.setIsTypeError(true);
								throw ex;
							}
							if (net.sf.saxon.expr.GeneralComparison.compare(item, singletonOperator, single, comparer, false, context))
							{
								return true;
							}
						}
						return false;
					}
				}
				// The same one-value shortcut is tried for the left side, with operand order kept
				// in both the comparison and the error text.
				if ((iter0.getProperties() & 2) != 0)
				{
					int last = ((net.sf.saxon.expr.LastPositionFinder)iter0).getLastPosition();
					if (last == 0)
					{
						return false;
					}
					if (last == 1)
					{
						net.sf.saxon.value.AtomicValue single = (net.sf.saxon.value.AtomicValue)iter0.next();
						net.sf.saxon.type.BuiltInAtomicType singleType = single.getPrimitiveType();
						net.sf.saxon.value.AtomicValue item;
						while (true)
						{
							item = (net.sf.saxon.value.AtomicValue)iter1.next();
							if (item == null)
							{
								break;
							}
							if (!net.sf.saxon.type.Type.isGenerallyComparable(singleType, item.getPrimitiveType(), false))
							{
								net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException("Cannot compare " + net.sf.saxon.type.Type.displayTypeName(single) + " to " + net.sf.saxon.type.Type.displayTypeName(item));
								ex.setErrorCode("XPTY0004");
								ex.setLocator(this);
								ex.setIsTypeError(true);
								throw ex;
							}
							if (net.sf.saxon.expr.GeneralComparison.compare(single, singletonOperator, item, comparer, false, context))
							{
								return true;
							}
						}
						return false;
					}
				}
				// When neither side is known to hold at most one item, the general many-to-many
				// case is handled by `hashJoin` with this expression's comparer.
				return hashJoin(iter0, iter1, context, comparer);
			}
			return base.effectiveBooleanValue(context);
		}

		/// <summary>
		/// Swaps the operands and inverts the operator, creating this subclass again so the inverse
		/// keeps the special evaluation paths.
		/// </summary>
		[LineNumberTable(405)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.expr.GeneralComparison getInverseComparison()
		{
			return new GeneralComparisonEE(operand1, net.sf.saxon.expr.Token.inverse(@operator), operand0);
		}

		/// <summary>
		/// Adds a cardinality attribute to the expression's explain output, marking it as the
		/// many-to-many form.
		/// </summary>
		[LineNumberTable(new byte[] { 161, 43, 112 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void explainExtraAttributes(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			@out.emitAttribute("cardinality", "many-to-many (SA)");
		}

		/// <summary>
		/// All arguments pass straight to the base general comparison: left operand, operator
		/// token, right operand.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 172, 105 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GeneralComparisonEE(net.sf.saxon.expr.Expression p0, int op, net.sf.saxon.expr.Expression p1)
			: base(p0, op, p1)
		{
		}

		/// <summary>
		/// For operator 50, an indexed left operand is checked before the right. If both qualify,
		/// the index on the left variable is used and the right operand becomes the lookup value.
		/// Returning the index test skips the base optimization entirely.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 179, 109, 113, 124, 113, 188 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
		{
			if (singletonOperator == 50)
			{
				if (isIndexedVariable(operand0))
				{
					return makeIndexTest((net.sf.saxon.expr.VariableReference)operand0, operand1, visitor, contextItemType);
				}
				if (isIndexedVariable(operand1))
				{
					return makeIndexTest((net.sf.saxon.expr.VariableReference)operand1, operand0, visitor, contextItemType);
				}
			}
			return base.optimize(visitor, contextItemType);
		}

		/// <summary>
		/// Deserialization constructor that restores state through the base class, as required for
		/// `[Serializable]` types.
		/// </summary>
		[HideFromJava]
		protected GeneralComparisonEE(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
