namespace com.weldelia.stream.adjunct
{
	using ApplyTemplates = net.sf.saxon.expr.instruct.ApplyTemplates;
	using WithParam = net.sf.saxon.expr.instruct.WithParam;
	using Pattern = net.sf.saxon.pattern.Pattern;
	using Mode = net.sf.saxon.trans.Mode;
	using XPathException = net.sf.saxon.trans.XPathException;
	using FeedMaker = com.weldelia.stream.feed.FeedMaker;
	using WatchMaker = com.weldelia.stream.watch.WatchMaker;
	using StreamingAdjunct = com.weldelia.stream.adjunct.StreamingAdjunct;
	using ExpressionInverter = com.weldelia.stream.bytecode.ExpressionInverter;
	using StreamingPatternMaker = com.weldelia.stream.pattern.StreamingPatternMaker;

	/// <summary>
	/// A <code>StreamingAdjunct</code> for the Saxon <code>ApplyTemplates</code>
	/// instruction. (The instruction is generated to process the content of a template
	/// rule when <code>xsl:apply-templates</code> is used to process the children of
	/// the matched node).
	/// </summary>
	public class ApplyTemplatesAdjunct : StreamingAdjunct
	{

        /// <summary>
        /// Check the with-params for
        /// (a) expression that consumes a stream,
        /// (b) expression that returns a streamed node.
        /// </summary>
        /// <param name="params"> the supplied template parameters
        /// </param>
        /// <exception cref="XPathException"> </exception>
		protected internal static void checkParams(WithParam[] @params)
		{
			// A null array means no parameters were supplied, so nothing is checked.
			if (@params != null)
			{
				WithParam[] list = @params;
				int length = list.Length;
				for (int i = 0; i < length; ++i)
				{
					WithParam @param = list[i];
					net.sf.saxon.expr.Expression ex = @param.getSelectExpression();
					XPathException err;
					// The stream-consumption test runs first, so an initializer that fails both
					// tests reports SXST0068 rather than SXST0069.
					if (ExpressionInverter.consumesStream(ex))
					{ 
						err = new XPathException("In streaming mode, the initializing expression of a template parameter is not " + "allowed to navigate into the subtree rooted at the context node");
						err.setErrorCode("SXST0068");
						// The parameter's select expression serves as the locator, so the error
						// points at the offending initializer.
						err.setLocator(ex);
						throw err;
					}
					if (ExpressionInverter.returnsStreamedNode(ex))
					{
						err = new XPathException("In streaming mode, a parameter passed to a template must not be bound to a node in the streamed input document");
						err.setErrorCode("SXST0069");
						err.setLocator(ex);
						throw err;
					}
				}
			}
		}




		/// <summary>
		/// Return a <seealso cref="WatchMaker"/> for the streamable expression.
		/// </summary>
		/// <param name="expression">  the expression tp be made streamable. </param>
		/// <param name="reasonsForFailure"> where diagnostics explaining why the expression is not
		///          streamable should be collected </param>
		/// <returns> a <seealso cref="WatchMaker"/> for the expression
		///          or null if the expression is not streamable </returns>
		/// <exception cref="XPathException"> if problems are found making the
		///          expression streamable. </exception>
		public override WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure)
		{
			Mode mode = ((ApplyTemplates)expression).getMode();
			net.sf.saxon.expr.Expression select = ((ApplyTemplates)expression).getSelectExpression();
			WithParam[] actualParams = ((ApplyTemplates)expression).getActualParams();
			WithParam[] tunnelParams= ((ApplyTemplates)expression).getTunnelParams();
			// Ordinary and tunnel parameters are both checked, and any failure throws before the
			// select expression is examined at all.
			checkParams(actualParams);
			checkParams(tunnelParams);

            // A null pattern means the select could not be made into a streaming pattern; the
            // reasons go into reasonsForFailure and null is returned instead of throwing.
            Pattern selectPtn = StreamingPatternMaker.makeStreamingPattern(select, getConfiguration(), reasonsForFailure);

            if (selectPtn != null)
            {
                // The strict motionless test is tried first. The relaxed test (argument true) is
                // accepted only when the allow-streamability-extensions property is true.
                if (selectPtn.isMotionless(false) == false)
                {
                    // The property value is cast to java.lang.Boolean. SXST0064 is thrown if the
                    // relaxed test fails or extensions are not allowed.
                    if (selectPtn.isMotionless(true) == false ||
                        ! ((java.lang.Boolean)getConfiguration().getConfigurationProperty("http://saxon.sf.net/feature/allow-streamability-extensions")).booleanValue())
                    {
                        XPathException err = new XPathException("The select expression cannot be used for a streamable template " + "because it is not a pure downwards selection", expression);
                        err.setErrorCode("SXST0064");
                        throw err;
                    }
                }

                return new ApplyTemplatesWatchMaker(this, mode, expression, selectPtn);
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		/// Return a <seealso cref="FeedMaker"/> for the streamable expression.
		/// </summary>
		/// <param name="expr"> the expression tp be made streamable. </param>
		/// <param name="arg"> effect depends on the kind of expression </param>
		/// <returns> a <seealso cref="FeedMaker"/> for the expression.
		/// </returns>
		/// <exception cref="XPathException"> if problems are found making the
		///          expression streamable. </exception>
		public override FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expr, int arg)
		{
			// arg is not used here; the feed maker depends only on the expression.
			return new ApplyTemplatesFeedMaker(this, expr);
		}

	}

}
