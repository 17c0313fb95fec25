/*
 * Validates XML sources against the schemas held by the processor's configuration, one document at
 * a time or many in parallel. Setters only store options in fields; getReceiver and
 * ValidationTask.call read those fields when each validation builds its pipeline, so options must
 * be set before validating. validate pushes one source through a document validator, bracketed by
 * startReporting and endReporting on the current invalidity handler. validateMultiple submits one
 * ValidationTask per source to an executor. When the handler is a report generator, each task gets
 * its own generator whose XDM report is collected by ReportCollectingAction, and all reports are
 * merged under one validation-reports element written to the original report destination.
 */
using java.lang;
using java.util;
using java.util.concurrent;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.s9api;
using net.sf.saxon.s9api.streams;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using com.weldelia.config;
using com.weldelia.ee.trans;
using com.weldelia.ee.validate;

namespace com.weldelia.ee.s9api
{

	public class SchemaValidatorImpl : SchemaValidator
	{
		private Processor processor;

		/// <summary>
		/// True selects LAX validation and false selects STRICT, in both getReceiver and
		/// ValidationTask.
		/// </summary>
		private bool lax;

		/// <summary>
		/// Receives validity errors. It starts as a wrapper round the configuration's error
		/// listener and is replaced by setErrorListener, setValidityReporting or
		/// setInvalidityHandler.
		/// </summary>
		private InvalidityHandler invalidityHandler;

		/// <summary>
		/// Where validated events go; when null they go to a Sink. It must be null when
		/// validateMultiple is called.
		/// </summary>
		private Destination destination;

		private QName documentElementName;

		/// <summary>
		/// Resolved from a type name by setDocumentElementTypeName and passed to the parse options
		/// as the top-level type.
		/// </summary>
		private SchemaType documentElementType;

		private bool expandAttributeDefaults;

		private bool useXsiSchemaLocation;

		private bool keepStatistics;

		/// <summary>
		/// Replaced on each getReceiver call while keepStatistics is set, so it reflects the most
		/// recent single-document validation.
		/// </summary>
		private ValidationStatistics latestStatistics;

		private GlobalParameterSet suppliedParams;

		/// <summary>
		/// Worker count for validateMultiple; values below 1 are raised to 1 there.
		/// </summary>
		private int threadCount;

		public SchemaValidatorImpl(Processor processor)
		{
			expandAttributeDefaults = true;
			latestStatistics = null;
			suppliedParams = new GlobalParameterSet();
			threadCount = java.lang.Runtime.getRuntime().availableProcessors();
			this.processor = processor;
			// The initial setting is copied from the processor's configuration property; later
			// changes through setUseXsiSchemaLocation affect only this validator.
			useXsiSchemaLocation = ((java.lang.Boolean) processor.getConfigurationProperty(Feature.USE_XSI_SCHEMA_LOCATION)).booleanValue();
			invalidityHandler = new InvalidityHandlerWrappingErrorListener(processor.getUnderlyingConfiguration().getErrorListener());
		}

		/// <summary>
		/// Builds a schema-aware controller and pipeline, copies every stored option into its parse
		/// options, and returns the configuration's document validator wrapped round the
		/// destination's receiver, so events sent into the result are validated before reaching the
		/// destination.
		/// </summary>
		private Receiver getReceiver(Configuration config, string systemId)
		{
			Controller controller = new Controller(config);
			Executable exec = controller.getExecutable();
			PackageData pack = new PackageData(config);
			pack.setLocalLicenseId(((EnterpriseConfiguration) config).getSuperSchema().getLocalLicenseId());
			pack.setSchemaAware(true);
			exec.setTopLevelPackage(pack);
			exec.setSchemaAware(true);
			PipelineConfiguration pipe = controller.makePipelineConfiguration();
			pipe.setUseXsiSchemaLocation(useXsiSchemaLocation);
			pipe.setHostLanguage(Configuration.XML_SCHEMA);
			ParseOptions options = pipe.getParseOptions();
			options.setCheckEntityReferences(true);
			options.setExpandAttributeDefaults(expandAttributeDefaults);
			// For example, lax = false gives Validation.STRICT and lax = true gives
			// Validation.LAX.
			options.setSchemaValidationMode(!lax ? Validation.STRICT : Validation.LAX);
			options.setSpaceStrippingRule(NoElementsSpaceStrippingRule.getInstance());
			options.setTopLevelType(documentElementType);
			options.setInvalidityHandler(invalidityHandler);
			// The s9api QName is converted to a StructuredQName with the same prefix, namespace
			// URI and local name.
			if (documentElementName != null)
			{
				options.setTopLevelElement(new StructuredQName(
					documentElementName.getPrefix(),
					documentElementName.getNamespaceURI(),
					documentElementName.getLocalName()
				));
			}
			try
			{
				// Conversion failures in supplied parameter values surface as SaxonApiException.
				options.setValidationParams(convertParams(suppliedParams, config.getDeclaredSchemaParameters()));
			}
			catch (XPathException e)
			{
				throw new SaxonApiException(e);
			}
			options.setCheckEntityReferences(true);
			// A new statistics object is created per call, so reportValidationStatistics describes
			// only the latest validation.
			if (keepStatistics)
			{
				latestStatistics = new ValidationStatistics();
				options.setValidationStatisticsRecipient(latestStatistics.recipient);
			}
			// Without a destination the validated events end in a Sink; the pipeline configuration
			// is also set on the receiver explicitly.
			Receiver r = destination != null ? destination.getReceiver(pipe, config.obtainDefaultSerializationProperties()) : new Sink(pipe);
			r.setPipelineConfiguration(pipe);
			ParseOptions ts = options;
			return config.getDocumentValidator(r, systemId, ts, null);
		}

		/// <summary>
		/// Walks only the parameters declared by the loaded schemas and converts the supplied value
		/// for each to its required type. Supplied values for undeclared names are ignored, and a
		/// null conversion result leaves that name out; for example, with p1 and p2 declared and
		/// only p1 supplied, the result holds p1 alone.
		/// </summary>
		protected internal virtual ValidationParams convertParams(GlobalParameterSet suppliedParams, Collection declaredParams)
		{
			ValidationParams vp = new ValidationParams();
			XPathContextMajor context = new Controller(processor.getUnderlyingConfiguration()).newXPathContext();
			Iterator ps = declaredParams.iterator();
			while (true)
			{
				if (!ps.hasNext())
				{
					break;
				}
				GlobalParam p = (GlobalParam) ps.next();
				GroundedValue sv = suppliedParams.convertParameterValue(p.getVariableQName(), p.getRequiredType(), true, context);
				if (sv != null)
				{
					vp.put(p.getVariableQName(), sv);
				}
			}
			return vp;
		}

		/// <summary>
		/// Ends reporting and appends the finished report document to the shared list. The
		/// reporter's destination must be an XdmDestination, as validateMultiple arranges.
		/// </summary>
		private static void collectReport(InvalidityReportGeneratorEE reporter, List reports)
		{
			try
			{
				reporter.endReporting();
				reports.add(((XdmDestination) reporter.getDestination()).getXdmNode());
			}
			catch (XPathException e)
			{
				throw new SaxonApiException(e);
			}
		}

		public override void setLax(bool lax)
		{
			this.lax = lax;
		}

		public override bool isLax()
		{
			return lax;
		}

		/// <summary>
		/// Replaces whatever handler is current, including a report generator set by
		/// setValidityReporting.
		/// </summary>
		public override void setErrorListener(ErrorListener listener)
		{
			invalidityHandler = new InvalidityHandlerWrappingErrorListener(listener);
		}

		/// <summary>
		/// Returns null when the current handler is not an error-listener wrapper, for example
		/// after setValidityReporting.
		/// </summary>
		public override ErrorListener getErrorListener()
		{
			if (invalidityHandler is InvalidityHandlerWrappingErrorListener)
			{
				return ((InvalidityHandlerWrappingErrorListener) invalidityHandler).getErrorListener();
			}
			return null;
		}

		/// <summary>
		/// The cast requires the configuration to create an InvalidityReportGeneratorEE.
		/// </summary>
		public override void setValidityReporting(Destination destination)
		{
			invalidityHandler = processor.getUnderlyingConfiguration().createValidityReporter();
			((InvalidityReportGeneratorEE) invalidityHandler).setDestination(destination);
		}

		public override InvalidityHandler getInvalidityHandler()
		{
			return invalidityHandler;
		}

		public override void setInvalidityHandler(InvalidityHandler handler)
		{
			invalidityHandler = handler;
		}

		/// <summary>
		/// Clears earlier statistics whether collection is switched on or off.
		/// </summary>
		public override void setCollectStatistics(bool collect)
		{
			keepStatistics = collect;
			latestStatistics = null;
		}

		public override bool isCollectStatistics()
		{
			return keepStatistics;
		}

		/// <summary>
		/// Does nothing when no statistics have been collected since the last reset.
		/// </summary>
		public override void reportValidationStatistics(Destination destination)
		{
			if (latestStatistics != null)
			{
				latestStatistics.report(processor, destination);
			}
		}

		public override void setUseXsiSchemaLocation(bool recognize)
		{
			useXsiSchemaLocation = recognize;
		}

		public override bool isUseXsiSchemaLocation()
		{
			return useXsiSchemaLocation;
		}

		public override void setDestination(Destination destination)
		{
			this.destination = destination;
		}

		public override Destination getDestination()
		{
			return destination;
		}

		public override void setDocumentElementName(QName name)
		{
			documentElementName = name;
		}

		public override QName getDocumentElementName()
		{
			return documentElementName;
		}

		/// <summary>
		/// When the name matches no schema type the field is left null and a SaxonApiException
		/// names the type in Clark notation.
		/// </summary>
		public override void setDocumentElementTypeName(QName name)
		{
			Configuration config = this.processor.getUnderlyingConfiguration();
			documentElementType = config.getSchemaType(name.getStructuredQName());
			if (documentElementType == null)
			{
				string str = new StringBuilder().append("Unknown type ").append(name.getClarkName()).toString();
				throw new SaxonApiException(str);
			}
		}

		public override QName getDocumentElementTypeName()
		{
			if (documentElementType == null)
			{
				return null;
			}
			return new QName(documentElementType.getStructuredQName());
		}

		protected internal override SchemaType getDocumentElementType()
		{
			return documentElementType;
		}

		public override void setExpandAttributeDefaults(bool expand)
		{
			expandAttributeDefaults = expand;
		}

		public override bool isExpandAttributeDefaults()
		{
			return expandAttributeDefaults;
		}

		/// <summary>
		/// A null value is stored as null, so getParameter then returns null and convertParams
		/// leaves the parameter out.
		/// </summary>
		public override void setParameter(QName name, XdmValue value)
		{
			try
			{
				suppliedParams.put(name.getStructuredQName(), value != null ? value.getUnderlyingValue().materialize() : null);
			}
			catch (XPathException e)
			{
				throw new SaxonApiUncheckedException(e);
			}
		}

		public override XdmValue getParameter(QName name)
		{
			GroundedValue v = suppliedParams.get(name.getStructuredQName());
			if (v != null)
			{
				return XdmValue.wrap(v);
			}
			return null;
		}

		public virtual void setThreadCount(int tc)
		{
			threadCount = tc;
		}

		/// <summary>
		/// Each source is validated by a ValidationTask on the executor; the call returns only
		/// after all tasks end or the wait fails.
		/// </summary>
		public override void validateMultiple(Iterable sources)
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration) processor.getUnderlyingConfiguration();
			// With multithreading disabled in the configuration a single worker thread is used.
			if (!config.getBooleanProperty(Feature.MULTITHREADING))
			{
				threadCount = 1;
			}
			if (threadCount < 1)
			{
				threadCount = 1;
			}
			ExecutorService executor = config.getMultithreadingFactory().makeExecutorService(threadCount);
			if (destination != null)
			{
				string str = "Cannot validate multiple documents when destination is set externally";
				throw new IllegalStateException(str);
			}
			Destination finalDest = null;
			// Synchronized because each task adds its report from its worker thread; reports
			// appear in completion order, not source order.
			List reports = Collections.synchronizedList(new ArrayList());
			// Merged reporting happens only when the current handler is a report generator; its
			// destination receives the combined output.
			if (invalidityHandler is InvalidityReportGeneratorEE)
			{
				finalDest = ((InvalidityReportGeneratorEE) invalidityHandler).getDestination();
			}
			InvalidityReportGenerator currentReportGen = null;
			ValidationCompletionAction currentCompletionAction = null;
			LinkedBlockingQueue queue = new LinkedBlockingQueue();
			Iterator sourceIterator = sources.iterator();
			while (true)
			{
				if (!sourceIterator.hasNext())
				{
					break;
				}
				Source source = (Source) sourceIterator.next();
				// Each source gets a fresh generator writing to its own XdmDestination, started on
				// this thread with the source's system id.
				if (finalDest != null)
				{
					XdmDestination xr = new XdmDestination();
					currentReportGen = processor.getUnderlyingConfiguration().createValidityReporter();
					((InvalidityReportGeneratorEE) currentReportGen).setDestination(xr);
					InvalidityReportGeneratorEE cr = (InvalidityReportGeneratorEE) currentReportGen;
					cr.setXsdVersion(processor.getUnderlyingConfiguration().getXsdVersion() != 11 ? "1.0" : "1.1");
					try
					{
						cr.startReporting(source.getSystemId());
					}
					catch (XPathException e)
					{
						e.printStackTrace();
					}
					currentCompletionAction = new ReportCollectingAction(cr, reports);
				}
				// Without merged reporting every task shares the validator's own invalidity
				// handler and has no completion action.
				Future future = executor.submit(new ValidationTask(this, source, finalDest != null ? currentReportGen : invalidityHandler, currentCompletionAction));
				queue.add(future);
			}
			// No more tasks are accepted; the wait below allows up to 24 hours for running ones.
			executor.shutdown();
			bool terminated = false;
			try
			{
				terminated = executor.awaitTermination(24L, TimeUnit.HOURS);
			}
			catch (InterruptedException)
			{
				// On interruption running tasks are cancelled and the thread's interrupt flag is
				// restored; terminated stays false, so the exception below follows.
				executor.shutdownNow();
				java.lang.Thread.currentThread().interrupt();
			}
			if (!terminated)
			{
				string str = "Some validation task(s) failed to complete within 24 hours";
				throw new SaxonApiException(str);
			}
			// Futures are checked in submission order. Outcomes holding an XPathException are not
			// rethrown; the first other exception aborts with a SaxonApiException.
			Iterator iterator = queue.iterator();
			while (iterator.hasNext())
			{
				Future future = (Future) iterator.next();
				try
				{
					Outcome outcome = (Outcome) future.get();
					java.lang.Exception exception = outcome.getException();
					if (exception != null && !(exception is XPathException))
					{
						throw new SaxonApiException(exception);
					}
				}
				catch (InterruptedException ex)
				{
					ex.printStackTrace();
				}
				catch (ExecutionException ex)
				{
					ex.printStackTrace();
				}
			}
			ExplicitLocation blank = ExplicitLocation.UNKNOWN_LOCATION;
			// Copies the top-level children of every collected report under one validation-reports
			// element in the saxon validation namespace.
			if (finalDest != null)
			{
				Receiver w = finalDest.getReceiver(config.makePipelineConfiguration(), config.obtainDefaultSerializationProperties());
				try
				{
					w.open();
					w.startDocument(0);
					FingerprintedQName qName = new FingerprintedQName("", "http://saxon.sf.net/ns/validation", "validation-reports");
					w.startElement(qName, Untyped.getInstance(), blank, 0);
					w.startContent();
					Iterator reportIterator = reports.iterator();
					while (reportIterator.hasNext())
					{
						XdmNode report = (XdmNode) reportIterator.next();
						Iterator childIterator = report.select(Steps.child()).asListOfNodes().iterator();
						while (childIterator.hasNext())
						{
							XdmNode child = (XdmNode) childIterator.next();
							child.getUnderlyingNode().copy(w, 0, blank);
						}
					}
					w.endElement();
					w.endDocument();
					w.close();
				}
				catch (XPathException e)
				{
					// The writer is closed on failure, ignoring a second error so the original one
					// is rethrown.
					try
					{
						w.close();
					}
					catch (XPathException)
					{
					}
					throw new SaxonApiException(e);
				}
			}
		}

		/// <summary>
		/// Validates one source synchronously through getReceiver; validity errors go to the
		/// current invalidity handler.
		/// </summary>
		public override void validate(Source source)
		{
			Configuration config = processor.getUnderlyingConfiguration();
			Receiver @out = getReceiver(config, source.getSystemId());
			try
			{
				// The report is labelled "1.1" when the configuration's XSD version is 11,
				// otherwise "1.0".
				if (invalidityHandler is InvalidityReportGenerator)
				{
					((InvalidityReportGenerator) invalidityHandler).setXsdVersion(config.getXsdVersion() != 11 ? "1.0" : "1.1");
				}
				invalidityHandler.startReporting(source.getSystemId());
				Sender.send(source, @out, @out.getPipelineConfiguration().getParseOptions());
			}
			catch (XPathException e)
			{
				throw new SaxonApiException(e);
			}
			finally
			{
				// endReporting runs even when validation fails, and its own errors are ignored so
				// the original exception propagates.
				if (invalidityHandler != null)
				{
					try
					{
						invalidityHandler.endReporting();
					}
					catch (XPathException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Uses the pipeline's configuration and no system id; the serialization properties are not
		/// used.
		/// </summary>
		public override Receiver getReceiver(PipelineConfiguration pipe, SerializationProperties @params)
		{
			return getReceiver(pipe.getConfiguration(), (string) null);
		}

		/// <summary>
		/// Closes and forgets the destination, so a later validation without a new destination goes
		/// to a Sink.
		/// </summary>
		public override void close()
		{
			if (destination != null)
			{
				destination.close();
				destination = null;
			}
		}

		/// <summary>
		/// Validates one source on a worker thread, reading the enclosing validator's fields while
		/// the task runs. It builds fresh parse options rather than those of a pipeline and sets up
		/// neither statistics nor a top-level package.
		/// </summary>
		internal class ValidationTask : java.util.concurrent.Callable
		{
			private Source source;

			private ValidationCompletionAction action;

			private InvalidityHandler handler;

			internal SchemaValidatorImpl @this;

			public ValidationTask(SchemaValidatorImpl validator, Source source, InvalidityHandler handler, ValidationCompletionAction action)
			{
				@this = validator;
				this.action = null;
				this.handler = null;
				this.source = source;
				this.handler = handler;
				this.action = action;
			}

			/// <summary>
			/// Returns an Outcome holding the caught exception or true. The completion action runs
			/// in finally, so a report is collected even when validation fails.
			/// </summary>
			public virtual Outcome call()
			{
				Configuration config = @this.processor.getUnderlyingConfiguration();
				try
				{
					Controller controller = new Controller(config);
					controller.getExecutable().setSchemaAware(true);
					PipelineConfiguration pipe = controller.makePipelineConfiguration();
					pipe.setUseXsiSchemaLocation(@this.useXsiSchemaLocation);
					pipe.setHostLanguage(Configuration.XML_SCHEMA);
					ParseOptions options = new ParseOptions();
					options.setCheckEntityReferences(true);
					options.setValidationParams(@this.convertParams(@this.suppliedParams, config.getDeclaredSchemaParameters()));
					options.setInvalidityHandler(handler);
					options.setCheckEntityReferences(true);
					options.setExpandAttributeDefaults(@this.expandAttributeDefaults);
					options.setSchemaValidationMode(!@this.lax ? Validation.STRICT : Validation.LAX);
					options.setSpaceStrippingRule(NoElementsSpaceStrippingRule.getInstance());
					options.setTopLevelType(@this.documentElementType);
					if (@this.documentElementName != null)
					{
						options.setTopLevelElement(new StructuredQName(@this.documentElementName.getPrefix(), @this.documentElementName.getNamespaceURI(), @this.documentElementName.getLocalName()));
					}
					// In validateMultiple the destination is always null here, so events go to a
					// Sink.
					Receiver r = @this.destination != null ? @this.destination.getReceiver(pipe, null) : new Sink(pipe);
					r.setPipelineConfiguration(pipe);
					Receiver val = config.getDocumentValidator(r, source.getSystemId(), options, null);
					Sender.send(source, val, options);
				}
				catch (XPathException e)
				{
					return new Outcome(e);
				}
				catch (SaxonApiException e)
				{
					return new Outcome(e);
				}
				finally
				{
					if (action != null)
					{
						action.finish();
					}
				}
				return new Outcome((object) java.lang.Boolean.valueOf(true));
			}

			/// <summary>
			/// Untyped Callable entry point, delegating to the typed call.
			/// </summary>
			object java.util.concurrent.Callable.call()
			{
				return call();
			}
		}

		/// <summary>
		/// Completion action that hands a task's finished report generator to collectReport.
		/// </summary>
		private sealed class ReportCollectingAction : ValidationCompletionAction
		{
			private readonly InvalidityReportGeneratorEE reporter;

			private readonly List reports;

			internal ReportCollectingAction(InvalidityReportGeneratorEE reporter, List reports)
			{
				this.reporter = reporter;
				this.reports = reports;
			}

			public void finish()
			{
				SchemaValidatorImpl.collectReport(reporter, reports);
			}
		}

		/// <summary>
		/// Called once by each ValidationTask when its validation ends, whether or not it
		/// succeeded.
		/// </summary>
		internal interface ValidationCompletionAction
		{
			void finish();
		}
	}
}
