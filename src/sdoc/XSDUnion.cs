/*
 * Builds a union simple type from a union element. prepareAttributes marks the containing simple
 * type as derived by union and adds one member reference per name in memberTypes. validate checks
 * the children and requires at least one member overall, and postValidate adds a reference for
 * each inline simpleType child. numberOfMemberTypes is shared by both counting steps, so named and
 * inline members together satisfy the one-member rule.
 */
namespace com.weldelia.sdoc
{
	using global::com.weldelia.schema;
	using global::java.util;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.type;

	public class XSDUnion : SchemaElement
	{
		/// <summary>
		/// Counts member types from both the attribute and inline children; e.g. memberTypes="a b"
		/// plus one inline 619 child gives 3.
		/// </summary>
		private int numberOfMemberTypes;

		private SimpleTypeDefinition typeDefinition;

		public XSDUnion()
		{
			numberOfMemberTypes = 0;
		}

		/// <summary>
		/// Needs typeDefinition, so it must run after getContainingSimpleType in prepareAttributes.
		/// </summary>
		private void processMemberTypes(string value)
		{
			if (value == null || value.Length == 0)
			{
				return;
			}
			// Splits on space, tab, newline and carriage return and drops the delimiters; null or
			// empty input has already returned with no members added.
			StringTokenizer stringTokenizer = new StringTokenizer(value, " \t\n\r", false);
			while (stringTokenizer.hasMoreTokens())
			{
				string text = stringTokenizer.nextToken();
				int fingerprint;
				try
				{
					fingerprint = getFingerprint(text, false);
				}
				catch (SchemaException ex)
				{
					// The first unresolvable name is reported and ends the loop, so later names
					// are neither added nor counted.
					error(ex.getMessage());
					return;
				}
				// Uses the same fingerprint checks as for a base type; after the warning or error
				// the member is still added and counted.
				if (fingerprint == 634 || fingerprint == 633)
				{
					warning("Type " + text + " is recognized by Saxon but is not interoperable");
				}
				else if (fingerprint == 632 || fingerprint == 630)
				{
					error("Type " + text + " cannot be used as a member type");
				}
				TypeReference typeReference = new TypeReference(fingerprint, typeDefinition.getConfiguration(), this);
				typeDefinition.addMemberType(typeReference);
				numberOfMemberTypes++;
			}
		}

		public override void prepareAttributes()
		{
			typeDefinition = getContainingSimpleType();
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[2];
			allowed[0] = "id";
			allowed[1] = "memberTypes";
			allowAttributes(attributeList, allowed);
			processId();
			typeDefinition.setDerivationMethodName("union");
			string value = attributeList.getValue("", "memberTypes");
			processMemberTypes(value);
		}

		public override void validate(SchemaCompiler compiler)
		{
			bool foundAnnotation = false;
			bool foundSimpleType = false;
			AxisIterator children = iterateAxis(Axis.CHILD);
			while (true)
			{
				NodeInfo nodeInfo = (NodeInfo)children.next();
				if (nodeInfo == null)
				{
					break;
				}
				int fingerprint = nodeInfo.getFingerprint();
				// 578 may appear once, and only before any 619 child; any other child is reported
				// as illegal.
				if (fingerprint == 578)
				{
					if (foundAnnotation)
					{
						duplicateElement("annotation");
					}
					if (foundSimpleType)
					{
						mustBeFirstElement("annotation");
					}
					foundAnnotation = true;
				}
				else if (fingerprint == 619)
				{
					foundSimpleType = true;
					this.numberOfMemberTypes++;
				}
				else
				{
					illegalElement(nodeInfo);
				}
			}
			// Zero here means no name from memberTypes was added and there is no inline 619 child.
			if (this.numberOfMemberTypes == 0)
			{
				string text = "A union type must have at least one member type";
				error(text);
			}
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator axisIterator = iterateAxis(Axis.CHILD);
			while (true)
			{
				NodeInfo nodeInfo = (NodeInfo)axisIterator.next();
				if (nodeInfo == null)
				{
					break;
				}
				if (nodeInfo.getFingerprint() == 619)
				{
					SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)nodeInfo).getSimpleTypeDefinition();
					int fingerprint = ((XSDSimpleType)nodeInfo).getSimpleTypeDefinition().getFingerprint();
					// The reference takes the inline type's fingerprint and is pointed at its
					// definition through setTarget, then appended to the same member list that
					// processMemberTypes fills.
					TypeReference typeReference = new TypeReference(fingerprint, compiler.getConfiguration(), (SchemaElement)nodeInfo);
					typeReference.setTarget(simpleTypeDefinition);
					this.typeDefinition.addMemberType(typeReference);
				}
			}
		}
	}
}
