// Stand-in for the base engine's JPConverter: converts the result of an extension function back to
// a value (a sequence as it is, strings, numbers, booleans, big decimals, any other object as an
// external object value; null gives the empty sequence).
namespace net.sf.saxon.expr
{
	public class JPConverter : java.lang.Object
	{
		private readonly global::System.Type resultType;

		public JPConverter()
		{
		}

		private JPConverter(global::System.Type resultType)
		{
			this.resultType = resultType;
		}

		public static net.sf.saxon.expr.JPConverter allocate(global::java.lang.Class class0, net.sf.saxon.Configuration configuration1)
		{
			global::System.Type type = class0;
			return type == typeof(void) ? new VoidConverter() : new JPConverter(type);
		}

		public static net.sf.saxon.expr.JPConverter allocate(global::java.lang.Class class0, global::java.lang.reflect.Type type1, net.sf.saxon.Configuration configuration2)
		{
			return allocate(class0, configuration2);
		}

		public virtual net.sf.saxon.om.Sequence convert(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			return convertPlain(arg0) ?? new net.sf.saxon.value.ObjectValue(arg0);
		}

		// A string, boolean, number or big decimal (boxed or not) as an atomic value, a sequence as
		// it is, null as the empty sequence; null for any other object.
		internal static net.sf.saxon.om.Sequence convertPlain(object value)
		{
			switch (value)
			{
				case null:
					return net.sf.saxon.value.EmptySequence.getInstance();
				case net.sf.saxon.om.Sequence sequence:
					return sequence;
				case string s:
					return new net.sf.saxon.value.StringValue(s);
				case bool b:
					return net.sf.saxon.value.BooleanValue.get(b);
				case global::java.lang.Boolean b:
					return net.sf.saxon.value.BooleanValue.get(b.booleanValue());
				case long or int or short or sbyte or byte or ulong or uint or ushort or global::java.lang.Long or global::java.lang.Integer or global::java.lang.Short:
					return net.sf.saxon.value.Int64Value.makeIntegerValue(value is global::java.lang.Number ? ((global::java.lang.Number)value).longValue() : global::System.Convert.ToInt64(value));
				case double or float or global::java.lang.Double or global::java.lang.Float:
					return new net.sf.saxon.value.DoubleValue(value is global::java.lang.Number ? ((global::java.lang.Number)value).doubleValue() : global::System.Convert.ToDouble(value));
				case global::java.math.BigDecimal d:
					return new net.sf.saxon.value.BigDecimalValue(d);
				case decimal m:
					return new net.sf.saxon.value.BigDecimalValue(new global::java.math.BigDecimal(m.ToString(global::System.Globalization.CultureInfo.InvariantCulture)));
				default:
					return null;
			}
		}

		public virtual int getCardinality()
		{
			return resultType != null && (resultType.IsValueType || resultType == typeof(string)) ? StaticProperty.ALLOWS_ZERO_OR_ONE : StaticProperty.ALLOWS_ZERO_OR_MORE;
		}

		// Any item, unless the result is a .NET value type or a string, which is never a node.
		public virtual net.sf.saxon.type.ItemType getItemType()
		{
			if (resultType != null && (resultType.IsValueType || resultType == typeof(string)))
			{
				return net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
			}
			return net.sf.saxon.type.AnyItemType.getInstance();
		}

		public class ExternalObjectWrapper : JPConverter
		{
			private readonly net.sf.saxon.type.JavaExternalObjectType type;

			public ExternalObjectWrapper()
			{
			}

			public ExternalObjectWrapper(net.sf.saxon.type.JavaExternalObjectType javaExternalObjectType0)
			{
				this.type = javaExternalObjectType0;
			}

			public override net.sf.saxon.om.Sequence convert(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
			{
				return arg0 == null ? net.sf.saxon.value.EmptySequence.getInstance() : new net.sf.saxon.value.ObjectValue(arg0);
			}

			public override net.sf.saxon.type.ItemType getItemType()
			{
				return type;
			}
		}

		public class VoidConverter : JPConverter
		{
			public override net.sf.saxon.om.Sequence convert(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
			{
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}
	}
}
