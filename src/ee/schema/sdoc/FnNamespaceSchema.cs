/*
 * Builds, in code, a schema for the FN namespace that declares the elements of an analyze-string
 * result tree: analyze-string-result, match, non-match and group, plus an unqualified
 * positive-integer attribute nr. Components are created in dependency order. The attribute goes
 * into group-type, group is declared with that type, and the same group declaration becomes the
 * repeatable child of both group-type and match-type. The result type wraps a repeatable choice of
 * match or non-match. Once every component is added, fixup and validate run, and any
 * SchemaException along the way is rethrown as an AssertionError.
 */
using System;
namespace com.weldelia.ee.schema.sdoc
{
	
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using NamePool = net.sf.saxon.om.NamePool;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using AssertionError = java.lang.AssertionError;
	
	
	
	
	public class FnNamespaceSchema
	{
		
		
		/// <exception cref="net.sf.saxon.type.SchemaException"> </exception>
		public static PreparedSchema buildSchema(EnterpriseConfiguration config)
		{
			// Container that collects every declaration and type built below, and the object
			// returned at the end.
			SingleNamespaceSchema psch = new SingleNamespaceSchema(config, NamespaceConstant.FN);
			NamePool pool = config.getNamePool();
			
			AttributeDecl attDecl = new AttributeDecl(config, true);
			// Empty prefix and namespace make nr an unqualified attribute, so it is written
			// without any namespace.
			attDecl.setAttributeName(new StructuredQName("", "", "nr"));
			attDecl.setTypeReference(new TypeReference(StandardNames.XS_POSITIVE_INTEGER, config, null));
			psch.addAttributeDecl(attDecl);
			
			
			AttributeUse attUse = new AttributeUse(config);
			attUse.setTarget(attDecl);
			attUse.setTargetComponentName(attDecl.getComponentName());
			attUse.setUse(5);
			
			UserComplexType groupType = new UserComplexType(config, null);
			// The name is also allocated in the name pool, which supplies the fingerprint that
			// groupDecl later uses to reference this type.
			groupType.setTypeName(new StructuredQName("fn", NamespaceConstant.FN, "group-type"), pool.allocate("fn", NamespaceConstant.FN, "group-type"));
			groupType.setBaseTypeReference(new TypeReference(StandardNames.XS_ANY_TYPE, config, null));
			groupType.setVariety(3);
			groupType.addAttributeUse(attUse);
			psch.addType(groupType);
			
			Particle particle = new ElementParticle(config, null);
			particle.setMinOccurs(0);
			particle.setMaxOccurs(-1);
			try
			{
				// The particle is attached while it still has no target. It receives groupDecl
				// once that declaration exists, so a group element may itself contain further
				// group elements.
				groupType.setParticle((ElementParticle)particle);
			}
			catch (SchemaException e)
			{
				String msg = e.getMessage();
				// A SchemaException here would mean the fixed schema built above is inconsistent,
				// so it surfaces as an AssertionError rather than a schema error.
				throw new AssertionError(msg);
			}
			
			ElementDecl groupDecl = new ElementDecl(config, true, null);
			groupDecl.setElementName(new StructuredQName("fn", NamespaceConstant.FN, "group"));
			// The generated id is the Clark form of the element name, namespace URI in braces
			// followed by the local name.
			groupDecl.setGeneratedId((groupDecl.getComponentName()).getClarkName());
			groupDecl.setTypeReference(new TypeReference(groupType.getFingerprint(), config, null));
			((ElementParticle)particle).setTarget(groupDecl);
			psch.addElementDecl(groupDecl);
			
			UserComplexType matchType = new UserComplexType(config, null);
			matchType.setTypeName(new StructuredQName("fn", NamespaceConstant.FN, "match-type"), pool.allocate("fn", NamespaceConstant.FN, "match-type"));
			matchType.setBaseTypeReference(new TypeReference(StandardNames.XS_ANY_TYPE, config, null));
			matchType.setVariety(3);
			psch.addType(matchType);
			
			// A fresh particle is needed because the previous one already belongs to group-type.
			// This one also targets groupDecl, so match elements hold group children.
			particle = new ElementParticle(config, null);
			particle.setMinOccurs(0);
			particle.setMaxOccurs(-1);
			((ElementParticle)particle).setTarget(groupDecl);
			try
			{
				matchType.setParticle((ElementParticle)particle);
			}
			catch (SchemaException e)
			{
				String msg = e.getMessage();
				throw new AssertionError(msg);
			}
			
			ElementDecl matchDecl = new ElementDecl(config, true, null);
			matchDecl.setElementName(new StructuredQName("fn", NamespaceConstant.FN, "match"));
			matchDecl.setGeneratedId((matchDecl.getComponentName()).getClarkName());
			matchDecl.setTypeReference(new TypeReference(matchType.getFingerprint(), config, null));
			psch.addElementDecl(matchDecl);
			
			ElementDecl nonMatchDecl = new ElementDecl(config, true, null);
			nonMatchDecl.setElementName(new StructuredQName("fn", NamespaceConstant.FN, "non-match"));
			nonMatchDecl.setGeneratedId((nonMatchDecl.getComponentName()).getClarkName());
			// non-match has simple xs:string content, with no children or attributes.
			nonMatchDecl.setTypeReference(new TypeReference(StandardNames.XS_STRING, config, null));
			psch.addElementDecl(nonMatchDecl);
			
			UserComplexType resultType = new UserComplexType(config, null);
			resultType.setTypeName(new StructuredQName("fn", NamespaceConstant.FN, "analyze-string-result-type"), pool.allocate("fn", NamespaceConstant.FN, "analyze-string-result-type"));
			resultType.setBaseTypeReference(new TypeReference(StandardNames.XS_ANY_TYPE, config, null));
			resultType.setVariety(2);
			psch.addType(resultType);
			
			// Each branch requires exactly one match or one non-match. The repeating particle
			// wrapped around the choice lets the result hold any sequence of them, including none.
			ChoiceModelGroup allowedChoice = new ChoiceModelGroup();
			
			particle = new ElementParticle(config, null);
			particle.setMinOccurs(1);
			particle.setMaxOccurs(1);
			((ElementParticle)particle).setTarget(matchDecl);
			allowedChoice.addParticle((ElementParticle)particle);
			
			particle = new ElementParticle(config, null);
			particle.setMinOccurs(1);
			particle.setMaxOccurs(1);
			((ElementParticle)particle).setTarget(nonMatchDecl);
			allowedChoice.addParticle((ElementParticle)particle);
			
			particle = new ModelGroupParticle(config, null);
			particle.setMinOccurs(0);
			particle.setMaxOccurs(-1);
			((ModelGroupParticle)particle).setTarget(allowedChoice);
			try
			{
				resultType.setParticle((ModelGroupParticle)particle);
			}
			catch (SchemaException e)
			{
				String msg = e.getMessage();
				throw new AssertionError(msg);
			}
			
			ElementDecl resultDecl = new ElementDecl(config, true, null);
			resultDecl.setElementName(new StructuredQName("fn", NamespaceConstant.FN, "analyze-string-result"));
			resultDecl.setGeneratedId((resultDecl.getComponentName()).getClarkName());
			resultDecl.setTypeReference(new TypeReference(resultType.getFingerprint(), config, null));
			psch.addElementDecl(resultDecl);
			
			SchemaCompiler schemaCompiler = new SchemaCompiler(config);
			schemaCompiler.setPreparedSchema(psch);
			try
			{
				// fixup runs before validate, on a compiler that has psch set as its prepared
				// schema.
				psch.fixup(schemaCompiler);
				psch.validate(schemaCompiler);
			}
			catch (SchemaException e)
			{
				String msg = e.getMessage();
				throw new AssertionError(msg);
			}
			// The returned schema has already passed fixup and validation.
			return psch;
		}
		
		/// <summary>
		/// buildSchema is static, so callers never need an instance.
		/// </summary>
		public FnNamespaceSchema()
		{
		}
	}
}
