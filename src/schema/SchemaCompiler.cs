using System;
using System.Collections;
using System.Collections.Generic;
using com.weldelia.config;
using com.weldelia.schema.sdoc;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using javax.xml.transform;
using ISchemaCompiler = net.sf.saxon.type.ISchemaCompiler;
using GlobalParam = net.sf.saxon.expr.instruct.GlobalParam;


namespace com.weldelia.schema {
/**
  * SchemaCompiler implements the ISchemaCompiler interface. It embodies the
  * process of loading XSD schema documents and preparing them as a compiled schema.
  *
  * <p>Schema documents may be validated as soon as they are read, or validation may be
  * deferred until the complete schema has been assembled.</p>
  */
public class SchemaCompiler : net.sf.saxon.type.ISchemaCompiler {

    /*@NotNull*/
    private EnterpriseConfiguration config;

    /*@NotNull*/
    private PreparedSchema preparedSchema;

    /*@NotNull*/
    private int[] occurrenceLimits;

    /*@Nullable*/
    private SchemaURIResolver schemaURIResolver;

    /*@Nullable*/
    private ErrorListener listener;

    private int errorCount = 0;

    private Hashtable identityConstraintsAwaitingTypeChecking = null;

    private int xsdlVersion = 10;

    private bool deferValidation;

    /*@NotNull*/
    private Hashtable documentsAlreadyRead = new Hashtable(10);
        // the key is a string built from systemId+"##"+targetNamespace; the value is the schema document

    /*@NotNull*/
    private HashSet<String> documentsBeingRead = new HashSet<String>();
        // holds the systemIds

    private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

    private SchemaDocumentTransformer chameleonTransformer = null;
    private SchemaDocumentTransformer overrideTransformer = null;

    /*@NotNull*/
    public ErrorListener getErrorListener() {
        // A StandardErrorListener is created lazily when none was supplied by the configuration or
        // set later. Once created it is kept for later calls.
        if (listener == null) {
            listener = new StandardErrorListener();
            ((StandardErrorListener)listener).setErrorOutput(config.getStandardErrorOutput());
        }
        return listener;
    }


    public void error(/*@Nullable*/ String message, SourceLocator locator)
    //throws SchemaException 
    {
        ErrorListener el = getErrorListener();
        SchemaException reason = new SchemaException(message, locator);
        // getErrorListener never returns null, so this fallback is never taken.
        if (el == null) {
            el = config.getErrorListener();
        }
        // The error is counted before it is reported, so the count includes an error whose
        // listener throws.
        errorCount++;
        try {
            // Listener exceptions are always rethrown as SchemaException, wrapping them if needed,
            // so a listener can stop compilation by throwing from fatalError.
            el.fatalError(reason);
        } catch (TransformerException err) {
            if (err is SchemaException) {
                throw (SchemaException)err;
            }
            throw new SchemaException(err);
        }
    }


    public void typeCheckIdentityConstraints()
    //throws SchemaException 
    {
		// The table is cleared only after every entry has passed its type check. If one check
		// throws, the whole table remains and later entries are not checked.
		if (identityConstraintsAwaitingTypeChecking != null) {
		    foreach (DictionaryEntry entry in identityConstraintsAwaitingTypeChecking) {
					IdentityConstraint ic = ((IdentityConstraintReference)entry.Key).getTarget();
					SchemaType contextType = (SchemaType)entry.Value;
		        try {			        
		            ic.typeCheck(this, contextType);
		        } catch (XPathException err) {
		            throw new SchemaException(err);
		        }
		    }
		    identityConstraintsAwaitingTypeChecking = null;
		}
    }


    /*@NotNull*/
    public NamePool getNamePool() {
        return config.getNamePool();
    }



    /**
     * Create a Schema Builder and initialize variables
     *
     * @param config the Saxon Configuration
     */

    public SchemaCompiler(EnterpriseConfiguration config) {
        this.config = config;
        listener = config.getErrorListener();
        schemaURIResolver = config.getSchemaURIResolver();
        occurrenceLimits = config.getOccurrenceLimits();
    }


    public void setLanguageVersion(int version) {
        xsdlVersion = version;
    }


    /**
      * Read a schema document from a file, given its file path.
      */

    /*@Nullable*/
    public String readSchema(/*@NotNull*/ net.sf.saxon.@event.PipelineConfiguration pipe,
        String baseURI, String schemaLocation, /*@Nullable*/ String expected)  //throws SchemaException
    {
        Source source = SchemaReader.getSource(baseURI, schemaLocation, pipe, expected);
        if (source == null) {
            throw new SchemaException("No schema could be loaded at location " + schemaLocation);
        }

        SchemaDocument doc = SchemaReader.read(source, this, pipe, null);
        return processSchemaDocument(doc, schemaLocation, expected);
    }


      /**
      * Read multiple schema documents at the same time. The schemas must share the same target namespace,
      * and it must not already have been loaded. This method is intended for the case where multiple
      * schema documents need to be loaded at the same time to resolve potentially-circular references
      * in the form of xsi:schemaLocation hints
      */

    public void readMultipleSchemas(/*@NotNull*/ net.sf.saxon.@event.PipelineConfiguration pipe, String baseURI,
            /*@NotNull*/ java.util.Collection schemaLocations, /*@Nullable*/ String expected)
            //throws SchemaException
    {
        String[] locations = new String[schemaLocations.size()];
        int i = 0;
		java.util.Iterator iter = schemaLocations.iterator();
		while (iter.hasNext()) {
			locations[i++] = (String)iter.next();
		}
		
        Source[] sources = SchemaReader.getSources(baseURI, locations, pipe, expected);

        // No resolvable sources is treated as nothing to do rather than as an error, unlike the
        // case where sources exist but none of them reads successfully.
        if (sources.Length == 0) {
            return;
        }

        int successes = 0;
        SchemaException lastError = null;
        PreparedSchema mergedSchema = null;
        for(int s = 0; s < sources.Length; s++) {
            Source source = sources[s];
            try {
                // successes only records that some document parsed; it is set to 1, not counted,
                // so the check after the loop tells "at least one read" from "none read".
                SchemaDocument doc = SchemaReader.read(source, this, pipe, null);
                successes = 1;
                SingleNamespaceSchema newSchema = doc.getXSDSchema().getSchema();
                if (mergedSchema == null) {
                    mergedSchema = newSchema;
                } else {
                    mergedSchema = PreparedSchema.merge(mergedSchema, newSchema);
                }
                String loadedNamespace = doc.getTargetNamespace();
                // The namespace check runs after the document has already been merged into
                // mergedSchema. When it fails, only the last such failure is rethrown after the
                // loop, so earlier mismatches are hidden by later ones.
                if (expected != null && !expected.Equals(loadedNamespace)) {
                    throw new SchemaException("Schema at " + locations[s] + " has target namespace \"" + loadedNamespace +
                            "\" but requested namespace was \"" + expected + '\"');
                }
            } catch (SchemaException err) {
                // A SchemaException wrapping an IOException means that location could not be
                // fetched. It is passed to the pipeline's listener as a warning and the loop goes
                // on with the next location; any other SchemaException is kept and rethrown once
                // all locations have been tried.
                if (err.getException() is java.io.IOException) {
                    try {
                        pipe.getErrorListener().warning(err);
                        // on a warning, continue with the next location
                    } catch (SchemaException err2) {
                        throw err2;
                    } catch (TransformerException err2) {
                        throw new SchemaException(err2);
                    }
                } else {
                    lastError = err;
                }
            }
        }
        // lastError is checked before successes, so a non-I/O failure is reported even when other
        // locations loaded without trouble.
        if (lastError != null) {
            throw lastError;
        }
        // If no valid schemas were found, we raise an error here, because we have been specifically
        // requested to load this schema.
        if (successes == 0) {
            throw new SchemaException("No valid schema was found");
        }

        // In deferred mode the merged result is only added to the accumulated schema. Otherwise it
        // is set as the current schema just for the duration of validate, because the validation
        // code can reach it through getPreparedSchema, and it is cleared again afterwards.
        if (deferValidation) {
            retainSchemaComponents(mergedSchema);
        } else {
            preparedSchema = mergedSchema;
            bool ok = mergedSchema.validate(this);
            preparedSchema = null;
            if (!ok) {
                throw new SchemaException("The schema is invalid");
            }
        }
    }


    /*@Nullable*/
    public String readInlineSchema(net.sf.saxon.om.NodeInfo root, /*@Nullable*/ String expected, /*@Nullable*/ ErrorListener errorListener)
    //throws SchemaException 
    {
        ErrorListener el = (errorListener != null ? errorListener : getErrorListener());
        // This replaces the compiler's listener for this call and for every later call too. It is
        // not put back afterwards.
        setErrorListener(el);    // inline schemas (defined using xsl:schema, saxon:schema, or saxon:import-schema) use a different error listener
        net.sf.saxon.@event.PipelineConfiguration pipe = config.makePipelineConfiguration();
        pipe.setErrorListener(el);
        SchemaDocument doc = SchemaReader.read(root, this, pipe, null);
        return processSchemaDocument(doc, null, expected);
    }


    /*@Nullable*/
    public PreparedSchema validate(/*@NotNull*/ com.weldelia.schema.sdoc.SchemaDocument doc)
    //throws SchemaException 
    {
        com.weldelia.schema.sdoc.XSDSchema xsd = doc.getXSDSchema();
        // This overwrites whatever preparedSchema held, including a schema accumulated in deferred
        // mode. Callers that need to keep that schema must save it first.
        preparedSchema = xsd.getSchema();
        // Errors already recorded on the document while it was read stop compilation here, before
        // any global parameters are added or the schema is checked.
        int uiErrors = (int)xsd.getErrorCount();
        if (uiErrors > 0) {
            String errs = (uiErrors == 1 ? "One error was" : uiErrors + " errors were");
            throw new SchemaException(errs + " found while processing the schema");
        }

        java.util.Iterator paramIter = xsd.getGlobalParams().iterator();
        while (paramIter.hasNext()) {
            GlobalParam gdef = (GlobalParam)paramIter.next();
            preparedSchema.addGlobalParam(gdef);
        }

        // compile checks preparedSchema, so the field must point at this document's schema until
        // compile returns. It is cleared only once the result has been taken.
        compile();
        PreparedSchema target = preparedSchema;
        preparedSchema = null;
        return target;
    }


    /*@NotNull*/
    public EnterpriseConfiguration getConfiguration() {
        return config;
    }


    /**
     * Get the current prepared schema
     *
     * @return the PreparedSchema object
     */

    /*@NotNull*/
    public PreparedSchema getPreparedSchema() {
        return preparedSchema;
    }


    /**
     * Get the XSDL version
     *
     * @return the version
     */

    public int getLanguageVersion() {
        return xsdlVersion;
    }


    /**
     * Report a warning that does not prevent successful validation of the source document
     *
     * @param message The warning message
     * @param locator Object containing the source location of the warning
     */

    public void warning(String message, SourceLocator locator)
    {
        SchemaException err = new SchemaException(message, locator);
        try {
            // Exceptions from the listener on a warning are ignored, so a warning can never stop
            // compilation.
            getErrorListener().warning(err);
        } catch (TransformerException exc) {
            // no action
        }
    }


    /**
     * Defer checking that an identitiy constraint satisfies the constraints on use for
     * the context type, because the context type may not yet have been resolved
     *
     * @param constraint the reference to the identity constraint on which constraint checking
     *   is to be deferred
     * @param contextItemType the item type whose constraint on use is to be checked
     */

    public void addPendingTypeCheck(IdentityConstraintReference constraint, SchemaType contextItemType) {
        if (identityConstraintsAwaitingTypeChecking == null) {
            identityConstraintsAwaitingTypeChecking = new Hashtable(20);
        }
        // The constraint reference is the key, so adding the same reference again replaces its
        // earlier context type rather than adding a second check.
        identityConstraintsAwaitingTypeChecking[constraint] = contextItemType;
    }


    /**
         * Add more schema source(s) to the context
         *
         * @param schemaSource the schema document to be loaded
         * @param errorListener the ErrorListener to be used while loading this schema document
         */

    public void addSchemaSource(Source schemaSource, ErrorListener errorListener)
    //throws SchemaException 
    {
        net.sf.saxon.@event.PipelineConfiguration pipe = config.makePipelineConfiguration();
        pipe.setErrorListener(errorListener != null ? errorListener : getErrorListener());
        SchemaDocument doc = SchemaReader.read(schemaSource, this, pipe, null);
        processSchemaDocument(doc, null, null);
    }


    /*@Nullable*/
    private String processSchemaDocument(SchemaDocument doc, String location, String expected)
    {
        String targetNamespace = doc.getTargetNamespace();
        // An empty expected namespace disables the check, the same as null. readMultipleSchemas
        // treats "" differently: there it must match the loaded namespace.
        if (expected != null && expected.Length > 0 && !expected.Equals(targetNamespace)) {
            throw new SchemaException("Schema " + (location != null ? "at location " + location + " " : "")
                    + "has target namespace \"" + targetNamespace + "\" but requested namespace was \"" + expected + '\"');
        }
        SingleNamespaceSchema newSchema = doc.getXSDSchema().getSchema();
        if (deferValidation) {
            retainSchemaComponents(newSchema);
        } else {
            // preparedSchema is only non-null while a document is being validated. After this call
            // it is reset, so in immediate mode each document is validated alone and nothing is
            // kept between calls.
            preparedSchema = newSchema;
            validate(doc);
            preparedSchema = null;
        }

        // Global parameters are added to newSchema after validation. In immediate mode
        // validate(doc) has already added the same parameters to the same schema object, so they
        // are added a second time here.
        java.util.Collection parameters = doc.getXSDSchema().getGlobalParams();
		java.util.Iterator paramIter = parameters.iterator();
		while (paramIter.hasNext()) {
            GlobalParam dd = (GlobalParam)paramIter.next();
            newSchema.addGlobalParam(dd);
        }

        return targetNamespace;
    }

    private void retainSchemaComponents(PreparedSchema newSchema)
   {
        // The first retained schema becomes the accumulated schema as it is. Each later one is
        // merged into it, and the merge result replaces the accumulated schema.
        if (this.preparedSchema == null) {
            this.preparedSchema = newSchema;
        } else {
            this.preparedSchema = PreparedSchema.merge(this.preparedSchema, newSchema);
        }
    }


    public void setErrorListener(ErrorListener listener) {
        this.listener = listener;
    }


    /**
     * Compile the schema (after all components have been loaded).
     * <p>Calling this method will validate the current prepared schema,
     * looking for XSD errors at the level of the XSD rules (the rules defined
     * in the XSD specification itself).
     * </p>
     */

    public void compile() //throws SchemaException 
    {
        if (!preparedSchema.validate(this)) {
            throw new SchemaException("The schema is invalid");
        }
        
    }

    /*@Nullable*/
    public Source getDefaultXMLSource() {
        return null;
    }


    /**
     * Say whether validation of the schema should be deferred until the complete schema has been
     * assembled.
     *
     * @param defer true if validation of the schema documents is to be deferred until the
     * complete schema has been assembled
     */

    public void setDeferredValidationMode(bool defer) {
    		if (defer)
    		    this.deferValidation = true;
    		else
    		    this.deferValidation = false;
    }


    /**
     * Ask whether validation of the schema should be deferred until the complete schema has been
     * assembled.
     *
     * @return true if the compiler is operating in deferred validation mode, so validation of the
     * schema document is not performed until the complete schema has been assembled
     */

    public bool isDeferredValidationMode() {
        return deferValidation;
    }


    /**
     * Set the current schema. Used when deserializing a PreparedSchema
     * @param schema the PreparedSchema to be set as the current schema
     */

    public void setPreparedSchema(PreparedSchema schema) {
        preparedSchema = schema;
    }


    /**
     * Get the number of errors reported through the error() method.
     *
     * @return the number of errors found
     */

    public int getErrorCount() {
        return errorCount;
    }


    /**
      * Set the occurrence limits used when compiling content models.
      *
      * @param minimum - the lower limit, which must be at least 1
      * @param maximum - the upper limit, which must be greater than the minimum
      */

    public void setOccurrenceLimits(int minimum, int maximum) {
        // Both limits are checked together. For example, (1, 2) is accepted, while (0, 5) and (3,
        // 3) are rejected.
        if (minimum < 1 || minimum >= maximum) {
            throw new java.lang.IllegalArgumentException("Invalid occurrence limits: min<1 or max<min");
        }
        occurrenceLimits = new int[]{minimum, maximum};
    }


    /**
     * Get the occurrence limits
     */

    public int[] getOccurrenceLimits() {
        return occurrenceLimits;
    }


      /**
     * Say that a schema has been fetched but that we have not yet completed reading it
     * @param systemId the value identifying this schema
     */

    public void setBeingRead(String systemId) {
        documentsBeingRead.Add(systemId);
    }


     /**
     * Ask whether a schema is in the process of being read
     * @param systemId the value identifying this schema
     */

    public bool isBeingRead(String systemId) {
        return documentsBeingRead.Contains(systemId);
    }


    /**
     * Mark a schema as having been read
     * @param systemId the value identifying this schema
     * @param schema the XSDSchema object
     */

    public void markAsRead(String systemId, XSDSchema schema) {
        // A document is tracked while being read by systemId alone, but once read it is stored
        // under systemId + "##" + target namespace. For example, "a.xsd" with namespace "urn:x"
        // gives the key "a.xsd##urn:x", so a chameleon document included into two namespaces gets
        // two entries.
        documentsBeingRead.Remove(systemId);
        documentsAlreadyRead[systemId + "##" + schema.getTargetNamespace()] = schema;
    }

    /*@Nullable*/
    public XSDSchema getExistingSchemaDocument(String systemId, String targetNamespace) {
        // This key must be built the same way as the one in markAsRead, or lookups will never find
        // a document that has already been read.
        String key = systemId + "##" + targetNamespace;
        return (XSDSchema)documentsAlreadyRead[key];
    }


    /*@Nullable*/
    public net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration() {
        return pipelineConfiguration;
    }


    public void setPipelineConfiguration(/*@NotNull*/ net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration) {
        this.pipelineConfiguration = pipelineConfiguration;
    }


    /*@Nullable*/
    public SchemaURIResolver getSchemaURIResolver() {
        return schemaURIResolver;
    }


    public void addSchemaSource(Source schemaSource)
    //throws SchemaException 
    {
        addSchemaSource(schemaSource, getErrorListener());
    }

    /**
      * Process a chameleon schema: e.g., an &lt;xsd:include> referencing a schema with no target namespace.<BR>
      *
      * The chameleon schema document is transformed to reflect the target namespace of the including schema.<BR>
      *
      * @param input the chameleon schema document <em>before</em> transforming it to the target namespace of the referrer
      * @param referrer the element in the referring schema that triggered this inclusion or redefinition
      *      ({@code xsd:include}, {@code xsd:override}, {@code xsd:redefine}, or {@code xsd:import}).
      * @return the chameleon schema document <em>after</em> transforming to the target namespace of the referring schema
      * @throws SchemaException if the transformation is unavailable or fails. This can also occur if
      *      the input document is not a valid schema document.
      */

    /*@NotNull*/
    public SchemaDocument doChameleonTransformation(Source input, SchemaElement referrer)
    // throws SchemaException
    {
        // The stylesheet-based transformer is created on the first chameleon include and reused
        // after that.
        if (chameleonTransformer == null) {
            chameleonTransformer =
                    new SchemaDocumentTransformer(config, "chameleon.xsl");
        }

        java.util.HashMap parameters = new java.util.HashMap();
        // The stylesheet's newTargetNamespace parameter has an empty namespace and prefix. Its
        // value is the target namespace of the schema that includes the document.
        parameters.put(new StructuredQName("", "", "newTargetNamespace"), new AnyURIValue(referrer.getXSDSchema().getTargetNamespace()));

        DocumentInfo @out =
                chameleonTransformer.transform(this, pipelineConfiguration, referrer, input, parameters);
        return new SchemaDocument(@out);
    }

    /**
         * Process an XSD override element by performing a transformation.<BR>
         *
         * The override element is passed to the transformation as a parameter, and the
         * transformed input document is returned as a new schema document.
         *
         * @param input the internal override schema document, prior to the transformation
         * @param referrer the override element that is the target of this parse
         * @return the schema document corresponding to the transformation of the input schema document
         * @throws SchemaException when the transformation is unavailable or fails. This can also occur if
         *  the input document is not a valid schema document.
         */
    public SchemaDocument doOverrideTransformation(Source input, SchemaElement referrer)
   //  throws SchemaException
    {
        if (overrideTransformer == null) {
            overrideTransformer =
                    new SchemaDocumentTransformer(config, "override.xsl");
        }

        java.util.HashMap parameters = new java.util.HashMap();
        // For overrides, the referring element node itself is passed as the stylesheet parameter,
        // not a value taken from it.
        parameters.put(new StructuredQName("", "", "overrideElement"), referrer);

        DocumentInfo @out =
                overrideTransformer.transform(this, pipelineConfiguration, referrer, input, parameters);

        return new SchemaDocument(@out);
    }

}
}
