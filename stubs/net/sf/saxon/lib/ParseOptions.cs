// Stand-in for the base engine's ParseOptions: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class ParseOptions : java.lang.Object
	{
		public ParseOptions()
		{
		}

		public ParseOptions(net.sf.saxon.lib.ParseOptions parseOptions0)
		{
			foreach (global::System.Reflection.FieldInfo field in typeof(ParseOptions).GetFields(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic))
			{
				field.SetValue(this, field.GetValue(parseOptions0));
			}
			filters = new global::java.util.ArrayList(parseOptions0.filters);
		}

		public virtual void addFilter(object arg0)
		{
			filters.add(arg0);
		}

		private global::java.util.ArrayList filters = new global::java.util.ArrayList();

		public virtual global::java.util.List getFilters()
		{
			return filters;
		}

		public static void close(global::javax.xml.transform.Source source0)
		{
		}

		public virtual global::org.xml.sax.EntityResolver getEntityResolver()
		{
			throw new net.sf.saxon.trans.XPathException("ParseOptions.getEntityResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.UnfailingErrorListener getErrorListener()
		{
			return errorListener as net.sf.saxon.lib.UnfailingErrorListener;
		}

		public virtual net.sf.saxon.lib.InvalidityHandler getInvalidityHandler()
		{
			return invalidityHandler;
		}

		public virtual int getSchemaValidationMode()
		{
			return schemaValidationMode;
		}

		public virtual net.sf.saxon.om.SpaceStrippingRule getSpaceStrippingRule()
		{
			return spaceStrippingRule;
		}

		public virtual net.sf.saxon.om.StructuredQName getTopLevelElement()
		{
			return (net.sf.saxon.om.StructuredQName)topLevelElement;
		}

		public virtual net.sf.saxon.type.SchemaType getTopLevelType()
		{
			return topLevelType;
		}

		public virtual int getValidationErrorLimit()
		{
			throw new net.sf.saxon.trans.XPathException("ParseOptions.getValidationErrorLimit is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ValidationParams getValidationParams()
		{
			return validationParams;
		}

		public virtual object getXMLReader()
		{
			return xMLReader;
		}

		public virtual object getXMLReaderMaker()
		{
			throw new net.sf.saxon.trans.XPathException("ParseOptions.getXMLReaderMaker is not available in the engine stand-in");
		}

		public virtual bool isCheckEntityReferences()
		{
			return checkEntityReferences;
		}

		public virtual bool isContinueAfterValidationErrors()
		{
			return continueAfterValidationErrors;
		}

		public virtual bool isPleaseCloseAfterUse()
		{
			throw new net.sf.saxon.trans.XPathException("ParseOptions.isPleaseCloseAfterUse is not available in the engine stand-in");
		}

		private object applicableAccumulators;

		public virtual void setApplicableAccumulators(object arg0)
		{
			this.applicableAccumulators = arg0;
		}

		private bool checkEntityReferences;

		public virtual void setCheckEntityReferences(bool arg0)
		{
			this.checkEntityReferences = arg0;
		}

		private bool continueAfterValidationErrors;

		public virtual void setContinueAfterValidationErrors(bool arg0)
		{
			this.continueAfterValidationErrors = arg0;
		}

		private int dTDValidationMode;

		public virtual void setDTDValidationMode(int arg0)
		{
			this.dTDValidationMode = arg0;
		}

		private global::javax.xml.transform.ErrorListener errorListener;

		public virtual void setErrorListener(global::javax.xml.transform.ErrorListener errorListener0)
		{
			this.errorListener = errorListener0;
		}

		private bool expandAttributeDefaults;

		public virtual void setExpandAttributeDefaults(bool arg0)
		{
			this.expandAttributeDefaults = arg0;
		}

		private net.sf.saxon.lib.InvalidityHandler invalidityHandler;

		public virtual void setInvalidityHandler(net.sf.saxon.lib.InvalidityHandler invalidityHandler0)
		{
			this.invalidityHandler = invalidityHandler0;
		}

		private object model;

		public virtual void setModel(object arg0)
		{
			this.model = arg0;
		}

		private int schemaValidationMode;

		public virtual void setSchemaValidationMode(int arg0)
		{
			this.schemaValidationMode = arg0;
		}

		private net.sf.saxon.om.SpaceStrippingRule spaceStrippingRule;

		public virtual void setSpaceStrippingRule(net.sf.saxon.om.SpaceStrippingRule spaceStrippingRule0)
		{
			this.spaceStrippingRule = spaceStrippingRule0;
		}

		private int stripSpace;

		public virtual void setStripSpace(int arg0)
		{
			this.stripSpace = arg0;
		}

		private object topLevelElement;

		public virtual void setTopLevelElement(object arg0)
		{
			this.topLevelElement = arg0;
		}

		private net.sf.saxon.type.SchemaType topLevelType;

		public virtual void setTopLevelType(net.sf.saxon.type.SchemaType schemaType0)
		{
			this.topLevelType = schemaType0;
		}

		private net.sf.saxon.type.ValidationParams validationParams;

		public virtual void setValidationParams(net.sf.saxon.type.ValidationParams validationParams0)
		{
			this.validationParams = validationParams0;
		}

		private net.sf.saxon.lib.ValidationStatisticsRecipient validationStatisticsRecipient;

		public virtual void setValidationStatisticsRecipient(net.sf.saxon.lib.ValidationStatisticsRecipient validationStatisticsRecipient0)
		{
			this.validationStatisticsRecipient = validationStatisticsRecipient0;
		}

		private object xMLReader;

		public virtual void setXMLReader(object arg0)
		{
			this.xMLReader = arg0;
		}

		public virtual net.sf.saxon.lib.ValidationStatisticsRecipient getValidationStatisticsRecipient()
		{
			return validationStatisticsRecipient;
		}

		public virtual bool isAddCommentsAfterValidationErrors()
		{
			throw new net.sf.saxon.trans.XPathException("ParseOptions.isAddCommentsAfterValidationErrors is not available in the engine stand-in");
		}

		public virtual bool isExpandAttributeDefaults()
		{
			return expandAttributeDefaults;
		}

		public virtual bool isUseXsiSchemaLocation()
		{
			throw new net.sf.saxon.trans.XPathException("ParseOptions.isUseXsiSchemaLocation is not available in the engine stand-in");
		}

		private bool lineNumbering;

		public virtual void setLineNumbering(bool arg0)
		{
			this.lineNumbering = arg0;
		}

		public virtual bool isLineNumbering()
		{
			return lineNumbering;
		}
	}
}
