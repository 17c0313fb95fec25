// Stand-in for the base engine's TupleItemType: the type of maps with given string keys (fields)
// whose values have given types.
namespace net.sf.saxon.ma.map
{
	public class TupleItemType : net.sf.saxon.ma.map.MapType
	{
		private readonly global::java.util.List names;

		private readonly global::java.util.List types;

		private readonly bool extensible;

		public TupleItemType()
		{
		}

		public TupleItemType(global::java.util.List names, global::java.util.List types)
		{
			this.names = names;
			this.types = types;
		}

		public TupleItemType(global::java.util.ArrayList names, global::java.util.ArrayList types, global::java.util.HashSet optionalFields, bool extensible)
		{
			this.names = names;
			this.types = types;
			this.extensible = extensible;
			this.optionalFields = optionalFields;
		}

		private readonly global::java.util.HashSet optionalFields;

		public virtual global::java.lang.Iterable getFieldNames()
		{
			return names;
		}

		public virtual net.sf.saxon.value.SequenceType getFieldType(string field)
		{
			int i = names.indexOf(field);
			return i < 0 ? null : (net.sf.saxon.value.SequenceType)types.get(i);
		}

		public virtual bool isExtensible()
		{
			return extensible;
		}

		public static void __clinit()
		{
		}
	}
}
