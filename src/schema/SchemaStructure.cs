using System;
using com.weldelia.config;
using com.weldelia.functions.hof;
using java.util;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.schema
{
	/// <summary>
	/// <para>Abstract superclass for all the schema components that result from a schema compilation.</para>
	/// 
	/// <para>For a definition of the schema component model, see
	/// http://www.w3.org/TR/xmlschema-1/#Components</para>
	/// 
	/// <para>All these schema component classes are mutable, in that they are not complete
	/// when first created. They get fleshed out as the schema document is read in,
	/// without necessarily being complete until after the whole schema is read and
	/// checked. They are not guaranteed to be thread-safe until they are frozen.</para>
	/// </summary>
	[Serializable]
	public abstract class SchemaStructure : javax.xml.transform.SourceLocator
	{
		private string systemId = null;
		private int lineNumber;
		private string schemaDocumentURI = null;
		/// <summary>
		/// Fixup and validation status are plain integers whose meanings are set by the compiler;
		/// both start at 0 on construction.
		/// </summary>
		private int fixupStatus;
		private int validationStatus;
		/// <summary>The configuration </summary>
		private EnterpriseConfiguration config = null;
		/// <summary>
		/// Starts at 0 and is changed only through setRedefinitionLevel.
		/// </summary>
		private int redefinitionLevel;

		public SchemaStructure()
		{
			fixupStatus = 0;
			validationStatus = 0;
			redefinitionLevel = 0;
		}

		/// <summary>Get the system ID of the container of the instruction (for diagnostics) </summary>
		public virtual string getSystemId()
		{
			return systemId;
		}

		/// <summary>Get the public ID of the container of the instruction (for diagnostics) </summary>
		public virtual string getPublicId()
		{
			// Components never record a public ID, so this is always null.
			return null;
		}

		/// <summary>
		/// Get the line number of the declaration (for diagnostics and tracing)
		/// </summary>
		public virtual int getLineNumber()
		{
			return lineNumber;
		}

		/// <summary>
		/// Get the column number of the line where the instruction is defined
		/// </summary>
		public virtual int getColumnNumber()
		{
			// Column positions are never stored, so -1 is always returned here.
			return -1;
		}

		/// <summary>
		/// Set the location information for this component from the given locator.
		/// </summary>
		public virtual void setLocator(SourceLocator locator)
		{
			// A null locator leaves the stored system ID and line number as they were. The schema
			// document URI is set separately and is not taken from the locator.
			if (locator != null)
			{
				systemId = locator.getSystemId();
				lineNumber = locator.getLineNumber();
			}
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual void setLineNumber(int lineNumber)
		{
			this.lineNumber = lineNumber;
		}

		public virtual void setSchemaDocumentURI(string uri)
		{
			schemaDocumentURI = uri;
		}

		public virtual string getSchemaDocumentURI()
		{
			return schemaDocumentURI;
		}

		/// <summary>
		/// Get the validation status of this component
		/// </summary>
		public virtual int getValidationStatus()
		{
			return validationStatus;
		}

		/// <summary>
		/// Set the validation status
		/// </summary>
		public virtual void setValidationStatus(int status)
		{
			validationStatus = status;
		}

		/// <summary>
		/// Get the fixup status of this component
		/// </summary>
		public virtual int getFixupStatus()
		{
			return fixupStatus;
		}

		/// <summary>
		/// Set the fixup status
		/// </summary>
		public virtual void setFixupStatus(int status)
		{
			fixupStatus = status;
		}

		/// <summary>
		/// Set the configuration used by this schema component
		/// </summary>
		/// <param name="config">The configuration.</param>
		public virtual void setConfiguration(EnterpriseConfiguration config)
		{
			this.config = config;
		}

		/// <summary>
		/// Get the configuration used by this schema component
		/// </summary>
		/// <returns>the configuration</returns>
		public virtual EnterpriseConfiguration getConfiguration()
		{
			return this.config;
		}

		/// <summary>
		/// The level is stored as given; no range check is made.
		/// </summary>
		public virtual void setRedefinitionLevel(int level)
		{
			redefinitionLevel = level;
		}

		public virtual int getRedefinitionLevel()
		{
			return redefinitionLevel;
		}

		/// <summary>
		/// Look for cycles in the schema component model.
		/// Kinds of schema component that can take part in cycles override this method.
		/// </summary>
		public virtual void lookForCycles(Stack references, SchemaCompiler compiler)
		{
		}

		/// <summary>
		/// Fix up references from one schema component to another
		/// </summary>
		/// <param name="compiler">
		/// the Schema compiler
		/// </param>
		/// <returns>
		/// <c>true</c> if the fixup was successful
		/// </returns>
		public virtual bool fixup(SchemaCompiler compiler)
		{
			// The default reports success because this component has no references to resolve.
			// Overrides return false when a reference cannot be resolved.
			return true;
		}

		/// <summary>
		/// Perform optimization of an expression within this schema
		/// component, after all references have been fixed up.
		/// The effect of this method will depend on the kind of component, since
		/// each kind of component stores its expressions in its own place.
		/// </summary>
		/// <param name="compiler">the compiler</param>
		public virtual void elaborate(SchemaCompiler compiler)
		{
		}

		/// <summary>
		/// Build a CallableFunctionItem for a condition expressed in XPath syntax
		/// </summary>
		/// <param name="conditionText">the actual condition </param>
		/// <param name="nsResolver">a namespace resolver for resolving namespace prefixes </param>
		/// <param name="baseURI">the base URI</param>
		/// <returns>a function item that evaluates the condition</returns>
		protected internal static FunctionItem makeXPathExpressionPropertyRecord(string conditionText, NamespaceResolver nsResolver, string baseURI)
		{
			// The condition text is given to the callable as it is, with no parsing at this point.
			Callable imp = new ConditionExpressionCallable(nsResolver, baseURI, conditionText);
			// The function item has no name (null) and an arity of 1, so callers must pass exactly
			// one argument. Its signature is the shared component function type.
			return new CallableFunctionItem((StructuredQName)null, 1, imp, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
	}
}
