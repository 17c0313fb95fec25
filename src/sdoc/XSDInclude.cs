/*
 * Handles an include element: it resolves the required schemaLocation against the base URI and
 * exposes the included document's schema through getIncludedSchema. A document the compiler
 * already holds for this system id and the including schema's target namespace is reused.
 * Otherwise the document is read with this element passed as referrer, and then marked as read. A
 * resolution failure or an unlocatable document leaves an empty schema with no namespace. A
 * recursive include leaves the field null, and other read failures are reported and rethrown.
 */
using System;
using com.weldelia.config;
using com.weldelia.schema;
using IKVM.Attributes;
using java.io;
using javax.xml.transform;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.type;
using Object = java.lang.Object;
using Throwable = java.lang.Throwable;
using JavaLangStringBuilder = java.lang.StringBuilder;

namespace com.weldelia.sdoc
{
    public class XSDInclude : AnnotationParent
    {
        private PreparedSchema includedSchema;

        public XSDInclude()
        {
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void prepareAttributes()
        {
            AttributeCollection attributeCollection = getAttributeList();
            allowAttributes(attributeCollection, new string[2] { "id", "schemaLocation" });
            processId();
            string text = attributeCollection.getValue("", "schemaLocation");
            if (text == null)
            {
                // Without a location nothing is resolved, so includedSchema stays null.
                missingAttribute("schemaLocation");
            }
            else
            {
                SchemaCompiler schemaCompiler = getXSDSchema().getSchemaCompiler();
                Source streamSource;
                try
                {
                    streamSource = SchemaReader.getSource(getBaseURI(), text, schemaCompiler.getPipelineConfiguration(), null);
                }
                catch (SchemaException exception)
                {
                    // The locator is set to this element before reporting, so the error points at
                    // the include.
                    exception.setLocator(this);
                    error(exception);
                    includedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), "");
                    return;
                }
                string systemId = streamSource.getSystemId();
                // The existing-document lookup runs before the recursion check, which is the
                // reverse of XSDImport's order.
                XSDSchema existingSchemaDocument = schemaCompiler.getExistingSchemaDocument(systemId, getXSDSchema().getTargetNamespace());
                if (existingSchemaDocument != null)
                {
                    includedSchema = existingSchemaDocument.getSchema();
                }
                else if (schemaCompiler.isBeingRead(systemId))
                {
                    warning(new JavaLangStringBuilder().append("Module ").append(systemId).append(" includes itself recursively").toString());
                }
                else
                {
                    try
                    {
                        PipelineConfiguration pipelineConfiguration = getSchemaNodeFactory().getPipelineConfiguration();
                        schemaCompiler = getSchemaNodeFactory().getSchemaCompiler();
                        SchemaDocument schemaDocument = SchemaReader.read(streamSource, schemaCompiler, pipelineConfiguration, this);
                        XSDSchema xSDSchema = schemaDocument.getXSDSchema();
                        xSDSchema.setReferrer(this);
                        includedSchema = xSDSchema.getSchema();
                        // Records the system id with its compiled schema only after reading has
                        // succeeded.
                        schemaCompiler.markAsRead(systemId, xSDSchema);
                    }
                    catch (SchemaException exception2)
                    {
                        Exception ex = exception2.getException();
                        // Only an IOException cause is downgraded to a warning with an empty
                        // schema. Any other failure is reported and rethrown, leaving
                        // includedSchema unset.
                        if (ex is IOException)
                        {
                            warning(new JavaLangStringBuilder().append("Included schema document ").append(text).append(" cannot be located: ")
                                .append(Object.instancehelper_getClass(ex).getName())
                                .append(" (")
                                .append(Throwable.instancehelper_getMessage(ex))
                                .append(")")
                                .toString());
                            includedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), "");
                        }
                        else
                        {
                            error(new JavaLangStringBuilder().append("Failed to process included schema document ").append(text).toString());
                            throw;
                        }
                    }
                }
            }
        }

        public virtual PreparedSchema getIncludedSchema()
        {
            return includedSchema;
        }
    }
}
