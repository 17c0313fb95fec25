// Stand-in for the base engine's BuiltInType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class BuiltInType : java.lang.Object
	{
		public static net.sf.saxon.type.SchemaType getSchemaType(int arg0)
		{
			foreach (SchemaType type in new[] { AnyType.getInstance(), Untyped.getInstance(), AnySimpleType.getInstance() })
			{
				if (type.getFingerprint() == arg0)
				{
					return type;
				}
			}
			return BuiltInAtomicType.forFingerprint(arg0);
		}

		public static net.sf.saxon.type.SchemaType getSchemaTypeByLocalName(string arg0)
		{
			switch (arg0)
			{
				case "anyType":
					return AnyType.getInstance();
				case "untyped":
					return Untyped.getInstance();
				default:
					return BuiltInAtomicType.forLocalName(arg0);
			}
		}
	}
}
