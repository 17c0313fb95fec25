/*
 * Handles an xs:include element. It resolves schemaLocation against the base URI and reuses a
 * document already read for the including schema's target namespace. It refuses recursive
 * includes; otherwise it reads the document with this element as referrer and records it with the
 * compiler. The outcome is kept in includedSchema for getIncludedSchema. On a location or I/O
 * failure it is an empty no-namespace placeholder.
 */
using System;

namespace com.weldelia.ee.schema.sdoc {
	using IKVM.Attributes;
	using java.io;
	using javax.xml.transform;
	using net.sf.saxon.@event;
	using net.sf.saxon.om;
	using net.sf.saxon.type;
	using com.weldelia.config;

	public class XSDInclude : AnnotationParent
	{
		/// <summary>
		/// Stays null when schemaLocation is missing, the source resolves to null, or the include
		/// is recursive.
		/// </summary>
		private PreparedSchema includedSchema;

		[LineNumberTable(new byte[] { 159, 167, 104 })]
		public XSDInclude()
		{
		}

		public virtual PreparedSchema getIncludedSchema()
		{
			return this.includedSchema;
		}

		[LineNumberTable(new byte[]
		{
			159, 178, 103, 119, 168, 134, 113, 99, 107, 161,
			204, byte.MaxValue, 10, 70, 226, 59, 98, 104, 104, 123,
			129, 103, 122, 100, 109, 225, 69, 111, 127, 17,
			193, 109, 109, 110, 105, 104, 109, byte.MaxValue, 4, 78,
			229, 51, 98, 105, 204, 127, 3, 63, 21, 133,
			157, 127, 1, 232, 69
		})]
		public override void prepareAttributes()
		{
			AttributeCollection als = this.getAttributeList();
			string[] allowed = new string[] { "id", "schemaLocation" };
			this.allowAttributes(als, allowed);
			this.processId();
			string systemId = als.getValue("", "schemaLocation");
			if (systemId == null)
			{
				// schemaLocation is mandatory here, whereas xs:import can do without it.
				this.missingAttribute("schemaLocation");
				return;
			}
			SchemaCompiler sc = this.getXSDSchema().getSchemaCompiler();
			Source source;
			try
			{
				source = SchemaReader.getSource(this.getBaseURI(), systemId, sc.getPipelineConfiguration(), null);
			}
			catch (SchemaException err)
			{
				// The error is tied to this element's location before it is reported, and a
				// placeholder schema stands in for the include.
				err.setLocator(this);
				this.error(err);
				this.includedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)this.getConfiguration(), "");
				return;
			}
			if (source != null)
			{
				// The lookup uses the system ID together with the including schema's target
				// namespace.
				XSDSchema existing = sc.getExistingSchemaDocument(source.getSystemId(), this.getXSDSchema().getTargetNamespace());
				if (existing != null)
				{
					this.includedSchema = existing.getSchema();
					return;
				}
				// This check runs after the cache lookup, so a finished document is reused before
				// a cycle is suspected. A cycle is only a warning.
				if (sc.isBeingRead(source.getSystemId()))
				{
					this.warning("Module " + source.getSystemId() + " includes itself recursively");
					return;
				}
				try
				{
					PipelineConfiguration pipe = this.getSchemaNodeFactory().getPipelineConfiguration();
					SchemaCompiler nodeCompiler = this.getSchemaNodeFactory().getSchemaCompiler();
					SchemaDocument sdoc = SchemaReader.read(source, nodeCompiler, pipe, this);
					XSDSchema doc = sdoc.getXSDSchema();
					doc.setReferrer(this);
					this.includedSchema = doc.getSchema();
					// The document is recorded with the compiler only after a successful read; if
					// the read fails, nothing is recorded.
					sc.markAsRead(source.getSystemId(), doc);
				}
				catch (SchemaException exc)
				{
					Exception cause = exc.getException();
					// An unreachable document is only a warning and gets a placeholder schema. Any
					// other failure is reported and then rethrown to the caller.
					if (cause is IOException)
					{
						this.warning(string.Concat(new object[]
						{
							"Included schema document ",
							systemId,
							" cannot be located: ",
							java.lang.Object.instancehelper_getClass(cause).getName(),
							" (",
							java.lang.Throwable.instancehelper_getMessage(cause),
							")"
						}));
						this.includedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)this.getConfiguration(), "");
					}
					else
					{
						this.error("Failed to process included schema document " + systemId);
						throw exc;
					}
				}
			}
		}
	}
}
