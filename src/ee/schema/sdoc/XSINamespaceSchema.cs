using com.weldelia.config;
using com.weldelia.ee.schema;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.type;
namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// Builds the fixed schema for the schema-instance namespace, which declares only its four
	/// built-in attributes.
	/// </summary>
	public class XSINamespaceSchema
	{
		[LineNumberTable(new byte[]
		{
			159, 171, 204, 109, 112, 107, 199, 109, 112, 107,
			199, 109, 112, 107, 199, 110, 113, 108, 135
		})]
		public static PreparedSchema buildSchema(EnterpriseConfiguration config)
		{
			SingleNamespaceSchema singleNamespaceSchema = new SingleNamespaceSchema(config, "http://www.w3.org/2001/XMLSchema-instance");
			// All four declarations are global, set by the second constructor argument.
			AttributeDecl attributeDecl = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			attributeDecl.setAttributeName(StandardNames.getStructuredQName(641));
			attributeDecl.setSimpleType(BuiltInAtomicType.QNAME);
			singleNamespaceSchema.addAttributeDecl(attributeDecl);
			AttributeDecl attributeDecl2 = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			attributeDecl2.setAttributeName(StandardNames.getStructuredQName(642));
			attributeDecl2.setSimpleType(BuiltInAtomicType.BOOLEAN);
			singleNamespaceSchema.addAttributeDecl(attributeDecl2);
			AttributeDecl attributeDecl3 = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			attributeDecl3.setAttributeName(StandardNames.getStructuredQName(644));
			attributeDecl3.setSimpleType(BuiltInAtomicType.ANY_URI);
			singleNamespaceSchema.addAttributeDecl(attributeDecl3);
			AttributeDecl attributeDecl4 = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			attributeDecl4.setAttributeName(StandardNames.getStructuredQName(643));
			attributeDecl4.setSimpleType(BuiltInListType.ANY_URIS);
			singleNamespaceSchema.addAttributeDecl(attributeDecl4);
			return singleNamespaceSchema;
		}
	}
}
