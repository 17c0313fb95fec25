/*
 * Builds a fixed in-memory schema for the XML namespace, with no schema document to read. It holds
 * four attribute declarations, with name codes 387, 386, 385 and 388. The first is typed as a
 * union of the type with fingerprint 555 and a zero-length string type. The second is an
 * enumeration of "default" and "preserve". The third is anyURI and the fourth is ID.
 */
using System.Collections.Generic;

using com.weldelia.config;
using com.weldelia.schema;
using SingleNamespaceSchema = com.weldelia.schema.SingleNamespaceSchema;

using java.util;
using java.lang;

using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Attributes;

namespace com.weldelia.sdoc
{
    /// <summary>
/// Provides access to schema components defined automatically in the XML namespace,
/// for example, the xml:lang type
/// </summary>

public class XMLNamespaceSchema
{

    /**
    * Build the XML namespace schema
    */

    public static PreparedSchema buildSchema(EnterpriseConfiguration config)
	{
		SingleNamespaceSchema singleNamespaceSchema = new SingleNamespaceSchema(config, "http://www.w3.org/XML/1998/namespace");
		// Member type list for the union; the second member is added once the zero-length type has
		// a name.
		ArrayList list = new ArrayList(2);
		((java.util.List)((object)list)).add((object)new TypeReference(555, config, null));
		UserAtomicType localNameType = new UserAtomicType(config);
		localNameType.setBaseTypeReference(new TypeReference(513, config, null));
		// The name must be set before getFingerprint is called below, since the union refers to
		// this type by fingerprint.
		localNameType.setNameCode(config.getNamePool().allocate("saxon", "http://saxon.sf.net/", "zero-length-string"));
		singleNamespaceSchema.addType(localNameType);
		ArrayList list2 = new ArrayList(1);
		LengthFacet facet = new LengthFacet();
		// A length facet of 0 restricts the type to the empty string only.
		facet.setNumericValue(0);
		((java.util.List)((object)list2)).add((object)facet);
		localNameType.setFacetList(list2);
		((java.util.List)((object)list)).add((object)new TypeReference(localNameType.getFingerprint(), config, null));
		UserUnionType unionOfLangAndBlankType = new UserUnionType(config);
		unionOfLangAndBlankType.setMemberTypeReferences(list);
		unionOfLangAndBlankType.setNameCode(config.getNamePool().allocate("saxon", "http://saxon.sf.net/", "union-of-language-and-zero-length-string"));
		AttributeDecl langDecl = new AttributeDecl(((PreparedSchema)singleNamespaceSchema).getConfiguration(), true);
		langDecl.setNameCode(387);
		langDecl.setSimpleType((SimpleType)unionOfLangAndBlankType);
		singleNamespaceSchema.addAttributeDecl(langDecl);
		UserAtomicType spaceType = new UserAtomicType(config);
		spaceType.setBaseTypeReference(new TypeReference(559, config, null));
		// A new list is made here so the facet list already given to localNameType is not changed.
		list2 = new ArrayList(1);
		EnumerationFacet value1 = new EnumerationFacet();
		EnumerationFacet value2 = new EnumerationFacet();
		value1.setValue("default");
		((java.util.List)((object)list2)).add((object)((object)value1));
		value2.setValue("preserve");
		((java.util.List)((object)list2)).add((object)((object)value2));
		spaceType.setFacetList(list2);
		try
		{
			// Merges the two enumeration facets into one value set. A failure here means this
			// fixed definition is inconsistent, so it is raised as an AssertionError rather than a
			// schema error.
			spaceType.mergeEnumerationFacets(null);
		}
		catch (SchemaException e)
		{
			string msg = ((Throwable)e).getMessage();
			throw new AssertionError((object)msg);
		}
		AttributeDecl spaceDecl = new AttributeDecl(((PreparedSchema)singleNamespaceSchema).getConfiguration(), true);
		spaceDecl.setNameCode(386);
		spaceDecl.setSimpleType((SimpleType)spaceType);
		singleNamespaceSchema.addAttributeDecl(spaceDecl);
		AttributeDecl baseDecl = new AttributeDecl(((PreparedSchema)singleNamespaceSchema).getConfiguration(), true);
		baseDecl.setNameCode(385);
		baseDecl.setSimpleType((SimpleType)BuiltInAtomicType.ANY_URI);
		singleNamespaceSchema.addAttributeDecl(baseDecl);
		AttributeDecl idDecl = new AttributeDecl(((PreparedSchema)singleNamespaceSchema).getConfiguration(), true);
		idDecl.setNameCode(388);
		idDecl.setSimpleType((SimpleType)BuiltInAtomicType.ID);
		singleNamespaceSchema.addAttributeDecl(idDecl);
		return (PreparedSchema)singleNamespaceSchema;
	}
}
}
