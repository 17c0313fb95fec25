/*
 * Turns one complex type declaration element of a schema document into a UserComplexType object,
 * through three calls that share this object's fields. prepareAttributes must run first: it
 * creates the type object, checks and reads the attributes, and records mixed,
 * defaultAttributesApply and whether the parent is a redefine element. validate then checks the
 * order of the children against the static state tables and sets the content variety, reporting
 * features that the chosen language version does not allow. postValidate settles the base type,
 * renaming the replaced type when redefining, and finally copies each child's component into the
 * type through assembleParticles.
 */
using IKVM.Attributes;
using com.weldelia.schema;
using net.sf.saxon.om;
using net.sf.saxon.type;
namespace com.weldelia.sdoc
{
	
	
	public class XSDComplexType : SchemaElement
	{
		/// <summary>
		/// Axis code passed to iterateAxis; both child loops use it to visit the element's children
		/// in document order.
		/// </summary>
		private const byte CHILD_AXIS = 3;
		
		/// <summary>
		/// Fingerprints compared with getFingerprint() of each child in the switch, the checks and
		/// the state tables; XS_ANY_TYPE is also the code given to the default base type reference
		/// in postValidate.
		/// </summary>
		private const int XS_ANY_TYPE = 572;
		/// <summary>
		/// Name code used when the name attribute cannot be resolved, so that later steps still
		/// have a code to work with.
		/// </summary>
		private const int INVALID_TYPE_CODE = 574;
		private const int XS_ALL = 576;
		private const int XS_ANNOTATION = 578;
		private const int XS_ANY_ATTRIBUTE = 580;
		private const int XS_ASSERT = 582;
		private const int XS_ATTRIBUTE = 584;
		private const int XS_ATTRIBUTE_GROUP = 585;
		private const int XS_CHOICE = 586;
		private const int XS_COMPLEX_CONTENT = 587;
		private const int XS_ELEMENT = 591;
		private const int XS_GROUP = 596;
		private const int XS_OPEN_CONTENT = 610;
		private const int XS_SEQUENCE = 617;
		private const int XS_SIMPLE_CONTENT = 618;
		
		/// <summary>
		/// Values passed to setVariety; validate chooses among them from the simpleContent child
		/// and the mixed flags.
		/// </summary>
		private const int VARIETY_SIMPLE = 1;
		private const int VARIETY_ELEMENT_ONLY = 2;
		private const int VARIETY_MIXED = 3;
		
		/// <summary>
		/// Starts true in the constructor; only an explicit false or 0 attribute stops
		/// assembleParticles from adding the schema's default attribute group.
		/// </summary>
		internal bool defaultAttributesApply;
		/// <summary>
		/// Null until prepareAttributes creates it; validate, postValidate and assembleParticles
		/// dereference it, so they depend on prepareAttributes having run.
		/// </summary>
		private com.weldelia.schema.UserComplexType complexType;
		/// <summary>
		/// True when the parent is an XSDRedefine; it skips the duplicate-name check and sends
		/// postValidate down the renaming path.
		/// </summary>
		private bool isRedefinition;
		/// <summary>
		/// Stays null when the attribute is absent, which lets validate tell "not given" apart from
		/// an explicit false when comparing with complexContent.
		/// </summary>
		internal java.lang.Boolean mixed;
		/// <summary>
		/// For state s, stateTerms[s] and stateTargets[s] are parallel arrays: the j-th child
		/// fingerprint in the terms leads to the state held at index j of the targets; both arrays
		/// go to checkContentModel.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[][] stateTerms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[][] stateTargets;
		
		/// <summary>
		/// Start state, before any child: every child kind listed here may come first.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state0terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state0targets;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state1terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state1targets;
		
		/// <summary>
		/// Empty, so the tables list no child at all after simpleContent or complexContent.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state2terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state2targets;
		
		/// <summary>
		/// After a model group only attribute-level children and asserts are listed, so a second
		/// model group has no transition.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state3terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state3targets;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state4terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state4targets;
		
		/// <summary>
		/// After openContent a model group or attribute-level children may follow, but not another
		/// openContent or a content derivation.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state5terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state5targets;
		
		/// <summary>
		/// After an annotation, the same choices as the start state except a second annotation.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state6terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state6targets;
		
		/// <summary>
		/// Once an assert is seen only more asserts are listed.
		/// </summary>
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state7terms;
		
		[IKVM.Attributes.ModifiersAttribute(Modifiers.Final | Modifiers.Private | Modifiers.Static)]
		private static int[] state7targets;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public static void  acq()
		{
		}
		
		/// <summary>
		/// Returns null if prepareAttributes has not yet run.
		/// </summary>
		[IKVM.Attributes.ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public virtual com.weldelia.schema.UserComplexType getComplexType()
		{
			return this.complexType;
		}
		
		public XSDComplexType()
		{
			{
				this.defaultAttributesApply = true;
				this.complexType = null;
			}
		}
		
		/// <summary>
		/// Runs last in postValidate, after the base type is settled; the content-model order has
		/// already been checked by validate.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		private void  assembleParticles()
		{
			com.weldelia.schema.Wildcard anywild = null;
			System.String processContents = null;
			// The schema-wide default attribute group is added before any child is read, and only
			// when defaultAttributesApply was not turned off.
			com.weldelia.schema.AttributeGroupReference dagr = getXSDSchema().getDefaultAttributeGroupReference();
			if (dagr != null && defaultAttributesApply)
			{
				complexType.addAttributeGroupReference(dagr);
			}
			AxisIterator kids = iterateAxis(CHILD_AXIS);
			while (true)
			{
				NodeInfo node = (NodeInfo) kids.next();
				if (node == null)
					break;
				switch (node.getFingerprint())
				{
					
					case XS_ANY_ATTRIBUTE: 
						com.weldelia.schema.AttributeWildcard wild = ((XSDAnyAttribute) node).getWildcard();
						complexType.setAnyAttribute(wild);
						break;
					
					case XS_ATTRIBUTE: 
						com.weldelia.schema.AttributeUse atUse = ((XSDAttribute) node).getAttributeUse();
						complexType.addAttributeUse(atUse);
						break;
					
					case XS_ATTRIBUTE_GROUP: 
						com.weldelia.schema.AttributeGroupReference atg = ((XSDAttributeGroup) node).getAttributeGroupReference();
						complexType.addAttributeGroupReference(atg);
						break;
					
					case XS_ELEMENT: 
						com.weldelia.schema.ElementParticle ep = ((XSDElement) node).getElementParticle();
						complexType.setParticle(ep);
						break;
					
					case XS_GROUP: 
						com.weldelia.schema.ModelGroupParticle grpRef = ((XSDGroup) node).getGroupReference();
						complexType.setParticle(grpRef);
						break;
					
					// These children add nothing here; validate already used them to set the
					// variety.
					case XS_SIMPLE_CONTENT: 
					case XS_COMPLEX_CONTENT: 
						break;
					
					case XS_ALL: 
					case XS_CHOICE: 
					case XS_SEQUENCE: 
						com.weldelia.schema.ModelGroupParticle mgp = ((XSDCompositor) node).getModelGroupParticle();
						complexType.setParticle(mgp);
						break;
					
					case XS_ASSERT: 
						com.weldelia.schema.Assertion assertion = ((XSDAssert) node).getAssertion();
						complexType.addAssertion(assertion);
						break;
					
					case XS_ANNOTATION: 
						break;
					
					// Records the wildcard and its mode; when the openContent has no element
					// wildcard, anywild stays null but processContents still holds the mode.
					case XS_OPEN_CONTENT: 
						com.weldelia.schema.ElementWildcard ew = ((XSDOpenContent) node).getElementWildcard();
						anywild = (ew == null ? null : ew.getWildcard());
						processContents = ((XSDOpenContent) node).getMode();
						break;
					}
			}
			XSDSchema schema = getXSDSchema();
			// An explicit open content wildcard wins. Otherwise the schema default applies unless
			// an openContent child gave mode "none"; with no openContent child processContents is
			// null, so the default is used.
			if (anywild != null)
			{
				complexType.setOpenContentWildcard(anywild, processContents, true);
			}
			else if (schema.getDefaultOpenContentWildcard() != null && !"none".Equals(processContents))
			{
				complexType.setOpenContentWildcard(schema.getDefaultOpenContentWildcard(), schema.getDefaultOpenContentMode(), schema.defaultOpenContentAppliesToEmpty());
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes()
		{
			com.weldelia.schema.SingleNamespaceSchema thisSchema = getSchema();
			this.complexType = new com.weldelia.schema.UserComplexType(((com.weldelia.schema.PreparedSchema) thisSchema).getConfiguration(), this);
			this.isRedefinition = (getParent() is XSDRedefine);
			AttributeCollection atts = getAttributeList();
			// Top-level declarations may carry the full list and must be named; local ones are
			// limited to three attributes, so a name on a local declaration is reported by
			// allowAttributes.
			if (isTopLevel())
			{
				System.String[] permitted = new System.String[]{"abstract", "block", "defaultAttributesApply", "final", "id", "mixed", "name"};
				allowAttributes(atts, permitted);
				requireAttribute(atts, "name");
			}
			else
			{
				System.String[] permitted = new System.String[]{"defaultAttributesApply", "id", "mixed"};
				allowAttributes(atts, permitted);
			}
			// The debug attribute in this namespace switches on debug output only for "true" or
			// "1" after trimming; any other value is ignored without an error.
			System.String _debug = atts.getValue("http://saxon.sf.net/", "debug");
			if (_debug != null)
			{
				_debug = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(_debug));
				if (("true".Equals(_debug) || "1".Equals(_debug)))
				{
					complexType.setSaxonDebug(true);
				}
			}
			processId();
			System.String name = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(atts.getValue("", "name")));
			int typeCode;
			if (name != null)
			{
				try
				{
					// On failure the code falls back to INVALID_TYPE_CODE and a name built from
					// the hash code, and the error is reported so processing can go on.
					typeCode = getNameCode(name, 1);
				}
				catch (net.sf.saxon.type.SchemaException sde)
				{
					typeCode = INVALID_TYPE_CODE;
					name = "invalid-complex-type-definition-" + GetHashCode();
					error(sde.getMessage());
				}
				complexType.setNameCode(typeCode);
				// Only the masked part of the name code is looked up; a registered type there is a
				// duplicate unless this is a redefinition or the code is 1023 or lower.
				int useCode = typeCode & 1048575;
				if ((!isRedefinition && thisSchema.getSchemaType(useCode) != null && useCode > 1023))
				{
					duplicate("type", name);
				}
			}
			else
			{
				// Unnamed types get an allocated code and are registered with the schema as
				// anonymous types.
				int tmp2_code = allocateAnonymousTypeCode();
				complexType.setNameCode(tmp2_code);
				thisSchema.addAnonymousType(complexType);
			}
			// Accepts true, 1, false or 0 after trimming; any other value is reported and mixed
			// stays null.
			System.String mx = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(atts.getValue("", "mixed")));
			if (mx != null)
			{
				if (mx.Equals("true") || mx.Equals("1"))
				{
					mixed = java.lang.Boolean.valueOf(true);
				}
				else if (mx.Equals("false") || mx.Equals("0"))
				{
					mixed = java.lang.Boolean.valueOf(false);
				}
				else
				{
					invalidAttributeValue("mixed", mx, "Must be true or false");
				}
			}
			// The name variable is reused to hold the trimmed abstract value.
			name = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(atts.getValue("", "abstract")));
			if (name != null)
			{
				if (name.Equals("false") || name.Equals("0"))
				{
					complexType.setAbstract(false);
				}
				else if (name.Equals("true") || name.Equals("1"))
				{
					complexType.setAbstract(true);
				}
				else
				{
					invalidAttributeValue("abstract", name, "Must be true(1) or false(0)");
				}
			}
			// Absent block and final fall back to the schema's defaults; given values are parsed
			// through parseFinalOrBlock.
			System.String _block = atts.getValue("", "block");
			if (_block == null)
			{
				complexType.setBlock(getXSDSchema().getBlockDefault());
			}
			else
			{
				int block = parseFinalOrBlock("block", _block, 3);
				complexType.setBlock(block);
			}
			System.String _final = atts.getValue("", "final");
			if (_final == null)
			{
				complexType.setFinalProhibitions(getXSDSchema().getFinalDefault());
			}
			else
			{
				int _final2 = parseFinalOrBlock("final", _final, 3);
				complexType.setFinalProhibitions(_final2);
			}
			System.String dda = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(atts.getValue("", "defaultAttributesApply")));
			if (dda != null)
			{
				if (dda.Equals("true") || dda.Equals("1"))
				{
					defaultAttributesApply = true;
				}
				else if (dda.Equals("false") || dda.Equals("0"))
				{
					defaultAttributesApply = false;
				}
				else
				{
					invalidAttributeValue("defaultAttributesApply", dda, "Must be true or false");
				}
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// The child order is checked against the tables before the variety is worked out from
			// those children.
			checkContentModel(stateTerms, stateTargets);
			int derivation = 0;
			int explicitMixed = 0;
			// sc is 1 only for an explicit true, so the starting variety is element-only when
			// mixed is absent or false.
			int sc = (this.mixed == null || !this.mixed.booleanValue()) ? 0 : 1;
			int newsc = (sc == 0 ? VARIETY_ELEMENT_ONLY : VARIETY_MIXED);
			complexType.setVariety(newsc);
			AxisIterator kids = iterateAxis(CHILD_AXIS);
			while (true)
			{
				NodeInfo kid = (NodeInfo) kids.next();
				if (kid == null)
					break;
				int fp = kid.getFingerprint();
				// simpleContent overrides the starting variety with VARIETY_SIMPLE; under XSD 1.1
				// it may not be combined with mixed true.
				if (fp == XS_SIMPLE_CONTENT)
				{
					derivation = 1;
					complexType.setVariety(VARIETY_SIMPLE);
					if (sc == 1 && compiler.getLanguageVersion() == net.sf.saxon.Configuration.XSD11)
					{
						error("The <complexType> must not specify mixed='true' when <simpleContent> is present");
					}
					continue;
				}
				if (fp == XS_COMPLEX_CONTENT)
				{
					explicitMixed = 1;
					java.lang.Boolean cmMixed = ((XSDComplexContent) kid).getMixedAttribute();
					if (compiler.getLanguageVersion() == net.sf.saxon.Configuration.XSD11 && this.mixed != null && cmMixed != null && !this.mixed.Equals(cmMixed))
					{
						error("If mixed is specified on both <complexType> and <complexContent>, they must agree");
					}
					// Mixed if either element says true: complexType without mixed and
					// complexContent mixed="true" give VARIETY_MIXED. Under XSD 1.1 two explicit
					// values that disagree are reported first.
					int combinedMixed = (sc == 0 && (cmMixed == null || !cmMixed.booleanValue()) ? 0 : 1);
					int newsc2 = (combinedMixed == 0 ? VARIETY_ELEMENT_ONLY : VARIETY_MIXED);
					complexType.setVariety(newsc2);
					continue;
				}
				// Asserts and open content are only checked for language version here; their
				// components are collected in assembleParticles.
				if (fp == XS_ASSERT)
				{
					if (compiler.getLanguageVersion() == net.sf.saxon.Configuration.XSD10)
					{
						error("Assertions require XSD 1.1 to be enabled");
					}
					continue;
				}
				if (fp == XS_OPEN_CONTENT)
				{
					if (compiler.getLanguageVersion() == net.sf.saxon.Configuration.XSD10)
					{
						error("Open content requires XSD 1.1 to be enabled");
					}
					continue;
				}
			}
			// A redefinition must contain simpleContent or complexContent; the two flags only
			// record whether one was seen.
			if (isRedefinition && derivation == 0 && explicitMixed == 0)
			{
				error("A redefined complex type must be derived by extension or restriction");
			}
		}
		
		/// <summary>
		/// Every state accepts the end of the children, so an empty declaration or one holding only
		/// an annotation passes the table check.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return true;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  postValidate(com.weldelia.schema.SchemaCompiler compiler)
		{
			if (isRedefinition)
			{
				com.weldelia.schema.SingleNamespaceSchema externalSchema = ((XSDRedefine) getParent()).getExternalSchema();
				com.weldelia.schema.SingleNamespaceSchema redefinedSchema = ((XSDRedefine) getParent()).getRedefinedSchema();
				// A redefinition must derive from the type it replaces, which carries the same
				// fingerprint.
				if (complexType.getBaseTypeFingerprint() != complexType.getFingerprint())
				{
					error("A redefined complex type must be based on the type with the same name");
				}
				// The type being replaced is looked up by the same fingerprint; when it is missing
				// the method returns early, so assembleParticles does not run.
				com.weldelia.schema.UserDefinedType oldType = (com.weldelia.schema.UserDefinedType) externalSchema.getSchemaType(complexType.getFingerprint());
				if (oldType == null)
				{
					error("Cannot redefine complex type " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(complexType.getName())) + " because it is not present in the redefined schema");
					return ;
				}
				if (oldType is net.sf.saxon.type.SimpleType)
				{
					error("Cannot redefine a simple type " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(complexType.getName())) + " as a complex type");
				}
				// Give the old type a unique name,
				// and register both types in the redefined schema
				complexType.setRedefinitionLevel(oldType.getRedefinitionLevel() + 1);
				// The replaced type keeps its prefix and namespace but gets the local name plus
				// "_" plus the new type's hash code, for example "address" becoming
				// "address_12345".
				System.String uri = getXSDSchema().getTargetNamespace();
				net.sf.saxon.om.NamePool pool = getNamePool();
				System.String oldLocal = pool.getLocalName(complexType.getFingerprint());
				System.String newLocal = oldLocal + "_" + complexType.GetHashCode();
				System.String prefix = pool.getPrefix(complexType.getNameCode());
				int newtype = pool.allocate(prefix, uri, newLocal) & 1048575;
				oldType.setNameCode(newtype);
				// The new type's base now points at the renamed type, so both can be registered
				// side by side in the redefined schema.
				com.weldelia.schema.TypeReference oldref = new com.weldelia.schema.TypeReference(newtype, complexType.getConfiguration(), this);
				complexType.setBaseTypeReference(oldref);
				redefinedSchema.addType(oldType);
				redefinedSchema.addType(complexType);
				// A simple-content type's content type is rebased on the renamed type as well, and
				// registered, when it is a SimpleTypeDefinition.
				if (complexType.isSimpleContent())
				{
					com.weldelia.schema.TypeReference simpleRef = complexType.getSimpleContentTypeReference();
					net.sf.saxon.type.SimpleType simpleContent = (net.sf.saxon.type.SimpleType) simpleRef.getTarget();
					if (simpleContent is SimpleTypeDefinition)
					{
						((SimpleTypeDefinition) simpleContent).setBaseTypeReference(oldref);
						redefinedSchema.addType(simpleContent);
					}
				}
			}
			else
			{
				// With no base set during processing, the type derives from xs:anyType, whose
				// target is set at once.
				if (complexType.getBaseTypeReference() == null)
				{
					com.weldelia.schema.TypeReference tr = new com.weldelia.schema.TypeReference(XS_ANY_TYPE, complexType.getConfiguration(), this);
					tr.setTarget(net.sf.saxon.type.AnyType.getInstance());
					complexType.setBaseTypeReference(tr);
				}
				// Self-derivation is reported, except for the code of xs:anyType itself.
				if (complexType.getBaseTypeFingerprint() == complexType.getFingerprint() && complexType.getFingerprint() != XS_ANY_TYPE)
				{
					error("A complex type must not be based on itself");
				}
			}
			assembleParticles();
		}
		
		static XSDComplexType()
		{
			{
				SchemaElement.ml();
				// Trace for annotation, sequence, attribute, assert: state 0 goes to 6 on the
				// annotation, 6 to 3 on the sequence, 3 to 1 on the attribute and 1 to 7 on the
				// assert.
				state0terms = new int[]{XS_CHOICE, XS_SEQUENCE, XS_ASSERT, XS_OPEN_CONTENT, XS_ANNOTATION, XS_ATTRIBUTE_GROUP, XS_ANY_ATTRIBUTE, XS_SIMPLE_CONTENT, XS_ALL, XS_ATTRIBUTE, XS_GROUP, XS_COMPLEX_CONTENT};
				state0targets = new int[]{3, 3, 7, 5, 6, 1, 4, 2, 3, 1, 3, 2};
				state1terms = new int[]{XS_ATTRIBUTE, XS_ATTRIBUTE_GROUP, XS_ANY_ATTRIBUTE, XS_ASSERT};
				state1targets = new int[]{1, 1, 4, 7};
				state2terms = new int[0];
				state2targets = new int[0];
				state3terms = new int[]{XS_ATTRIBUTE, XS_ATTRIBUTE_GROUP, XS_ANY_ATTRIBUTE, XS_ASSERT};
				state3targets = new int[]{1, 1, 4, 7};
				state4terms = new int[]{XS_ASSERT};
				state4targets = new int[]{7};
				state5terms = new int[]{XS_ATTRIBUTE, XS_GROUP, XS_CHOICE, XS_ATTRIBUTE_GROUP, XS_ALL, XS_ANY_ATTRIBUTE, XS_SEQUENCE, XS_ASSERT};
				state5targets = new int[]{1, 3, 3, 1, 3, 4, 3, 7};
				state6terms = new int[]{XS_CHOICE, XS_SEQUENCE, XS_ASSERT, XS_OPEN_CONTENT, XS_ATTRIBUTE_GROUP, XS_ANY_ATTRIBUTE, XS_SIMPLE_CONTENT, XS_ALL, XS_ATTRIBUTE, XS_GROUP, XS_COMPLEX_CONTENT};
				state6targets = new int[]{3, 3, 7, 5, 1, 4, 2, 3, 1, 3, 2};
				state7terms = new int[]{XS_ASSERT};
				state7targets = new int[]{7};
				stateTerms = new int[][]{state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms, state7terms};
				stateTargets = new int[][]{state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets, state7targets};
			}
		}
	}
}
