/*
 * Builds a UserComplexType from an xs:complexType element in a schema document. prepareAttributes
 * runs first: it creates the type object, names it or gives it an anonymous name, and records the
 * abstract, block, final, mixed and defaultAttributesApply settings. validate checks the child
 * elements against the static state tables and sets the content variety from mixed and any
 * simpleContent or complexContent child. postValidate then resolves the base type, renames the old
 * type when the parent is an xs:redefine, and finishes with assembleParticles. That last step
 * copies attributes, wildcards, particles, assertions and open content from the children into the
 * type. Until prepareAttributes runs, complexType is null, so the later steps depend on that
 * order.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.schema.sdoc
{
	public class XSDComplexType : SchemaElement
	{
		/// <summary>
		/// Three states: null when the mixed attribute is absent, otherwise its parsed value.
		/// validate tells "absent" apart from "false" when it compares this with the mixed value on
		/// complexContent.
		/// </summary>
		internal java.lang.Boolean mixed;

		/// <summary>
		/// Starts as true, set by the constructor. It is cleared only by an explicit "false" or
		/// "0", and when clear it stops assembleParticles from adding the schema's default
		/// attribute group.
		/// </summary>
		internal bool defaultAttributesApply;

		/// <summary>
		/// Set in prepareAttributes when the parent element is an XSDRedefine. It selects the
		/// redefinition branches of validate and postValidate and skips the duplicate-name check.
		/// </summary>
		private bool isRedefinition;

		/// <summary>
		/// Created by prepareAttributes and filled in by the later steps. It is null before
		/// prepareAttributes, and getComplexType returns that null.
		/// </summary>
		private UserComplexType complexType;

		/// <summary>
		/// Each stateNterms array has the same length as its stateNtargets array, and the two are
		/// paired by index. Every target value lies in 1 to 7, which is within the eight rows of
		/// stateTerms and stateTargets.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state0terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state0targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state1terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state1targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state2terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state2targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state3terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state3targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state4terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state4targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state5terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state5targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state6terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state6targets;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state7terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[] state7targets;

		/// <summary>
		/// Row N is stateNterms and is paired with row N of stateTargets. validate passes both
		/// arrays to checkContentModel as its state table.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[][] stateTerms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly int[][] stateTargets;

		/// <summary>
		/// This is empty; the static constructor below does all of the static setup.
		/// </summary>
		[HideFromJava]
		public static void __clinit()
		{
		}

		public virtual UserComplexType getComplexType()
		{
			return complexType;
		}

		/// <summary>
		/// Only sets field defaults. The type object is created later, by prepareAttributes.
		/// </summary>
		[LineNumberTable(new byte[] {159, 189, 232, 49, 231, 74, 231, 70})]
		public XSDComplexType()
		{
			defaultAttributesApply = true;
			complexType = null;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		[LineNumberTable(new byte[] {160, 235, 98, 194, 109, 113, 103, 98, 135, 104, 108, 173, 137, 148, 159, 160, 108, 110, 109, 197, 110, 109, 197, 103, 103, 109, 197, 110, 109, 197, 110, 109, 229, 69, 197, 108, 108, 229, 70, 119, 194, 119, 226, 69, 194, 110, 111, 109, 231, 70, 99, 112, 117, 103, 102, 102, 229, 61, 231, 70})]
		private void assembleParticles()
		{
			// Called at the end of postValidate, so the base type and any redefinition renaming
			// are already in place. It walks the child elements and copies each child's compiled
			// component into complexType. openContent and baseMode collect the open-content
			// settings during the loop and are applied after it.
			Wildcard openContent = null;
			string baseMode = null;
			SchemaDocument schemaDocument;
			XSDSchema xsdSchema;
			// When the parent is an xs:override, the defaults are read from the original schema
			// document's XSDSchema rather than from this element's own schema.
			if (getParent() is XSDOverride)
			{
				schemaDocument = ((XSDOverride)getParent()).getOriginalSchemaDocument();
				xsdSchema = schemaDocument.getXSDSchema();
			}
			else
			{
				xsdSchema = getXSDSchema();
			}
			AttributeGroupReference defaultAttributeGroup = xsdSchema.getDefaultAttributeGroupReference();
			// The default attribute group is added before any child's attributes, and only when
			// defaultAttributesApply was not turned off.
			if (defaultAttributeGroup != null && defaultAttributesApply)
			{
				complexType.addAttributeGroupReference(defaultAttributeGroup);
			}
			net.sf.saxon.tree.iter.AxisIterator kids = iterateAxis(3);
			while (true)
			{
				net.sf.saxon.tree.linked.NodeImpl node;
				if ((node = (net.sf.saxon.tree.linked.NodeImpl)kids.next()) == null)
				{
					break;
				}
				switch (node.getFingerprint())
				{
					case StandardNames.XS_ANY_ATTRIBUTE:
					{
						AttributeWildcard wildcard = ((XSDAnyAttribute)node).getWildcard();
						complexType.setAnyAttribute(wildcard);
						break;
					}

					case StandardNames.XS_ATTRIBUTE:
					{
						AttributeUse @use = ((XSDAttribute)node).getAttributeUse();
						complexType.addAttributeUse(@use);
						break;
					}

					case StandardNames.XS_ATTRIBUTE_GROUP:
					{
						AttributeGroupReference groupRef = ((XSDAttributeGroup)node).getAttributeGroupReference();
						complexType.addAttributeGroupReference(groupRef);
						break;
					}

					case StandardNames.XS_ELEMENT:
					{
						ElementParticle particle = ((XSDElement)node).getElementParticle();
						complexType.setParticle(particle);
						break;
					}

					case StandardNames.XS_GROUP:
					{
						ModelGroupParticle gref = ((XSDGroup)node).getGroupReference();
						complexType.setParticle(gref);
						break;
					}

					case StandardNames.XS_SIMPLE_CONTENT:
					{
						break;
					}

					// Takes whatever open-content wildcard and mode complexType already holds. If
					// a later openContent child exists, it overwrites these.
					case StandardNames.XS_COMPLEX_CONTENT:
					{
						openContent = complexType.getOpenContentWildcard();
						baseMode = complexType.getOpenContentModeString();
						break;
					}

					case StandardNames.XS_ALL:
					case StandardNames.XS_CHOICE:
					case StandardNames.XS_SEQUENCE:
					{
						complexType.setParticle(((XSDCompositor)node).getModelGroupParticle());
						break;
					}

					case StandardNames.XS_ASSERT:
					{
						Assertion assertion = ((XSDAssert)node).getAssertion();
						complexType.addAssertion(assertion);
						break;
					}

					case StandardNames.XS_ANNOTATION:
					{
						break;
					}

					case StandardNames.XS_OPEN_CONTENT:
					{
						ElementWildcard er = ((XSDOpenContent)node).getElementWildcard();
						// A child with no wildcard leaves openContent null but still records its
						// mode.
						openContent = er == null ? null : er.getWildcard();
						baseMode = ((XSDOpenContent)node).getMode();
						break;
					}
				}
			}
			// An explicit open content is applied with the third argument true, and the schema
			// default is then skipped.
			if (openContent != null)
			{
				complexType.setOpenContentWildcard(openContent, baseMode, true);
				return;
			}
			// The schema-wide default applies only when no explicit wildcard was found and the
			// mode is not "none". Example: a child with mode="none" and no wildcard leaves
			// openContent null and baseMode "none", so the default is not applied.
			if (xsdSchema.getDefaultOpenContentWildcard() != null && !"none".Equals(baseMode))
			{
				complexType.setOpenContentWildcard(xsdSchema.getDefaultOpenContentWildcard(), xsdSchema.getDefaultOpenContentMode(), xsdSchema.defaultOpenContentAppliesToEmpty());
			}
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		[LineNumberTable(new byte[] {8, 103, 114, 118, 148, 103, 104, 127, 32, 104, 108, 98, 127, 0, 168, 113, 99, 121, 122, 236, 69, 166, 191, 10, 167, 255, 0, 70, 226, 59, 130, 103, 127, 2, 173, 123, 143, 104, 156, 173, 130, 104, 121, 204, 127, 10, 100, 248, 69, 114, 100, 111, 205, 114, 100, 152, 208, 205, 114, 100, 152, 208, 205, 127, 10, 100, 124, 105, 124, 137, 210})]
		public override void prepareAttributes()
		{
			// Must run before validate and postValidate, because it creates complexType. It also
			// registers an unnamed type with the schema as anonymous.
			SingleNamespaceSchema schema = getSchema();
			complexType = new UserComplexType(schema.getConfiguration(), this);
			complexType.setSchemaDocumentURI(getParent().getSystemId());
			isRedefinition = getParent() is XSDRedefine;
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			string[] permittedAtts;
			// A top-level definition may use seven attributes and must have name. A local one may
			// use only defaultAttributesApply, id and mixed.
			if (isTopLevel())
			{
				permittedAtts = new string[] { "abstract", "block", "defaultAttributesApply", "final", "id", "mixed", "name" };
				allowAttributes(atts, permittedAtts);
				requireAttribute(atts, "name");
			}
			else
			{
				permittedAtts = new string[] { "defaultAttributesApply", "id", "mixed" };
				allowAttributes(atts, permittedAtts);
			}
			string debugging = atts.getValue("http://saxon.sf.net/", "debug");
			if (debugging != null)
			{
				debugging = Whitespace.trim(debugging);
				if ("true".Equals(debugging) || "1".Equals(debugging))
				{
					complexType.setSaxonDebug(true);
				}
			}
			processId();
			string name = atts.getValue(string.Empty, "name");
			name = Whitespace.trim(name);
			if (name != null)
			{
				net.sf.saxon.om.StructuredQName sName;
				try
				{
					// If the name cannot be resolved, the error is reported and parsing goes on.
					// sName becomes StandardNames.exq, and name becomes
					// "invalid-complex-type-definition-" plus this object's hash code; that name
					// is used only in a later duplicate report.
					sName = getComponentName(name, 1);
				}
				catch (net.sf.saxon.type.SchemaException e)
				{
					SchemaException t = ByteCodeHelper.MapException<net.sf.saxon.type.SchemaException>(e, ByteCodeHelper.MapFlags.NoRemapping);
					SchemaException sce = t;
					sName = net.sf.saxon.om.StandardNames.exq;
					name = "invalid-complex-type-definition-" + GetHashCode();
					error(sce.getMessage());
				}
				int fp = getNamePool().allocateFingerprint(sName.getURI(), sName.getLocalPart());
				complexType.setTypeName(sName, fp);
				// A duplicate is reported only outside a redefinition, only when the schema
				// already holds a type with this name, and only for a fingerprint above 1023.
				if (!isRedefinition && schema.getSchemaType(complexType.getStructuredQName()) != null && fp > 1023)
				{
					duplicate("type", name);
				}
			}
			else
			{
				net.sf.saxon.om.NodeName anonCode = allocateAnonymousTypeCode();
				complexType.setTypeName(anonCode.getStructuredQName(), anonCode.getFingerprint());
				schema.addAnonymousType(complexType);
			}
			string mixedVal = atts.getValue(string.Empty, "mixed");
			mixedVal = Whitespace.trim(mixedVal);
			if (mixedVal != null)
			{
				// Stored as a Boolean object, so leaving the attribute out keeps mixed null
				// instead of false.
				mixed = java.lang.Boolean.valueOf(parseBooleanAttribute("mixed", mixedVal));
			}
			string abstractVal = atts.getValue(string.Empty, "abstract");
			if (abstractVal != null)
			{
				int isAbstract = (!parseBooleanAttribute("abstract", abstractVal)) ? 0 : 1;
				complexType.setAbstract(isAbstract != 0);
			}
			string blockDerivations = atts.getValue(string.Empty, "block");
			// When block is absent, the schema's blockDefault is used. The final attribute below
			// falls back to finalDefault in the same way.
			if (blockDerivations == null)
			{
				complexType.setBlock(getXSDSchema().getBlockDefault());
			}
			else
			{
				int block = parseFinalOrBlock("block", blockDerivations, 3);
				complexType.setBlock(block);
			}
			string derivations = atts.getValue(string.Empty, "final");
			if (derivations == null)
			{
				complexType.setFinalProhibitions(getXSDSchema().getFinalDefault());
			}
			else
			{
				int finalProhibitions = parseFinalOrBlock("final", derivations, 3);
				complexType.setFinalProhibitions(finalProhibitions);
			}
			string da = atts.getValue(string.Empty, "defaultAttributesApply");
			da = Whitespace.trim(da);
			// The value is trimmed first, so " 0 " becomes "0" and sets false. Any value other
			// than true, false, 1 or 0 is reported through invalidAttributeValue, and the field
			// keeps its default of true.
			if (da != null)
			{
				if ("true".Equals(da) || "1".Equals(da))
				{
					defaultAttributesApply = true;
				}
				else if ("false".Equals(da) || "0".Equals(da))
				{
					defaultAttributesApply = false;
				}
				else
				{
					invalidAttributeValue("defaultAttributesApply", da, "Must be true or false");
				}
			}
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		[LineNumberTable(new byte[] {160, 72, 145, 98, 162, 122, 146, 136, 115, 105, 105, 98, 108, 147, 144, 108, 98, 110, 138, 123, 171, 118, 115, 107, 106, 141, 105, 106, 171, 101, 110, 173})]
		public override void validate(SchemaCompiler compiler)
		{
			// Checks the order of the child elements against the static tables, then sets the
			// variety. It starts from mixed alone and is overridden by a simpleContent or
			// complexContent child.
			checkContentModel(stateTerms, stateTargets, false);
			int simpleC = 0;
			int complC = 0;
			// A mixed value that is null or false both count as not mixed here.
			int mixedC = ((mixed == null || !mixed.booleanValue()) ? 0 : 1);
			complexType.setVariety((mixedC == 0) ? 2 : 3);
			net.sf.saxon.tree.iter.AxisIterator kids = iterateAxis(3);
			while (true)
			{
				net.sf.saxon.tree.linked.NodeImpl child;
				if ((child = (net.sf.saxon.tree.linked.NodeImpl)kids.next()) == null)
				{
					break;
				}
				switch (child.getFingerprint())
				{
					case StandardNames.XS_SIMPLE_CONTENT:
					{
						simpleC = 1;
						complexType.setVariety(1);
						// With language version 11, mixed="true" on the complexType conflicts with
						// simpleContent. With other versions only the variety is changed.
						if (mixedC != 0 && compiler.getLanguageVersion() == 11)
						{
							error("The <complexType> must not specify mixed='true' when <simpleContent> is present");
						}
						break;
					}

					case StandardNames.XS_COMPLEX_CONTENT:
					{
						complC = 1;
						java.lang.Boolean complexMixed = ((XSDComplexContent)child).getMixedAttribute();
						if (compiler.getLanguageVersion() == 11 && mixed != null && complexMixed != null && !mixed.equals(complexMixed))
						{
							error("If mixed is specified on both <complexType> and <complexContent>, they must agree");
						}
						// Either side can make the content mixed. Example: mixed absent on
						// complexType and mixed="true" on complexContent gives contentIsMixed 1
						// and variety 3.
						int contentIsMixed = ((mixedC != 0 || (complexMixed != null && complexMixed.booleanValue())) ? 1 : 0);
						complexType.setVariety((contentIsMixed == 0) ? 2 : 3);
						break;
					}

					case StandardNames.XS_ASSERT:
					{
						// With language version 10, assertion and openContent children are
						// reported, since the messages say these need XSD 1.1.
						if (compiler.getLanguageVersion() == 10)
						{
							error("Assertions require XSD 1.1 to be enabled");
						}
						break;
					}

					case StandardNames.XS_OPEN_CONTENT:
					{
						if (compiler.getLanguageVersion() == 10)
						{
							error("Open content requires XSD 1.1 to be enabled");
						}
						break;
					}
				}
			}
			// A redefinition must have a simpleContent or complexContent child.
			if (isRedefinition && simpleC == 0 && complC == 0)
			{
				error("A redefined complex type must be derived by extension or restriction");
			}
		}

		/// <summary>
		/// Every state counts as a valid end state, so content may stop in any state of the tables.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return true;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		[LineNumberTable(new byte[] {160, 164, 107, 113, 113, 120, 139, 99, 129, 119, 99, 159, 44, 97, 104, 191, 42, 157, 204, 147, 109, 104, 116, 127, 11, 114, 109, 115, 117, 109, 103, 204, 109, 109, 110, 105, 110, 168, 101, 109, 120, 108, 141, 126, 140, 171, 104})]
		public override void postValidate(SchemaCompiler compiler)
		{
			// The redefinition branch renames the old type so that the new definition keeps the
			// original name and uses the old type as its base. Otherwise a missing base defaults
			// to xs:anyType. Both paths that reach the end finish with assembleParticles.
			if (isRedefinition)
			{
				SingleNamespaceSchema redefinedSchema = ((XSDRedefine)getParent()).getExternalSchema();
				SingleNamespaceSchema oldSchema = ((XSDRedefine)getParent()).getRedefinedSchema();
				// A redefining type must name itself as its base. That reference is redirected
				// below to the renamed old type.
				if (complexType.getBaseTypeFingerprint() != complexType.getFingerprint())
				{
					error("A redefined complex type must be based on the type with the same name");
				}
				if (redefinedSchema == null)
				{
					return;
				}
				UserDefinedType oldType = (UserDefinedType)redefinedSchema.getSchemaType(complexType.getStructuredQName());
				if (oldType == null)
				{
					error("Cannot redefine complex type " + Err.wrap(complexType.getName()) + " because it is not present in the redefined schema");
					return;
				}
				if (oldType is net.sf.saxon.type.SimpleType)
				{
					error(new java.lang.StringBuilder().append("Cannot redefine a simple type ").append(Err.wrap(complexType.getName())).append(" as a complex type").toString());
				}
				if (!java.lang.String.instancehelper_equals(((XSDRedefine)getParent()).getExternalSchemaDocumentURI(), oldType.getSchemaDocumentURI()))
				{
					compiler.warning("The redefined complex type was found, but not in the schema document referenced by the schemaLocation attribute of the containing <xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
				}
				// The new definition is one redefinition level deeper than the type it replaces.
				// Example: an old level of 0 gives 1.
				complexType.setRedefinitionLevel(oldType.getRedefinitionLevel() + 1);
				string targetNamespace = getXSDSchema().getTargetNamespace();
				net.sf.saxon.om.NamePool pool = getNamePool();
				string oldLocal = pool.getLocalName(complexType.getFingerprint());
				// The old type gets a new local name made from its own name and the new type's
				// hash code. Example: "address" with hash 12345 becomes "address_12345" in the
				// target namespace.
				string newLocal = new java.lang.StringBuilder().append(oldLocal).append('_').append(complexType.GetHashCode()).toString();
				string prefix = complexType.getStructuredQName().getPrefix();
				int newFP = pool.allocateFingerprint(targetNamespace, newLocal);
				oldType.setTypeName(new net.sf.saxon.om.StructuredQName(prefix, targetNamespace, newLocal), newFP);
				TypeReference newSTR = new TypeReference(newFP, complexType.getConfiguration(), this);
				// The base reference now points at the renamed old type, and both types are then
				// registered in the old schema.
				complexType.setBaseTypeReference(newSTR);
				oldSchema.addType(oldType);
				oldSchema.addType(complexType);
				// With simple content, a content type that is a SimpleTypeDefinition also has its
				// base redirected to the renamed type and is registered too.
				if (complexType.isSimpleContent())
				{
					TypeReference contentRef = complexType.getSimpleContentTypeReference();
					net.sf.saxon.type.SimpleType contentType = (net.sf.saxon.type.SimpleType)contentRef.getTarget();
					if (contentType is SimpleTypeDefinition)
					{
						((SimpleTypeDefinition)contentType).setBaseTypeReference(newSTR);
						oldSchema.addType(contentType);
					}
				}
			}
			else
			{
				// A type with no base reference gets xs:anyType, with its target already set to
				// the AnyType instance.
				if (complexType.getBaseTypeReference() == null)
				{
					TypeReference baseType = new TypeReference(StandardNames.XS_ANY_TYPE, complexType.getConfiguration(), this);
					baseType.setTarget(net.sf.saxon.type.AnyType.getInstance());
					complexType.setBaseTypeReference(baseType);
				}
				// Only xs:anyType itself may name itself as its base.
				if (complexType.getBaseTypeFingerprint() == complexType.getFingerprint() && complexType.getFingerprint() != StandardNames.XS_ANY_TYPE)
				{
					error("A complex type must not be based on itself");
				}
			}
			assembleParticles();
		}

		/// <summary>
		/// Runs the base class's static setup first, then builds the eight pairs of state rows.
		/// Rows 1 and 3 are identical, and so are rows 4 and 7. Row 6 is row 0 without its single
		/// entry that leads to 6, and row 2 is empty.
		/// </summary>
		[LineNumberTable(new byte[] {159, 83, 69, 127, 80, 159, 32, 127, 12, 155, 107, 139, 127, 12, 155, 115, 143, 127, 44, 159, 12, 127, 71, 159, 27, 115, 143, 159, 44})]
		static XSDComplexType()
		{
			SchemaElement.__clinit();
			state0terms = new int[12]
			{
				586,
				619,
				582,
				612,
				578,
				585,
				580,
				620,
				576,
				584,
				596,
				587
			};
			state0targets = new int[12]
			{
				3,
				3,
				7,
				5,
				6,
				1,
				4,
				2,
				3,
				1,
				3,
				2
			};
			state1terms = new int[4] { 584, 585, 580, 582 };
			state1targets = new int[4] { 1, 1, 4, 7 };
			state2terms = new int[0];
			state2targets = new int[0];
			state3terms = new int[4] { 584, 585, 580, 582 };
			state3targets = new int[4] { 1, 1, 4, 7 };
			state4terms = new int[1] { 582 };
			state4targets = new int[1] { 7 };
			state5terms = new int[8] { 584, 596, 586, 585, 576, 580, 619, 582 };
			state5targets = new int[8] { 1, 3, 3, 1, 3, 4, 3, 7 };
			state6terms = new int[11]
			{
				586,
				619,
				582,
				612,
				585,
				580,
				620,
				576,
				584,
				596,
				587
			};
			state6targets = new int[11]
			{
				3,
				3,
				7,
				5,
				1,
				4,
				2,
				3,
				1,
				3,
				2
			};
			state7terms = new int[1] { 582 };
			state7targets = new int[1] { 7 };
			stateTerms = new int[8][]
			{
				state0terms,
				state1terms,
				state2terms,
				state3terms,
				state4terms,
				state5terms,
				state6terms,
				state7terms
			};
			stateTargets = new int[8][]
			{
				state0targets,
				state1targets,
				state2targets,
				state3targets,
				state4targets,
				state5targets,
				state6targets,
				state7targets
			};
		}
	}
}
