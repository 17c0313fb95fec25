/*
 * Assembles a single-namespace schema for the XML namespace in code, creating its types and
 * attribute declarations directly instead of compiling a schema document. It defines a zero-length
 * string type, a union of that with a built-in type for xml:lang, an enumeration of "default" and
 * "preserve", and attributes typed with that enumeration, anyURI and ID, named from the standard
 * name table. The SchemaCompiler is used only to merge the enumeration facets.
 */
using java.util;
using com.weldelia.config;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.ee.schema.sdoc
{	
	/// <summary>
	/// This class constructs a PreparedSchema holding the built-in types in the XML namespace.
	/// This is a special case because this namespace is in a built-in namespace,
	/// but has no schema document that can normally be compiled.
	/// </summary>

	public class XMLNamespaceSchema
	{
		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		public static PreparedSchema buildSchema(com.weldelia.config.EnterpriseConfiguration config)
		{
			SchemaCompiler compiler = new SchemaCompiler(config);
			SingleNamespaceSchema schema = new SingleNamespaceSchema(config, NamespaceConstant.XML);
			// Union members: a built-in type by fingerprint, then the zero-length string, so an
			// empty value also matches the union.
			ArrayList memberTypes = new ArrayList(2);
			memberTypes.add(new TypeReference(555, config, null));
			// A string restricted by a length facet of 0, so its only valid value is the empty
			// string; it is registered in this schema under the saxon namespace.
			UserAtomicType zeroLengthString = new UserAtomicType(config);
			zeroLengthString.setBaseTypeReference(new TypeReference(StandardNames.XS_STRING, config, null));
			zeroLengthString.setTypeName(new StructuredQName("saxon", NamespaceConstant.SAXON, "zero-length-string"), 
				config.getNamePool().allocateFingerprint(NamespaceConstant.SAXON, "zero-length-string"));
			schema.addType(zeroLengthString);
			ArrayList facets = new ArrayList(1);
			LengthFacet lf = new LengthFacet();
			lf.setNumericValue(0);
			facets.add(lf);
			zeroLengthString.setFacetList(facets);
			// The fingerprint was allocated from the name pool when the type name was set, so this
			// reference resolves to the type built above.
			memberTypes.add(new TypeReference(zeroLengthString.getFingerprint(), config, null));
			UserUnionType lang = new UserUnionType(config);
			lang.setMemberTypeReferences(memberTypes);
			lang.setTypeName(StandardNames.getStructuredQName(389), 389);
			schema.addType(lang);
			AttributeDecl langAtt = new AttributeDecl(schema.getConfiguration(), true);
			langAtt.setAttributeName(new StructuredQName("xml", NamespaceConstant.XML, "lang"));
			langAtt.setSimpleType(lang);
			schema.addAttributeDecl(langAtt);
			UserAtomicType spaceType = new UserAtomicType(config);
			spaceType.setBaseTypeReference(new TypeReference(559, config, null));
			spaceType.setTypeName(StandardNames.getStructuredQName(390), 390);
			facets = new ArrayList(1);
			EnumerationFacet ef1 = new EnumerationFacet();
			ef1.setValue("default");
			EnumerationFacet ef2 = new EnumerationFacet();
			ef2.setValue("preserve");
			facets.add(ef1);
			facets.add(ef2);
			spaceType.setFacetList(facets);
			try
			{
				// A SchemaException here is rethrown as an AssertionError carrying its message, so
				// callers never see it as a schema error.
				spaceType.mergeEnumerationFacets(compiler);
			}
			catch (SchemaException err)
			{
				string error = err.getMessage();
				throw new java.lang.AssertionError(error);
			}
			schema.addType(spaceType);
			AttributeDecl spaceAtt = new AttributeDecl(schema.getConfiguration(), true);
			spaceAtt.setAttributeName(StandardNames.getStructuredQName(386));
			spaceAtt.setSimpleType(spaceType);
			schema.addAttributeDecl(spaceAtt);
			// The last two attributes use built-in types directly, with no type added to the
			// schema.
			AttributeDecl baseAtt = new AttributeDecl(schema.getConfiguration(), true);
			baseAtt.setAttributeName(StandardNames.getStructuredQName(385));
			baseAtt.setSimpleType(BuiltInAtomicType.ANY_URI);
			schema.addAttributeDecl(baseAtt);
			AttributeDecl idAtt = new AttributeDecl(schema.getConfiguration(), true);
			idAtt.setAttributeName(StandardNames.getStructuredQName(388));
			idAtt.setSimpleType(BuiltInAtomicType.ID);
			schema.addAttributeDecl(idAtt);
			return schema;
		}

	    public XMLNamespaceSchema() {}

	}
}
