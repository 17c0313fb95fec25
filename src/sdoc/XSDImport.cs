/*
 * Handles an import element of a schema document. It resolves the namespace and location, then
 * reuses a schema the compiler already holds, builds the XML namespace schema, reads and compiles
 * the referenced document, or falls back to an empty schema for the namespace. The result is kept
 * for getImportedSchema. It stays null when there is nothing to import, when the document is
 * already being read, or when the configuration's namespace status is anything other than 1. A
 * compiled document with errors makes prepareAttributes throw. A valid one is checked against the
 * namespace attribute and the importing schema's target namespace, then registered with the
 * configuration.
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
using String = java.lang.String;
using Object = java.lang.Object;
using Throwable = java.lang.Throwable;
using StringBuilder = java.lang.StringBuilder;

namespace com.weldelia.sdoc
{
    public class XSDImport : AnnotationParent
    {
        private PreparedSchema importedSchema;

        public XSDImport()
        {
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void prepareAttributes()
        {
            AttributeCollection attributeCollection = getAttributeList();
            allowAttributes(attributeCollection, new string[3]
                {
                    "id",
                    "namespace",
                    "schemaLocation"
                });
            processId();
            string text = attributeCollection.getValue("", "schemaLocation");
            string text2 = attributeCollection.getValue("", "namespace");
            // With neither attribute there is nothing to locate, so importedSchema stays null.
            if (text == null && text2 == null)
            {
                return;
            }
            XSDSchema xSDSchema = getXSDSchema();
            EnterpriseConfiguration enterpriseConfiguration = (EnterpriseConfiguration)getConfiguration();
            SchemaCompiler schemaCompiler = xSDSchema.getSchemaCompiler();
            if (text2 == null)
            {
                // An absent namespace counts as the empty string, here and in getTargetNamespace,
                // so the comparisons below never see null.
                text2 = "";
            }
            string baseURI = getBaseURI();
            Source streamSource = null;
            if (text != null)
            {
                // Unlike XSDInclude, this does not catch a SchemaException from resolving the
                // location, so one propagates out of prepareAttributes.
                streamSource = SchemaReader.getSource(baseURI, text, schemaCompiler.getPipelineConfiguration(), text2);
            }
            // Importing the schema's own target namespace is reported as an error, and nothing is
            // imported.
            if (String.instancehelper_equals(text2, xSDSchema.getTargetNamespace()))
            {
                error(new StringBuilder().append("The 'namespace' attribute in the 'import' element").append(" cannot be the same as the 'targetNamespace' of the containing schema").toString());
            }
            else
            {
                // A system id that is still being read is already in progress further up the chain
                // of reads. Returning here avoids reading it again and leaves importedSchema null.
                if (streamSource != null && schemaCompiler.isBeingRead(streamSource.getSystemId()))
                {
                    return;
                }
                // Reuse a document already compiled under this system id and namespace, without
                // reading or compiling it again.
                if (streamSource != null)
                {
                    XSDSchema existingSchemaDocument = schemaCompiler.getExistingSchemaDocument(streamSource.getSystemId(), text2);
                    if (existingSchemaDocument != null)
                    {
                        importedSchema = existingSchemaDocument.getSchema();
                        return;
                    }
                }
                // Status 2 ends the import with no schema and status 1 goes on. Any other value
                // passes through both checks and leaves importedSchema null.
                int namespaceStatus = enterpriseConfiguration.getNamespaceStatus(text2);
                if (namespaceStatus == 2)
                {
                    return;
                }
                if (namespaceStatus == 1)
                {
                    if (text == null)
                    {
                        // Without a location, only the XML namespace gets a built-in schema, which
                        // is registered at once. Any other namespace gets a warning and an empty
                        // schema that is not added to the configuration.
                        if (String.instancehelper_equals(text2, "http://www.w3.org/XML/1998/namespace"))
                        {
                            importedSchema = XMLNamespaceSchema.buildSchema(enterpriseConfiguration);
                            enterpriseConfiguration.addSchema(importedSchema);
                            return;
                        }
                        warning(new StringBuilder().append("Cannot locate a schema for namespace ").append(text2).toString());
                        importedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), text2);
                    }
                    else
                    {
                        SchemaDocument schemaDocument;
                        int errorCount;
                        try
                        {
                            PipelineConfiguration pipelineConfiguration = getSchemaNodeFactory().getPipelineConfiguration();
                            // Reading uses the node factory's compiler and pipeline configuration,
                            // which replace the compiler taken from the containing schema.
                            schemaCompiler = getSchemaNodeFactory().getSchemaCompiler();
                            schemaDocument = SchemaReader.read(streamSource, schemaCompiler, pipelineConfiguration, null);
                            XSDSchema xSDSchema2 = schemaDocument.getXSDSchema();
                            errorCount = schemaDocument.getXSDSchema().getErrorCount();
                            importedSchema = xSDSchema2.getSchema();
                        }
                        catch (SchemaException ex2)
                        {
                            Exception ex3 = ex2.getException();
                            // A document that cannot be located only warns, and any other failure
                            // is an error. Both cases leave an empty schema for the namespace in
                            // importedSchema and stop.
                            if (ex3 is IOException)
                            {
                                warning(new StringBuilder().append("Imported schema document ").append(text).append(" cannot be located: ")
                                    .append(Object.instancehelper_getClass(ex3).getName())
                                    .append(" (")
                                    .append(Throwable.instancehelper_getMessage(ex3))
                                    .append(")")
                                    .toString());
                            }
                            else
                            {
                                error(new StringBuilder().append("Failed to process imported schema document: ").append(Throwable.instancehelper_getMessage(ex2)).toString());
                            }
                            importedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), text2);
                            return;
                        }
                        bool flag = errorCount == 0;
                        // The namespace is removed from the configuration before the error count
                        // is checked, so the removal happens even for an invalid document.
                        // importedSchema was already set above, so it keeps the compiled schema
                        // when the exception is thrown.
                        enterpriseConfiguration.removeSchema(text2);
                        if (!flag)
                        {
                            string text3 = "Imported schema is invalid";
                            throw new SchemaException(text3);
                        }
                        // Both namespace checks only report. For example, with namespace 'urn:a'
                        // and an imported targetNamespace of 'urn:b', the second error is raised
                        // and the schema is still added below.
                        string text4 = schemaDocument.getTargetNamespace();
                        if (String.instancehelper_equals(xSDSchema.getTargetNamespace(), text4))
                        {
                            error("The targetNamespace of the imported schema must not be the same as the targetNamespace of the importing schema");
                        }
                        if (!String.instancehelper_equals(text2, text4))
                        {
                            error("The namespace attribute in xs:import differs from the targetNamespace of the imported schema");
                        }
                        try
                        {
                            enterpriseConfiguration.addSchema(importedSchema);
                        }
                        catch (TransformerConfigurationException exception2)
                        {
                            // A TransformerConfigurationException from addSchema is rethrown as an
                            // AssertionError rather than as a SchemaException.
                            throw new java.lang.AssertionError(exception2);
                        }
                    }
                }
            }
        }

        public virtual string getTargetNamespace()
        {
            // Reads the attribute again instead of reusing the value from prepareAttributes, with
            // the same empty-string default.
            string text = getAttributeList().getValue("", "namespace");
            if (text == null)
            {
                return "";
            }
            return text;
        }

        public virtual PreparedSchema getImportedSchema()
        {
            return importedSchema;
        }
    }
}
