namespace com.weldelia.validate
{
	using ProxyReceiver = net.sf.saxon.@event.ProxyReceiver;
	using Receiver = net.sf.saxon.@event.Receiver;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using PathMaintainer = net.sf.saxon.@event.PathMaintainer;
	using SaxonLocator = net.sf.saxon.@event.SaxonLocator;
	using ExpressionLocation = net.sf.saxon.expr.parser.ExpressionLocation;
	using Item = net.sf.saxon.om.Item;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using ValidationException = net.sf.saxon.type.ValidationException;
	using Navigator = net.sf.saxon.tree.util.Navigator;
	
	/// <summary>
	/// ValidatingFilter validates an event stream against a schema. The events that pass
	/// through this filter are unchanged.
	/// </summary>
	public class ValidatingFilter:ProxyReceiver
	{
		private ValidationContext validationContext;
		/// <summary>
		/// Flag indicating that this element is known to be invalid - either missing,
		/// or present but with invalid content - so that validation of its ancestors should
		/// not be reported.
		/// </summary>
		
		protected internal bool locallyInvalid = false;
		
		/// <summary>
		/// Create a ValidatingFilter
		/// </summary>
		/// <param name="next">the next receiver in the pipeline</param>

		public ValidatingFilter(Receiver next):base(next)
		{
		}

		/// <summary>
		/// Set the validation context, which defines parameters and options of the validation
		/// </summary>
		/// <param name="validationContext">the validation context</param>
		public virtual void  setValidationContext(ValidationContext validationContext)
		{
			this.validationContext = validationContext;
		}
		
		/// <summary>
		/// Get the validation context, which defines parameters and options of the validation
		/// </summary>
		/// <returns> the validation context</returns>
		
		public virtual ValidationContext getValidationContext()
		{
			return validationContext;
		}
		
		public virtual void  setConstraintChecker(ConstraintChecker checker)
		{
			validationContext.setConstraintChecker(checker);
		}
		
		/// <summary>
		/// Get the constraint checker if there is one
		/// </summary>
		/// <returns>the constraint checker, or null</returns>
		
		protected internal virtual ConstraintChecker getConstraintChecker()
		{
			return validationContext.getConstraintChecker();
		}

		/// <summary>
		/// Set the buffer used to hold the start tag details (this is an event between
		/// startDocument and attribute events)
		/// </summary>
		/// <param name="startTag">information about the start tag being read</param>
		public virtual void  setStartTagBuffer(StartTagBufferEE startTag)
		{
			validationContext.setStartTagBuffer(startTag);
		}
		
		/// <summary>
		/// Get the buffer containing information about the start tag.
		/// </summary>
		/// <returns> the buffer, or null if there is none</returns>
		
		public virtual StartTagBufferEE getStartTagBuffer()
		{
			return validationContext.getStartTagBuffer();
		}
		/// <summary>
		/// Type annotations on incoming events are not consulted, because this filter assigns types
		/// by validating.
		/// </summary>
		public override bool usesTypeAnnotations()
		{
			return false;
		}
		
		/// <summary>
		/// Items cannot be handled by this filter: they must be decomposed using a
		/// TreeReceiver before they reach it.
		/// </summary>
		/// <param name="item">the Item to be output</param>
		/// <param name="locationId">the location of the item</param>
		/// <param name="copyNamespaces">the namespace copying option</param>
		/// <exception cref="java.lang.IllegalStateException">always</exception>
		
		public override void  append(Item item, int locationId, int copyNamespaces)
		{
			// Only decomposed events can be checked, so a composite item reaching this filter is
			// always rejected.
			throw new java.lang.IllegalStateException("Items must be decomposed using a TreeReceiver before passing to a ValidatingFilter");
		}

		/// <summary>
		/// Report a validation error.
		/// </summary>
		/// <param name="err">the validation error</param>
		/// <param name="issueComment">set to true for explicit validator calls 
		/// (e.g. validate instruction),
		/// false for validation on element construction</param>
		/// <param name="locationId">Integer held in the LocationMap, identifying module
		/// and line number</param>
		/// <exception cref="ValidationException">if the error listener requests recovery from the error but recovery is not possible</exception>
		
		protected internal virtual void  reportValidationError(ValidationException err, bool issueComment, int locationId)
		{
			bool isComment = issueComment;
			
			// An error already passed to a listener is not reported, counted or commented again;
			// rethrown errors are marked as reported so they stop here as they climb through
			// enclosing validators.
			if (err.hasBeenReported())
			{
				return ;
			}
			// The source locator, error code, output path and context path are all attached before
			// the listener sees the error, so the listener receives the complete diagnostic.
			PipelineConfiguration pipe = getPipelineConfiguration();
			if (pipe.getLocationProvider() != null)
			{
				SaxonLocator locator = ExpressionLocation.getSourceLocator(locationId, pipe.getLocationProvider());
				err.setSourceLocator(locator);
			}
			err.setErrorCode(validationContext.getErrorCode());
			PathMaintainer path = (PathMaintainer) pipe.getComponent(typeof(PathMaintainer).FullName);
			if (path != null)
			{
				err.setPath(path.getAbsolutePath());
			}
			java.util.Stack stack = pipe.getAppliedItemStack();
			if (stack != null)
			{
				// The applied-item stack is scanned from the top down, so the context path comes
				// from the innermost node being processed; non-node items such as atomic values
				// are passed over.
				for (int i = stack.size() - 1; i >= 0; i--)
				{
					object o = stack.get(i);
					if (o is NodeInfo)
					{
						err.setContextPath(Navigator.getAbsolutePath((NodeInfo) o));
						break;
					}
				}
			}
			javax.xml.transform.ErrorListener listener = pipe.getErrorListener();
			if (listener == null)
			{
				// With no listener on the pipeline, the configuration-wide listener is used
				// instead.
				listener = pipe.getConfiguration().getErrorListener();
			}
			try
			{
				listener.error(err);
			}
			catch (javax.xml.transform.TransformerException e)
			{
				// A listener that throws ends validation rather than recovering. If the listener
				// threw a ValidationException, or wrapped one, that exception is rethrown, so its
				// own code and location survive; anything else is wrapped.
				javax.xml.transform.TransformerException toBeThrown = e;
				// message will already have been output via the ErrorListener
				err.setHasBeenReported(true);
				if (toBeThrown is ValidationException)
				{
					throw (ValidationException) toBeThrown;
				}
				if (toBeThrown.getException() is ValidationException)
				{
					throw (ValidationException) toBeThrown.getException();
				}
				throw new ValidationException(toBeThrown);
			}
			// The error counts only after the listener returns normally. Once the context reports
			// the limit is reached, validation stops with a fresh exception.
			if (validationContext.incrementErrorCount())
			{
				throw new ValidationException("Validation terminated - too many errors");
			}
			
			// If configured, output an XML comment detailing the error (to aid
			// diagnostics where an XSLT transformation produces schema-invalid
			// output, but it doesn't show up until the transformation is complete).
			// Note that this is a heuristic: there are situations where we decide
			// not to write the comment (because there is no opportunity to write
			// top-level comments or text), and others where we are not yet able to
			// do so (while validating an attribute node).
			
			if (isComment && pipe.getParseOptions().isAddCommentsAfterValidationErrors())
			{
				// The comment is written into the output stream itself, so it is only emitted when
				// the caller asks for it and the parse options enable it.
				comment("\nVALIDATION ERROR: " + err.getMessage() + '\n', locationId, 0);
			}
		}
		
		/// <summary>
		/// Report validation failure
		/// </summary>
		/// <exception cref="ValidationException"> if validation errors have been counted and the
		/// pipeline is not configured to recover from validation errors</exception>

		protected internal virtual void  reportIfInvalid()
		{
			// A null context means nothing was ever validated, so nothing is thrown. Errors
			// counted earlier are only turned into a failure here, at the end, unless the pipeline
			// is set to recover.
			if (validationContext != null && validationContext.getErrorCount() > 0 && !(getPipelineConfiguration().isRecoverFromValidationErrors()))
			{
				ValidationException err = new ValidationException("One or more validation errors were reported");
				if (validationContext.getErrorCode() != null)
				{
					err.setErrorCode(validationContext.getErrorCode());
				}
				else
				{
					// An error code recorded on the context takes precedence; otherwise the code
					// follows the host language, XTTE1510 under XSLT and XQDY0027 elsewhere.
					err.setErrorCode(getPipelineConfiguration().getHostLanguage() == net.sf.saxon.Configuration.XSLT ? "XTTE1510" : "XQDY0027");
				}
				throw err;
			}
		}
	}
}
