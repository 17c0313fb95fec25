/*
 * Builds, entirely in code, a prepared schema for the FN namespace with a small fixed set of
 * elements: analyze-string-result holds match and non-match children, and group elements nest
 * inside match and inside each other. Each attribute, complex type and element declaration is
 * created, registered with one SingleNamespaceSchema, and linked through particles that target
 * declarations. A SchemaCompiler then runs fixup and validate on the finished schema. Any
 * SchemaException raised along the way is rethrown as an AssertionError with the same message.
 */
using System;
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using System.Runtime.CompilerServices;
namespace com.weldelia.schema.sdoc
{
	
	public class FnNamespaceSchema:System.Object
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTableAttribute(new byte[] { 159, 170, 108, 135, 104, 123, 114, 135, 103, 103, 135, 105, 124, 115, 104, 104, 136, 105, 104, 136, 189, 2, 98, 178, 106, 124, 116, 105, 136, 105, 124, 115, 104, 136, 105, 104, 104, 137, 189, 2, 98, 178, 106, 124, 116, 117, 136, 106, 124, 116, 115, 136, 105, 124, 115, 104, 136, 135, 105, 104, 104, 105, 137, 105, 104, 104, 105, 137, 105, 104, 104, 137, 189, 2, 98, 178, 106, 124, 116, 117, 136, 104, 168, 105, 189, 2, 98, 146 })]
        public static PreparedSchema buildSchema(EnterpriseConfiguration config)
        {
            // Every type and element name below is allocated in this same target namespace with
            // the prefix fn, while the nr attribute's name has an empty prefix and URI.
            SingleNamespaceSchema fns = new SingleNamespaceSchema(config, NamespaceConstant.FN);

            NamePool pool = config.getNamePool();
            AttributeDecl.EnsureInitialized();
            AttributeDecl nr = new AttributeDecl(config, true);
            nr.setNameCode(pool.allocate("", "", "nr"));
            nr.setTypeReference(new TypeReference(541, config, null));
            fns.addAttributeDecl(nr);

            // nrUse is added to group-type only, so match-type and analyze-string-result-type
            // carry no attributes.
            AttributeUse nrUse = new AttributeUse(config);
            nrUse.setTarget(nr);
            nrUse.setUse(5);

            UserComplexType groupType = new UserComplexType(config, null);
            groupType.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "group-type"));
            groupType.setBaseTypeReference(new TypeReference(572, config, null));
            groupType.setVariety(3);
            groupType.addAttributeUse(nrUse);
            fns.addType(groupType);

            // This particle is attached to group-type before the group element exists, because
            // group's own type refers back to group-type; its target is filled in once that
            // declaration is made below, giving a recursive model in which a group can contain
            // further groups.
            ElementParticle child = new ElementParticle(config, null);
            child.setMinOccurs(0);
            child.setMaxOccurs(-1);

            // setParticle is declared to throw SchemaException; with this fixed content a failure
            // becomes an AssertionError rather than a recoverable error.
            try
            {
                groupType.setParticle(child);
            }
            catch (SchemaException e)
            {
                System.String msg = e.getMessage();
                throw new java.lang.AssertionError(msg);
            }

            ElementDecl group = new ElementDecl(config, true, null);
            group.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "group"));
            // The generated id is the Clark name of the element's own name, the namespace URI in
            // braces followed by the local name, so here it is {uri}group with uri being
            // NamespaceConstant.FN.
            group.setGeneratedId(pool.getClarkName(group.getFingerprint()));
            group.setTypeReference(new TypeReference(groupType.getFingerprint(), config, null));
            // This closes the loop: the particle group-type already holds now targets group, a
            // declaration whose type is group-type itself.
            child.setTarget(group);
            fns.addElementDecl(group);

            UserComplexType matchesType = new UserComplexType(config, null);
            matchesType.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "match-type"));
            matchesType.setBaseTypeReference(new TypeReference(572, config, null));
            matchesType.setVariety(3);
            fns.addType(matchesType);

            // A second particle with the same bounds targets the same group declaration, so match
            // content is the same as group content but without the nr attribute.
            child = new ElementParticle(config, null);
            child.setMinOccurs(0);
            child.setMaxOccurs(-1);
            child.setTarget(group);

            try
            {
                matchesType.setParticle(child);
            }
            catch (SchemaException e)
            {
                System.String msg = e.getMessage();
                throw new java.lang.AssertionError(msg);
            }

            ElementDecl mtch = new ElementDecl(config, true, null);
            mtch.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "match"));
            mtch.setGeneratedId(pool.getClarkName(mtch.getFingerprint()));
            mtch.setTypeReference(new TypeReference(matchesType.getFingerprint(), config, null));
            fns.addElementDecl(mtch);

            ElementDecl nonMatch = new ElementDecl(config, true, null);
            nonMatch.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "non-match"));
            nonMatch.setGeneratedId(pool.getClarkName(nonMatch.getFingerprint()));
            nonMatch.setTypeReference(new TypeReference(513, config, null));
            fns.addElementDecl(nonMatch);

            UserComplexType resultType = new UserComplexType(config, null);
            resultType.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "analyze-string-result-type"));
            resultType.setBaseTypeReference(new TypeReference(572, config, null));
            resultType.setVariety(2);
            fns.addType(resultType);

            // The choice takes exactly one match or one non-match, and the wrapping model-group
            // particle repeats that choice with the same bounds as the group children, so match
            // and non-match can alternate in any order.
            ChoiceModelGroup choice = new ChoiceModelGroup();

            child = new ElementParticle(config, null);
            child.setMinOccurs(1);
            child.setMaxOccurs(1);
            child.setTarget(mtch);
            choice.addParticle(child);

            child = new ElementParticle(config, null);
            child.setMinOccurs(1);
            child.setMaxOccurs(1);
            child.setTarget(nonMatch);
            choice.addParticle(child);

            ModelGroupParticle resultParticle = new ModelGroupParticle(config, null);
            resultParticle.setMinOccurs(0);
            resultParticle.setMaxOccurs(-1);
            resultParticle.setTarget(choice);

            try
            {
                resultType.setParticle(resultParticle);
            }
            catch (SchemaException e)
            {
                System.String msg = e.getMessage();
                throw new java.lang.AssertionError(msg);
            }

            ElementDecl result = new ElementDecl(config, true, null);
            result.setNameCode(pool.allocate("fn", NamespaceConstant.FN, "analyze-string-result"));
            result.setGeneratedId(pool.getClarkName(result.getFingerprint()));
            result.setTypeReference(new TypeReference(resultType.getFingerprint(), config, null));
            fns.addElementDecl(result);

            // compile and validate the schema

            SchemaCompiler env = new SchemaCompiler(config);
            // The compiler is pointed at fns before fixup and validate, which run only once every
            // component is registered, since the references above are stored as fingerprints in
            // TypeReference objects.
            env.setPreparedSchema(fns);
            try
            {
                fns.fixup(env);
                fns.validate(env);
            }
            catch (SchemaException e)
            {
                System.String msg = e.getMessage();
                throw new java.lang.AssertionError(msg);
            }

            return fns;
        }
	}
}
