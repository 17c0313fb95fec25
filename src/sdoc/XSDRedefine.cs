/*
 * Handles a redefine element. prepareAttributes loads the document named by the required
 * schemaLocation into externalSchema. It refuses recursion and documents already loaded elsewhere,
 * and on an I/O failure warns and continues with an empty schema. validate rejects duplicate
 * redefinitions among the child elements and copies the external schema into a new
 * redefinedSchema. postValidate merges that copy into the owning schema, so each step depends on
 * the field set by the one before it and skips its work when that field is null.
 */
using IKVM.Attributes;
using ikvm.@internal;
using java.io;
using java.lang;
using java.lang.reflect;
using java.net;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.sdoc
{
	public class XSDRedefine : SchemaElement
	{
		/// <summary>
		/// Null when prepareAttributes returned early after reporting recursion or an
		/// already-loaded document.
		/// </summary>
		private com.weldelia.schema.SingleNamespaceSchema externalSchema;

		/// <summary>
		/// Filled by validate; when it stays null, postValidate does nothing.
		/// </summary>
		private com.weldelia.schema.SingleNamespaceSchema redefinedSchema;

		[LineNumberTable(new byte[] { 159, 164, 102 })]
		public XSDRedefine()
		{
		}

		public virtual com.weldelia.schema.SingleNamespaceSchema getExternalSchema()
		{
			return externalSchema;
		}

		public virtual com.weldelia.schema.SingleNamespaceSchema getRedefinedSchema()
		{
			return redefinedSchema;
		}

		[LineNumberTable(new byte[]
	{
		159, 174, 103, 119, 168, 166, 113, 102, 107, 176,
		103, 141, 141, 236, 72, 115, 127, 17, 129, 120,
		107, 193, 109, 110, byte.MaxValue, 19, 75, 229, 54, 98,
		105, 108, 127, 1, 223, 1, 168
	})]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void prepareAttributes()
		{
			var attributeList = getAttributeList();
			var att = new string[2] { "id", "schemaLocation" };
			allowAttributes(attributeList, att);
			processId();
			// A missing schemaLocation is reported and then aborts with a SchemaException, because
			// nothing can be loaded without it.
			var valueByFingerprint = attributeList.getValue("", "schemaLocation");
			if (valueByFingerprint == null)
			{
				missingAttribute("schemaLocation");
				throw new SchemaException("Processing abandoned");
			}
			var baseURI = getBaseURI();
			var pipelineConfiguration = getSchemaNodeFactory().getPipelineConfiguration();
			var schemaCompiler = getXSDSchema().getSchemaCompiler();
			var source = SchemaReader.getSource(baseURI, valueByFingerprint, pipelineConfiguration, null);
			// Reading a document that is already being read is reported as recursive
			// self-inclusion, and the method returns without loading it.
			if (schemaCompiler.isBeingRead(source.getSystemId()))
			{
				error("The schema document " + source.getSystemId() + " includes or redefines itself recursively");
				return;
			}
			// A document already known under this location and target namespace is rejected rather
			// than read a second time.
			if (schemaCompiler.getExistingSchemaDocument(valueByFingerprint, getXSDSchema().getTargetNamespace()) != null)
			{
				error("Saxon can't handle redefinition of a schema document that has already been loaded by a different route");
				return;
			}
			try
			{
				var schemaCompiler2 = getSchemaNodeFactory().getSchemaCompiler();
				var schemaDocument = SchemaReader.read(source, schemaCompiler2, pipelineConfiguration, this);
				externalSchema = schemaDocument.getXSDSchema().getSchema();
			}
			catch (SchemaException ex)
			{
				var exception = ex.getException();
				// Errors whose cause is not an IOException propagate; an unreadable location only
				// produces a warning.
				if (!(exception is IOException))
				{
					throw;
				}
				warning("Failed to locate redefined schema document " + valueByFingerprint);
				// With an empty schema in place, the later steps run normally instead of stopping
				// at a null field.
				externalSchema = new com.weldelia.schema.SingleNamespaceSchema((com.weldelia.config.EnterpriseConfiguration)getConfiguration(), "");
			}
		}

		[LineNumberTable(new byte[]
	{
		61, 107, 129, 107, 107, 107, 155, 137, 110, 103,
		133, 105, 159, 47, 165, 106, 116, 240, 70, 106,
		116, 240, 69, 106, 116, 240, 69, 168, 101, 159, 2,
		114
	})]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			if (externalSchema == null)
			{
				return;
			}
			// One set per error message; a name that add() has already seen is reported, while
			// children lacking a name attribute are skipped.
			HashSet hashSet = new HashSet();
			HashSet hashSet2 = new HashSet();
			var hashSet3 = new HashSet();
			var fingerprint = getNamePool().allocate("", "", "name");
			var axisIterator = iterateAxis(3);
			while (true)
			{
				NodeInfo nodeInfo = (NodeInfo)axisIterator.next();
				if (nodeInfo == null)
				{
					break;
				}
				var fingerprint2 = nodeInfo.getFingerprint();
				// One listed fingerprint needs no check, the others pick a set, and anything else
				// is reported by illegalElement.
				switch (fingerprint2)
				{
					case 578:
						break;
					case 585:
					{
						var attributeValue = nodeInfo.getAttributeValue(fingerprint);
						if (attributeValue != null && !hashSet2.add(attributeValue))
						{
							error("Attempting to redefine the same attribute group more than once");
						}
						break;
					}
					case 588:
					case 619:
					{
						var attributeValue = nodeInfo.getAttributeValue(fingerprint);
						if (attributeValue != null && !hashSet.add(attributeValue))
						{
							error("Attempting to redefine the same type more than once");
						}
						break;
					}
					case 596:
					{
						var attributeValue = nodeInfo.getAttributeValue(fingerprint);
						if (attributeValue != null && !hashSet3.add(attributeValue))
						{
							error("Attempting to redefine the same named model group more than once");
						}
						break;
					}
					default:
						illegalElement(nodeInfo);
						break;
				}
			}
			// A fresh schema with the external schema's configuration and target namespace
			// receives a copy of the external schema.
			redefinedSchema = new com.weldelia.schema.SingleNamespaceSchema(((com.weldelia.schema.PreparedSchema)externalSchema).getConfiguration(), externalSchema.getTargetNamespace());
			externalSchema.copyTo(redefinedSchema, compiler);
		}

		[LineNumberTable(new byte[] { 118, 107, 146 })]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void postValidate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// Copies the redefined components into the schema that owns this element.
			if (redefinedSchema != null)
			{
				redefinedSchema.copyTo(getSchema(), compiler);
			}
		}
	}
}
