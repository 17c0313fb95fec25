/*
 * Collects the member types of a union simple type from two sources: whitespace-separated names in
 * the memberTypes attribute, resolved in prepareAttributes, and inline simple type children, added
 * in postValidate. numberOfMemberTypes is shared between passes. prepareAttributes counts resolved
 * names and validate counts inline children, so validate's at-least-one check sees both only if
 * prepareAttributes ran first. Both passes write to the enclosing definition, which
 * prepareAttributes also marks with the derivation method name union.
 */
using com.weldelia.ee.schema;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
namespace com.weldelia.ee.schema.sdoc
{
	public class XSDUnion : SchemaElement
	{
		private SimpleTypeDefinition typeDefinition;

		/// <summary>
		/// Counts members from both sources and is checked against zero at the end of validate.
		/// </summary>
		private int numberOfMemberTypes;

		public XSDUnion()
		{
			numberOfMemberTypes = 0;
		}

		/// <summary>
		/// Null or empty input adds nothing. Tokens are split on space, tab, newline and carriage
		/// return, so "a  b" gives two tokens and a count of 2. A token that fails to resolve
		/// reports an error and abandons the remaining tokens.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			77, 107, 129, 109, 107, 167, 219, 226, 61, 98,
			109, 129, 144, 114, 159, 16, 223, 1, 111, 159,
			13, 191, 11, 116, 109, 110, 101
		})]
		private void processMemberTypes(string memberTypesList)
		{
			if (memberTypesList == null || memberTypesList.Length == 0)
			{
				return;
			}
			StringTokenizer stringTokenizer = new StringTokenizer(memberTypesList, " \t\n\r", false);
			while (stringTokenizer.hasMoreTokens())
			{
				string text = stringTokenizer.nextToken();
				int fingerprint;
				try
				{
					fingerprint = getFingerprint(text, 0);
				}
				catch (SchemaException ex)
				{
					error(ex.getMessage());
					return;
				}
				// The switch only issues diagnostics based on the configured XSD version. 573 and
				// 630 to 632 warn at version 10 and raise an error otherwise, while 633 and 634
				// warn only at version 10. None of the cases skips adding the reference below.
				switch (fingerprint)
				{
				case 573:
				case 630:
				case 631:
				case 632:
					if (getConfiguration().getXsdVersion() == 10)
					{
						warning(new StringBuilder().append("In XSD 1.1, type ").append(text).append(" cannot be used as a member type of a union")
							.ToString());
					}
					else
					{
						error(new StringBuilder().append("In XSD 1.1, type ").append(text).append(" cannot be used as a member type of a union")
							.ToString());
					}
					break;
				case 633:
				case 634:
					if (getConfiguration().getXsdVersion() == 10)
					{
						warning(new StringBuilder().append("Type ").append(text).append(" is recognized by Saxon but is not interoperable").ToString());
					}
					break;
				}
				TypeReference typeReference = new TypeReference(fingerprint, typeDefinition.getConfiguration(), this);
				typeDefinition.addMemberType(typeReference);
				numberOfMemberTypes++;
			}
		}

		/// <summary>
		/// typeDefinition must be set before processMemberTypes, which dereferences it.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 189, 140, 103, 119, 168, 134, 144, 113, 137
		})]
		public override void prepareAttributes()
		{
			typeDefinition = getContainingSimpleType();
			AttributeCollection attributeList = getAttributeList();
			allowAttributes(attributeList, "id", "memberTypes");
			processId();
			typeDefinition.setDerivationMethodName("union");
			string value = attributeList.getValue("", "memberTypes");
			processMemberTypes(value);
		}

		/// <summary>
		/// At most one annotation is allowed, and it must precede any simple type child. Any other
		/// child is illegal. Each inline simple type adds to the member count, so an empty
		/// memberTypes with one inline type passes.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			21, 98, 98, 136, 114, 136, 105, 99, 139, 99,
			139, 100, 105, 98, 144, 135, 101, 104, 103, 138
		})]
		public override void validate(SchemaCompiler compiler)
		{
			bool hasAnnotation = false;
			bool hasSimpleType = false;
			AxisIterator axisIterator = iterateAxis(3);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl)axisIterator.next()) != null)
			{
				switch (nodeImpl.getFingerprint())
				{
				case StandardNames.XS_ANNOTATION:
					if (hasAnnotation)
					{
						duplicateElement("annotation");
					}
					if (hasSimpleType)
					{
						mustBeFirstElement("annotation");
					}
					hasAnnotation = true;
					break;
				case StandardNames.XS_SIMPLE_TYPE:
					hasSimpleType = true;
					numberOfMemberTypes++;
					break;
				default:
					illegalElement(nodeImpl);
					break;
				}
			}
			if (numberOfMemberTypes == 0)
			{
				string message = "A union type must have at least one member type";
				error(message);
			}
		}

		/// <summary>
		/// Each inline member's reference gets its definition as target at once. Its owning element
		/// is the child element, whereas the attribute path passes this.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			56, 136, 111, 109, 108, 113, 116, 104, 109, 165
		})]
		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator axisIterator = iterateAxis(3);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl)axisIterator.next()) != null)
			{
				if (nodeImpl.getFingerprint() != StandardNames.XS_SIMPLE_TYPE)
				{
					continue;
				}
				SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)nodeImpl).getSimpleTypeDefinition();
				int fingerprint = ((XSDSimpleType)nodeImpl).getSimpleTypeDefinition().getFingerprint();
				TypeReference typeReference = new TypeReference(fingerprint, compiler.getConfiguration(), (SchemaElement)nodeImpl);
				typeReference.setTarget(simpleTypeDefinition);
				typeDefinition.addMemberType(typeReference);
			}
		}
	}
}
