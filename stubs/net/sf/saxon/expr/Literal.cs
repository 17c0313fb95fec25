// Stand-in for the base engine's Literal: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Literal : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.om.GroundedValue value;

		public Literal()
		{
		}

		public Literal(net.sf.saxon.om.GroundedValue value)
		{
			this.value = value;
		}

		public Literal(net.sf.saxon.value.Value value0)
		{
			this.value = value0 as net.sf.saxon.om.GroundedValue;
		}

		public static void exportAtomicValue(net.sf.saxon.value.AtomicValue atomicValue0, net.sf.saxon.trace.ExpressionPresenter expressionPresenter1)
		{
		}

		public virtual net.sf.saxon.om.GroundedValue getValue()
		{
			return value;
		}

		public override string getExpressionName()
		{
			return "literal";
		}

		// An integer literal is bounded by its own value; any other literal has no integer bounds.
		public override net.sf.saxon.value.IntegerValue[] getIntegerBounds()
		{
			net.sf.saxon.value.IntegerValue integer = value as net.sf.saxon.value.IntegerValue;
			return integer == null ? null : new net.sf.saxon.value.IntegerValue[] { integer, integer };
		}

		public override net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
		{
			return value.iterate();
		}

		public override net.sf.saxon.om.Item evaluateItem(net.sf.saxon.expr.XPathContext context)
		{
			return value.head();
		}

		public static bool hasEffectiveBooleanValue(net.sf.saxon.expr.Expression expression0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Literal.hasEffectiveBooleanValue is not available in the engine stand-in");
		}

		public static bool isAtomic(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("Literal.isAtomic is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws in this stub; the engine reports whether the expression is a literal with this
		/// boolean value.
		/// </summary>
		public static bool isConstantBoolean(net.sf.saxon.expr.Expression expression0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Literal.isConstantBoolean is not available in the engine stand-in");
		}

		public static bool isEmptySequence(object arg0)
		{
			return arg0 is Literal && (((Literal)arg0).value == null || ((Literal)arg0).value.getLength() == 0);
		}

		// The type of the items: that of an atomic value when all share it, else the widest.
		public override net.sf.saxon.type.ItemType getItemType()
		{
			if (isEmptySequence(this))
			{
				return net.sf.saxon.type.ErrorType.getInstance();
			}
			net.sf.saxon.type.ItemType type = null;
			for (int i = 0; i < value.getLength(); i++)
			{
				net.sf.saxon.om.Item item = value.itemAt(i);
				net.sf.saxon.type.ItemType itemType = item is net.sf.saxon.value.AtomicValue ? ((net.sf.saxon.value.AtomicValue)item).getItemType()
					: item is net.sf.saxon.om.NodeInfo ? net.sf.saxon.pattern.AnyNodeTest.getInstance() : (net.sf.saxon.type.ItemType)net.sf.saxon.type.AnyItemType.getInstance();
				if (type == null || type.Equals(itemType))
				{
					type = itemType;
				}
				else
				{
					return item is net.sf.saxon.value.AtomicValue && type is net.sf.saxon.type.AtomicType ? net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC : (net.sf.saxon.type.ItemType)net.sf.saxon.type.AnyItemType.getInstance();
				}
			}
			return type;
		}

		public override int getCardinality()
		{
			int length = value == null ? 0 : value.getLength();
			return length == 0 ? net.sf.saxon.expr.StaticProperty.EMPTY : length == 1 ? net.sf.saxon.expr.StaticProperty.EXACTLY_ONE : net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE;
		}

		public static net.sf.saxon.expr.Expression makeEmptySequence()
		{
			return new Literal((net.sf.saxon.om.GroundedValue)net.sf.saxon.value.EmptySequence.getInstance());
		}

		public static net.sf.saxon.expr.Literal makeLiteral(object value)
		{
			return new Literal((net.sf.saxon.om.GroundedValue)value);
		}

		/// <summary>
		/// Ignores the second argument; the engine copies that expression's location onto the new
		/// literal.
		/// </summary>
		public static net.sf.saxon.expr.Literal makeLiteral(object value, net.sf.saxon.expr.instruct.ForEachGroup forEachGroup1)
		{
			return new Literal((net.sf.saxon.om.GroundedValue)value);
		}

		public virtual void setLocation(object arg0)
		{
			base.setLocation((net.sf.saxon.expr.parser.Location)arg0);
		}
	}
}
