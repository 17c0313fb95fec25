/*
 * Builds a prepared schema for the XSI namespace holding four global attribute declarations and no
 * types or elements. Each declaration gets a fixed name code and a built-in simple type: QName,
 * boolean, anyURI, or the built-in list type ANY_URIS. Nothing is compiled or validated; the
 * schema is returned once the last declaration is added.
 */
using System;
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon.lib;
using net.sf.saxon.type;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using System.Runtime.CompilerServices;

namespace com.weldelia.schema.sdoc
{
	
	/// <summary> This class builds a schema object for the XSI namespace.
	/// </summary>
	public class XSINamespaceSchema:System.Object
	{
        [LineNumberTableAttribute(new byte[] { 159, 170, 204, 114, 107, 107, 199, 114, 107, 107, 199, 114, 107, 107, 199, 115, 108, 108, 135 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static PreparedSchema buildSchema(EnterpriseConfiguration config)
		{
			SingleNamespaceSchema xs = new SingleNamespaceSchema(config, NamespaceConstant.SCHEMA_INSTANCE);
			
			// xsi:type
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl type = new AttributeDecl(xs.getConfiguration(), true);
			type.setNameCode(641);
			type.setSimpleType(BuiltInAtomicType.QNAME);
			xs.addAttributeDecl(type);
			
			// xsi:nil
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl nil = new AttributeDecl(xs.getConfiguration(), true);
			nil.setNameCode(642);
			nil.setSimpleType(BuiltInAtomicType.BOOLEAN);
			xs.addAttributeDecl(nil);
			
			// xsi:schemaLocation
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl schemaLoc = new AttributeDecl(xs.getConfiguration(), true);
			schemaLoc.setNameCode(644);
			// Typed as anyURI, the type the instance validator gives this attribute.
			schemaLoc.setSimpleType(BuiltInAtomicType.ANY_URI);
			xs.addAttributeDecl(schemaLoc);
			
			// xsi:noNamespaceSchemaLocation
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl noNamespaceSchemaLoc = new AttributeDecl(xs.getConfiguration(), true);
			noNamespaceSchemaLoc.setNameCode(643);
			// This declaration is the only one typed with a list type, so its value is a
			// whitespace-separated sequence of URIs rather than a single URI.
			noNamespaceSchemaLoc.setSimpleType(BuiltInListType.ANY_URIS);
			xs.addAttributeDecl(noNamespaceSchemaLoc);
			
			return xs;
		}
	}
}
