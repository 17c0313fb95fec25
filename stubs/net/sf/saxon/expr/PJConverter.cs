// Stand-in for the base engine's PJConverter: converts a sequence to the Java or .NET type that an
// extension function's parameter asks for (the sequence itself, one or zero-or-one items, strings,
// numbers, booleans, boxed numbers, big decimals, the object held by an external object value).
namespace net.sf.saxon.expr
{
	public class PJConverter : java.lang.Object
	{
		private static readonly PJConverter general = new PJConverter();

		/// <summary>
		/// Ignores the configuration, the item type and the cardinality. Only the target class
		/// picks between the identity converter and the general one, whereas Saxon chooses a
		/// specific converter from all of these.
		/// </summary>
		public static net.sf.saxon.expr.PJConverter allocate(net.sf.saxon.Configuration configuration0, object arg1, int arg2, global::java.lang.Class class3)
		{
			global::System.Type target = class3;
			return target == typeof(net.sf.saxon.om.Sequence) ? Identity.instance : general;
		}

		public virtual object convert(object arg0, global::java.lang.Class class1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			global::System.Type target = class1;
			net.sf.saxon.om.Sequence value = (net.sf.saxon.om.Sequence)arg0;
			if (target == typeof(net.sf.saxon.om.ZeroOrMore))
			{
				global::java.util.List list = new global::java.util.ArrayList();
				net.sf.saxon.om.SequenceIterator iter = value.iterate();
				for (net.sf.saxon.om.Item next = iter.next(); next != null; next = iter.next())
				{
					list.add(next);
				}
				return new net.sf.saxon.om.ZeroOrMore(list);
			}
			if (target.IsInstanceOfType(value) && target != typeof(object))
			{
				return value;
			}
			net.sf.saxon.om.GroundedValue items = value.materialize();
			if (items.getLength() > 1)
			{
				throw new net.sf.saxon.trans.XPathException("A sequence of more than one item is not allowed as an argument of type " + target.Name, "XPTY0004");
			}
			net.sf.saxon.om.Item item = items.head();
			if (target == typeof(net.sf.saxon.om.One) || target == typeof(net.sf.saxon.om.ZeroOrOne))
			{
				if (item == null && target == typeof(net.sf.saxon.om.One))
				{
					throw new net.sf.saxon.trans.XPathException("An empty sequence is not allowed as an argument of type One", "XPTY0004");
				}
				return target == typeof(net.sf.saxon.om.One) ? new net.sf.saxon.om.One(item) : new net.sf.saxon.om.ZeroOrOne(item);
			}
			if (item == null)
			{
				if (target.IsValueType)
				{
					throw new net.sf.saxon.trans.XPathException("An empty sequence cannot be converted to " + target.Name, "XPTY0004");
				}
				return null;
			}
			if (item is net.sf.saxon.value.ObjectValue)
			{
				return ((net.sf.saxon.value.ObjectValue)item).getObject();
			}
			if (target.IsInstanceOfType(item) && target != typeof(object))
			{
				return item;
			}
			string text = item.getStringValue();
			global::System.IFormatProvider invariant = global::System.Globalization.CultureInfo.InvariantCulture;
			if (target == typeof(string) || target == typeof(global::java.lang.CharSequence) || target == typeof(object))
			{
				return text;
			}
			if (target == typeof(bool) || target == typeof(global::java.lang.Boolean))
			{
				bool b = item is net.sf.saxon.value.BooleanValue ? ((net.sf.saxon.value.BooleanValue)item).getBooleanValue() : text == "true" || text == "1";
				return target == typeof(bool) ? b : global::java.lang.Boolean.valueOf(b);
			}
			double d = item is net.sf.saxon.value.DoubleValue || item is net.sf.saxon.value.FloatValue
				? ((net.sf.saxon.value.NumericValue)item).getDoubleValue()
				: double.Parse(text, global::System.Globalization.NumberStyles.Float, invariant);
			if (target == typeof(double) || target == typeof(global::java.lang.Double))
			{
				return target == typeof(double) ? d : global::java.lang.Double.valueOf(d);
			}
			if (target == typeof(float) || target == typeof(global::java.lang.Float))
			{
				return target == typeof(float) ? (float)d : global::java.lang.Float.valueOf((float)d);
			}
			if (target == typeof(decimal))
			{
				return decimal.Parse(text, global::System.Globalization.NumberStyles.Float, invariant);
			}
			if (target == typeof(global::java.math.BigDecimal))
			{
				return new global::java.math.BigDecimal(text);
			}
			long l = (long)d;
			if (target == typeof(long) || target == typeof(global::java.lang.Long))
			{
				return target == typeof(long) ? l : global::java.lang.Long.valueOf(l);
			}
			if (target == typeof(int) || target == typeof(global::java.lang.Integer))
			{
				return target == typeof(int) ? (int)l : global::java.lang.Integer.valueOf((int)l);
			}
			if (target == typeof(short) || target == typeof(global::java.lang.Short))
			{
				return target == typeof(short) ? (short)l : global::java.lang.Short.valueOf((short)l);
			}
			if (target == typeof(byte) || target == typeof(sbyte))
			{
				return global::System.Convert.ChangeType(l, target);
			}
			throw new net.sf.saxon.trans.XPathException("Cannot convert a value of " + item.GetType().Name + " to " + target.Name, "XPTY0004");
		}

		/// <summary>
		/// This and the two lookups below throw in this stub; in Saxon they map a class to a
		/// sequence type.
		/// </summary>
		public static net.sf.saxon.value.SequenceType getEquivalentItemType(global::java.lang.Class class0)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.getEquivalentItemType is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.SequenceType getEquivalentSequenceType(global::java.lang.Class class0)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.getEquivalentSequenceType is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.SequenceType getParameterizedSequenceType(global::java.lang.reflect.Type type0)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.getParameterizedSequenceType is not available in the engine stand-in");
		}

		public class Identity : PJConverter
		{
			public static readonly PJConverter instance = new Identity();

			public override object convert(object arg0, global::java.lang.Class class1, net.sf.saxon.expr.XPathContext xPathContext2)
			{
				return arg0;
			}
		}

		// The target of an instance method: the object that an external object value holds.
		public class UnwrapExternalObject : PJConverter
		{
			public static net.sf.saxon.expr.PJConverter instance = new UnwrapExternalObject();

			public override object convert(object arg0, global::java.lang.Class class1, net.sf.saxon.expr.XPathContext xPathContext2)
			{
				net.sf.saxon.om.Item item = ((net.sf.saxon.om.Sequence)arg0).head();
				return item is net.sf.saxon.value.ObjectValue ? ((net.sf.saxon.value.ObjectValue)item).getObject() : item;
			}
		}
	}
}
