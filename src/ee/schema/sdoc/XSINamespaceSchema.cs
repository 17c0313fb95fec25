/*
 * Builds, on each call, a new single-namespace schema for the XML Schema instance namespace
 * holding four attribute declarations. Each declaration is created against the schema's own
 * configuration, named from a StandardNames code, given a built-in simple type and added to the
 * schema.
 */
using com.weldelia.config;
using com.weldelia.ee.schema;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.type;
namespace com.weldelia.ee.schema.sdoc
{
	public class XSINamespaceSchema
	{
		/// <summary>
		/// The types are, in order, QName, boolean, anyURI and a list of anyURI values; the last
		/// comes from BuiltInListType rather than an atomic type.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 171, 204, 109, 112, 107, 199, 109, 112, 107,
			199, 109, 112, 107, 199, 110, 113, 108, 135
		})]
		public static PreparedSchema buildSchema(EnterpriseConfiguration config)
		{
			SingleNamespaceSchema singleNamespaceSchema = new SingleNamespaceSchema(config, "http://www.w3.org/2001/XMLSchema-instance");
			AttributeDecl typeDecl = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			typeDecl.setAttributeName(StandardNames.getStructuredQName(641));
			typeDecl.setSimpleType(BuiltInAtomicType.QNAME);
			singleNamespaceSchema.addAttributeDecl(typeDecl);
			AttributeDecl nilDecl = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			nilDecl.setAttributeName(StandardNames.getStructuredQName(642));
			nilDecl.setSimpleType(BuiltInAtomicType.BOOLEAN);
			singleNamespaceSchema.addAttributeDecl(nilDecl);
			AttributeDecl noNamespaceSchemaLocationDecl = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			noNamespaceSchemaLocationDecl.setAttributeName(StandardNames.getStructuredQName(644));
			noNamespaceSchemaLocationDecl.setSimpleType(BuiltInAtomicType.ANY_URI);
			singleNamespaceSchema.addAttributeDecl(noNamespaceSchemaLocationDecl);
			AttributeDecl schemaLocationDecl = new AttributeDecl(singleNamespaceSchema.getConfiguration(), true);
			schemaLocationDecl.setAttributeName(StandardNames.getStructuredQName(643));
			schemaLocationDecl.setSimpleType(BuiltInListType.ANY_URIS);
			singleNamespaceSchema.addAttributeDecl(schemaLocationDecl);
			return singleNamespaceSchema;
		}
	}
}
