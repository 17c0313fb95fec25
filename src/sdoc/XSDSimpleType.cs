using System;
using com.weldelia.schema;
namespace com.weldelia.sdoc
{
	/// <summary>* The xs:simpleType element in the XSD schema.
	/// </summary>
	public class XSDSimpleType : SchemaElement
	{
		/// <summary>* Get the SimpleTypeDefinition object built from this element
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the simple type is invalid
		/// </exception>
		public virtual SimpleTypeDefinition getSimpleTypeDefinition()
		{
			// Null until prepareAttributes has run, so callers must not ask for the definition
			// before attribute processing.
			return simpleTypeDef;
		}
		private SimpleTypeDefinition simpleTypeDef;
		internal bool foundRestriction;
		private bool isRedefinition;
		
		/// <summary>* The state table of the content model of this element
		/// </summary>
		private static int[][] stateTerms;
		private static int[][] stateTargets;
		private static int[] state0terms;
		private static int[] state0targets;
		private static int[] state1terms;
		private static int[] state1targets;
		private static int[] state2terms;
		private static int[] state2targets;
		static XSDSimpleType()
		{
			// The term numbers are element fingerprints. From the start state, 602, 622 or 614
			// lead to final state 1, and 578 leads to state 2, which then needs one of the same
			// three.
			state0terms = new int[]{602, 622, 614, 578};
			state0targets = new int[]{1, 1, 1, 2};
			// State 1 has no outgoing terms, so nothing may follow the single derivation child.
			state1terms = new int[0];
			state1targets = new int[0];
			state2terms = new int[]{602, 622, 614};
			state2targets = new int[]{1, 1, 1};
			stateTerms = new int[][]{state0terms, state1terms, state2terms};
			stateTargets = new int[][]{state0targets, state1targets, state2targets};
		}
		
		/// <summary> Create an xs:simpleType element
		/// </summary>
		public XSDSimpleType()
		{
			simpleTypeDef = null;
			foundRestriction = false;
		}
		
		/// <summary>* Process the attributes of this element
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the simpleType attribute is invalid
		/// </exception>
		public override void  prepareAttributes()
		{
			
			SingleNamespaceSchema schema = getSchema();
			// Decided here because postValidate branches on it. A type directly inside xs:redefine
			// may reuse an existing name.
			isRedefinition = getParent() is XSDRedefine;
			
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			if (isTopLevel())
			{
				// Top-level types may carry final and must be named. Local types may carry only
				// id.
				string[] permittedAtts0 = new string[]{"final", "id", "name"};
				allowAttributes(atts, permittedAtts0);
				requireAttribute(atts, "name");
			}
			else
			{
				string[] permittedAtts1 = new string[]{"id"};
				allowAttributes(atts, permittedAtts1);
			}
			
			string name = atts.getValue("", "name");
			
			// Created before any error can be reported, so later steps always have a definition to
			// work on, even for an invalid element.
			simpleTypeDef = new SimpleTypeDefinition(
				(com.weldelia.config.EnterpriseConfiguration) getConfiguration());
			simpleTypeDef.setLocator(this);
			
			
			processId();
			
			int typeCode, redefinedCode;
			if (name != null)
			{
				try
				{
					typeCode = getNameCode(name, 1);
				}
				catch (net.sf.saxon.type.SchemaException err)
				{
					// After reporting, a placeholder name lets processing continue and surface
					// further errors in the same pass.
					error(err.Message);
					name = "saxon-error-simpleType-name";
					typeCode = getNameCode(name, 1);
				}
				simpleTypeDef.setNameCode(typeCode);
				// Masking the name code down to its fingerprint lets the lookup ignore the prefix.
				redefinedCode = typeCode & net.sf.saxon.om.NamePool.FP_MASK;
				// Fingerprints of 1023 or below are treated as built-in types, so redeclaring one
				// of those does not count as a duplicate.
				if (!isRedefinition && schema.getSchemaType(redefinedCode) != null && redefinedCode > 1023)
				{
					// don't complain about this if it's a built-in type
					duplicate("type", name);
				}
			}
			else
			{
				// global anonymous type
				typeCode = allocateAnonymousTypeCode();
				simpleTypeDef.setNameCode(typeCode);
				// A type with no name is registered at once under an allocated anonymous code.
				// Named types are not added here.
				schema.addType(simpleTypeDef);
			}

			String finali = atts.getValue("", "final");

			if (finali == null)
			{
				// With no final attribute, the schema-level finalDefault applies.
				simpleTypeDef.setFinalProhibitions(getXSDSchema().getFinalDefault());
			}
			else
			{
				// Only restriction, list and union are accepted in the final value for a simple
				// type.
				redefinedCode = parseFinalOrBlock("final", finali, net.sf.saxon.type.SchemaType.DERIVATION_RESTRICTION | net.sf.saxon.type.SchemaType.DERIVATION_LIST | net.sf.saxon.type.SchemaType.DERIVATION_UNION);
				simpleTypeDef.setFinalProhibitions(redefinedCode);
			}
		}
		
		/// <summary>* Check that the content model of this element conforms to
		/// the XSD rules.
		/// </summary>
		/// <param name="compiler">the schema compiler
		/// </param>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the content model violates any constraints
		/// </exception>
		public override void  validate(SchemaCompiler compiler)
		{
			
			checkContentModel(stateTerms, stateTargets);
			
			// now add any inference about the method of derivation to the facet chain
			
			net.sf.saxon.om.AxisIterator children = iterateAxis(net.sf.saxon.om.Axis.CHILD);
			// Each child found overwrites the derivation method. The content model allows only
			// one, so the last one seen is the only one.
			while (true)
			{
				net.sf.saxon.om.NodeInfo next = (net.sf.saxon.om.NodeInfo) children.next();
				if (next == null)
				{
					break;
				}
				int op = next.getFingerprint();
				if (op == 602)
				{
					simpleTypeDef.setDerivationMethod(net.sf.saxon.type.SchemaType.DERIVATION_LIST);
				}
				else if (op == 614)
				{
					foundRestriction = true;
					simpleTypeDef.setDerivationMethod(net.sf.saxon.type.SchemaType.DERIVATION_RESTRICTION);
				}
				else if (op == 622)
				{
					simpleTypeDef.setDerivationMethod(net.sf.saxon.type.SchemaType.DERIVATION_UNION);
				}
			}
		}
		
		/// <summary>* Determine whether a state of the content model is a final state
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			// Only state 1 is final, so an empty element, or one holding only the child reached by
			// 578, fails the content model.
			return state == 1;
		}
		
		/// <summary>* Check the simple type against the rest of the schema, including redefinition rules
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the simple type is invalid
		/// </exception>
		public override void  postValidate(SchemaCompiler compiler)
		{
			
			if (isRedefinition)
			{
				
				SingleNamespaceSchema redefinedSchema = ((XSDRedefine) getParent()).getExternalSchema();
				
				SingleNamespaceSchema baseSchema = ((XSDRedefine) getParent()).getRedefinedSchema();
				
				if (redefinedSchema == null || baseSchema == null)
				{
					// Either schema being null means xs:redefine has already reported a failure,
					// so reporting again would duplicate it.
					return; // error already reported
				}
				if (!foundRestriction)
				{
					error("A redefined simple type must be a restriction");
					return;
				}
				// A redefinition must restrict the type of the same name, so its base fingerprint
				// has to equal its own.
				if (simpleTypeDef.getBaseTypeFingerprint() != simpleTypeDef.getFingerprint())
				{
					error("A redefined simple type must be based on the type with the same name");
					return;
				}
				
				// Extract the simple type being redefined from the original schema
				net.sf.saxon.type.SimpleType baseType = redefinedSchema.getSimpleType(simpleTypeDef.getFingerprint());
				if (baseType == null)
				{
					error("Cannot redefine the simple type " + simpleTypeDef.getDescription() + " because it is not present in the redefined schema");
					return;
				}
				if (!(baseType is UserSimpleType))
				{
					error("Cannot redefine a built-in simple type (" + simpleTypeDef.getDescription() + ')');
					return;
				}
				
				// Mark this schema as one that redefines the original type, allow its
				// derived types to recognize the new type
				simpleTypeDef.setRedefinitionLevel(((net.sf.saxon.type.SchemaComponent) baseType).getRedefinitionLevel() + 1);
				
				UserSimpleType originalType = (UserSimpleType) baseType;
				
				// We want to use the new type instead of the old type within the definitions
				// in the redefined schema. This is done by renaming the old type, for example if
				// it is called "X" rename it to "X_1234", and renaming the redefined type with the
				// original name. If the redefined schema had chameleon include, then we rename the
				// original type in its target namespace, e.g. "{target-of-original-schema}X_1234".
				
				// Rename the original type
				string targetNamespace = getXSDSchema().getTargetNamespace();
				net.sf.saxon.om.NamePool pool = getNamePool();
				string baseName = pool.getLocalName(
					simpleTypeDef.getFingerprint());
				string targetPrefix = pool.getPrefix(
					simpleTypeDef.getNameCode());
				// The hash code makes the renamed local name distinct per definition object, for
				// example "X" becomes "X_1234". It is not guaranteed unique.
				string newName = baseName + '_' + simpleTypeDef.GetHashCode();
				int newNameCode = pool.allocate(targetPrefix, targetNamespace, newName);
				originalType.setNameCode(newNameCode);
				
				// Make the definition of the redefined type refer to the original type by its new name
				TypeReference ref_Renamed = new TypeReference(newNameCode & net.sf.saxon.om.NamePool.FP_MASK, simpleTypeDef.getConfiguration(), this);
				simpleTypeDef.setBaseTypeReference(ref_Renamed);
				
				// The original type is added under its new name first, and then the new definition
				// under the original name. This lets types in the base schema that refer to the
				// name pick up the redefinition.
				baseSchema.addType(originalType);

				baseSchema.addType(simpleTypeDef);
			}
			else
			{
				// if this is not a redefinition, we might still have the case of a simpleType
				// restriction that is directly recursive. For example:
				/* <xsd:simpleType name="Base64Binary">
				<xsd:restriction base="Base64Binary">
				<xsd:maxLength value="262144"/>
				</xsd:restriction>
				</xsd:simpleType>
				*/
				// All this is illegal, so it is reported here.
				
				
				int thisType = simpleTypeDef.getFingerprint();
				// -1 stands for an unnamed type, which cannot refer to itself by name.
				if (thisType != - 1 && thisType == simpleTypeDef.getBaseTypeFingerprint())
				{
					error("A simple type must not be based on itself");
				}
			}
		}
	}
}
