namespace com.weldelia.stream.adjunct {
		using System.Collections.Generic;
		using Expression = net.sf.saxon.expr.Expression;
		using ForEachGroup = net.sf.saxon.expr.instruct.ForEachGroup;
		using Configuration = net.sf.saxon.Configuration;
		using Pattern = net.sf.saxon.pattern.Pattern;
		using XPathException = net.sf.saxon.trans.XPathException;
		using WatchMaker = com.weldelia.stream.watch.WatchMaker;

		/// <summary>
		/// Streaming support for the xsl:for-each-group instruction.
		/// </summary>

		public class ForEachGroupAdjunct : StreamingAdjunct {

		/// <summary>
		/// Get a WatchMaker: a factory for the Watch object that will be used to monitor the execution rules
		/// (during push processing) to determine when this expression or any of its subexpressions consume
		/// nodes from the input stream. This method is only called if the expression has been determined to
		/// satisfy the rules for streamability using a call on getInversion()
		/// </summary>
		/// <param name="expression">The expression to be streamed</param>
		/// <param name="reasonsForFailure">List of error messages providing diagnostics. This should normally be null,
		/// but the method can be called subsequent to getInversion where it would otherwise be difficult to return
		/// diagnostics. If non-null, a reason why the supplied expression cannot be streamed should be added
		/// to the list.</param>
		/// <returns> a WatchMaker if the expression can potentially be streamed, or otherwise null.</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if the expression cannot be streamed</exception>

		public override WatchMaker getWatchMaker(Expression expression, java.util.List reasonsForFailure) {
			Configuration config = getConfiguration();
			ForEachGroup instr = (ForEachGroup)expression;
			Expression select = instr.getSelectExpression();
			Expression action = instr.getActionExpression();
			XPathException err;
			// group-by is rejected before anything else is examined. Only the other grouping
			// algorithms can reach pattern construction and inversion.
			if (instr.getAlgorithm() == net.sf.saxon.expr.instruct.ForEachGroup.GROUP_BY) {
				err = new XPathException("In a streamable for-each-group, cannot handle group-by");
				err.setErrorCode("SXST0070");
				err.setLocator(expression);
				throw err;
			} else if (ExpressionInverter.consumesStream(action)) {
				err = new XPathException("In a streamable for-each-group, the body must not consume the stream except by use of the bind-group variable");
				err.setErrorCode("SXST0071");
				err.setLocator(expression);
				throw err;
			}
			// The select expression must be expressible as a streaming pattern. Any diagnostics
			// produced while building it go into reasonsForFailure.
			Pattern sp = StreamingPatternMaker.makeStreamingPattern(select, config, reasonsForFailure);
			if (sp == null) {
				err = new XPathException("In a streamable for-each-group, if the body reads the streamed input then the select expression must select nodes from the streamed input");
				err.setErrorCode("SXST0070");
				err.setLocator(expression);
				throw err;
			} else if (ExpressionInverter.isUpwardsExpression(select)) {
				err = new XPathException("In a streamable for-each-group, it is not permissible to navigate to an ancestor of the context node and then down to its descendants");
				err.setErrorCode("SXST0071");
				err.setLocator(expression);
				throw err;
			}
			// Failures from here on are reported as a diagnostic with a null result. The checks
			// above throw to the caller instead.
			try {
				ExpressionInverter inverter = new ExpressionInverter(config);
				// A conditional body is refused by throwing. The catch below turns this into a
				// diagnostic.
				if (action is net.sf.saxon.expr.instruct.Choose) {
					throw new net.sf.saxon.trans.XPathException("Saxon cannot stream an xsl:for-each-group expression whose body is a conditional");
				} else {
					Inversion inv = inverter.invertExpression(action);
					return new ForEachGroupWatchMaker(this, instr, inv, sp);
				}
			} catch (XPathException e) {
				if (reasonsForFailure != null) {
					reasonsForFailure.add(e.Message);
				}
				return null;
			}
		}

		}

}
