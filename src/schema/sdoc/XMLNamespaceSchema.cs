/*
 * Builds a prepared schema for the XML namespace in code, declaring four attributes and the simple
 * types they use. A union of a built-in type and a saxon:zero-length-string type, whose only facet
 * is a length of 0, types one attribute; an atomic type restricted to the enumeration values
 * default and preserve types another; the last two use the built-in anyURI and ID types. The
 * SchemaCompiler serves only to merge the enumeration facets, and, unlike the FN builder, the
 * schema is returned without a fixup or validate pass.
 */
using System;
using com.weldelia.config;
using com.weldelia.schema;
using java.util;
using net.sf.saxon.lib;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using System.Runtime.CompilerServices;

namespace com.weldelia.schema.sdoc
{
	
	/// <summary> This class synthesizes a schema object for the XML namespace.
	/// </summary>
	public class XMLNamespaceSchema:System.Object
	{
		
		[LineNumberTableAttribute(new byte[] { 159, 170, 103, 204, 103, 147, 103, 114, 127, 1, 135, 104, 103, 104, 106, 104, 148, 104, 104, 108, 136, 115, 108, 105, 200, 104, 115, 104, 104, 103, 108, 103, 108, 106, 106, 137, 188, 2, 98, 146, 136, 115, 108, 105, 200, 115, 108, 108, 200, 115, 108, 108, 136 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PreparedSchema buildSchema(EnterpriseConfiguration config)
		{
			SchemaCompiler env = new SchemaCompiler(config);
			
			SingleNamespaceSchema xs = new SingleNamespaceSchema(config, NamespaceConstant.XML);
			
			// saxon:zero-length-string
			
			java.util.ArrayList memberTypes = new java.util.ArrayList(2);
			// The union's member list holds two references in order: the built-in type with
			// fingerprint 555 first, then the zero-length type, referenced by the fingerprint it
			// gets once its name code is allocated.
			memberTypes.add(new TypeReference(555, config, null));
			UserAtomicType zerolength = new UserAtomicType(config);
			zerolength.setBaseTypeReference(new TypeReference(513, config, null));
			// Though added to the XML-namespace schema, this type's name is allocated in the Saxon
			// namespace with the prefix saxon.
			zerolength.setNameCode(config.getNamePool().allocate("saxon", NamespaceConstant.SAXON, "zero-length-string"));
			xs.addType(zerolength);
			java.util.ArrayList facets = new java.util.ArrayList(1);
			LengthFacet lengthFacet = new LengthFacet();
			lengthFacet.setNumericValue(0);
			facets.add(lengthFacet);
			zerolength.setFacetList(facets);
			memberTypes.add(new TypeReference(zerolength.getFingerprint(), config, null));
			
			UserUnionType unionType = new UserUnionType(config);
			unionType.setMemberTypeReferences(memberTypes);
			// The union, the enumeration type and every attribute take fixed name codes passed
			// straight in, unlike zerolength, whose code comes from allocate.
			unionType.setNameCode(389);
			xs.addType(unionType);
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl unionAttribute = new AttributeDecl(xs.getConfiguration(), true);
			unionAttribute.setNameCode(387);
			unionAttribute.setSimpleType(unionType);
			xs.addAttributeDecl(unionAttribute);
			
			UserAtomicType enumType = new UserAtomicType(config);
			enumType.setBaseTypeReference(new TypeReference(559, config, null));
			enumType.setNameCode(390);
			facets = new java.util.ArrayList(1);
			EnumerationFacet def = new EnumerationFacet();
			def.setValue("default");
			EnumerationFacet preserve = new EnumerationFacet();
			preserve.setValue("preserve");
			facets.add(def);
			facets.add(preserve);
			enumType.setFacetList(facets);
			try
			{
				// mergeEnumerationFacets needs the compiler context, and its SchemaException is
				// turned into an AssertionError with the same message, as in the other builders.
				enumType.mergeEnumerationFacets(env);
			}
			catch (SchemaException err)
			{
                System.String msg = err.getMessage();
                throw new java.lang.AssertionError(msg);
			}
			xs.addType(enumType);
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl enumAttribute = new AttributeDecl(xs.getConfiguration(), true);
			enumAttribute.setNameCode(386);
			enumAttribute.setSimpleType(enumType);
			xs.addAttributeDecl(enumAttribute);
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl uriAttribute = new AttributeDecl(xs.getConfiguration(), true);
			uriAttribute.setNameCode(385);
			uriAttribute.setSimpleType(BuiltInAtomicType.ANY_URI);
			xs.addAttributeDecl(uriAttribute);
			
			AttributeDecl.EnsureInitialized();
			AttributeDecl idAttribute = new AttributeDecl(xs.getConfiguration(), true);
			idAttribute.setNameCode(388);
			idAttribute.setSimpleType(BuiltInAtomicType.ID);
			xs.addAttributeDecl(idAttribute);
			
			return xs;
		}
	}
}
