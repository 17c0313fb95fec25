/*
 * Supplies the streaming treatment of a context-switching for-each expression. getStreamability
 * classifies the expression from the codes of its controlling and controlled parts and appends
 * text to reasons on several paths that return 3. getWatchMaker picks one of three watch makers,
 * depending on what makeStreamingPattern reports for the whole expression and on whether the body
 * consumes the stream; in that case the body is inverted. getFeedMaker rejects bodies whose
 * dependency mask has bit 8 and otherwise returns a ForEachFeedMaker.
 */
namespace com.weldelia.stream.adjunct
{
    public class ForEachAdjunct : StreamingAdjunct
    {

        public ForEachAdjunct()
        {
        }

        /// <summary>
        /// Combines g1, the controlling part's code under syntactic context 3, with g2, the
        /// controlled part's code under the caller's syntactic context. Bit 65536 of the
        /// controlling part's special properties decides whether the two parts are judged together
        /// or the controlling part is classified on its own.
        /// </summary>
        public static int getStreamability(net.sf.saxon.expr.ContextSwitchingExpression expression, int syntacticContext, bool allowExtensions, java.util.List reasons)
        {
            var allow = allowExtensions;
            var config = ((net.sf.saxon.expr.Expression)(object)expression).getExecutable().getConfiguration();
            var th = config.getTypeHierarchy();
            // With extensions allowed and a non-zero syntactic context, a path that
            // isInheritedAttributePath accepts returns 0 at once, before either part is inspected.
            if (allow && syntacticContext != 0 && net.sf.saxon.expr.SlashExpression.isInheritedAttributePath((net.sf.saxon.expr.Expression)(object)expression))
            {
                return 0;
            }
            var controlling = expression.getControllingExpression();
            var controlled = expression.getControlledExpression();
            // Looks through an ItemChecker wrapper so that the checked expression underneath
            // decides the result.
            if (controlling is net.sf.saxon.expr.ItemChecker)
            {
                controlling = ((net.sf.saxon.expr.ItemChecker) controlling).getBaseExpression();
            }
            // When the controlling part is just the context item, the result is entirely the
            // body's code in the caller's syntactic context.
            if (controlling is net.sf.saxon.expr.ContextItemExpression)
            {
                return controlled.getStreamability(syntacticContext, allow, reasons);
            }
            // Without bit 65536, the body is not consulted at all, and the controlling part alone
            // is classified in context 3.
            if ((controlling.getSpecialProperties() & 65536) == 0)
            {
                return controlling.getStreamability(3, allow, reasons);
            }
            var g1 = controlling.getStreamability(3, allow, reasons);
            // A code of 3 from the controlling part ends the check without looking at the body.
            if (g1 == 3)
            {
                return g1;
            }
            int g2;
            // With g1 of 0, an attribute-typed selection returns 0 unless the body scores 3, which
            // gives 3 with the attribute reason. Any other selection returns 0 only if the body
            // also scores 0 and otherwise returns 3 with the ancestor reason, so g1=0 with a
            // non-attribute type and g2=2 gives 3.
            if (g1 == 0)
            {
                if (th.isSubType(controlling.getItemType(th), net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE))
                {
                    g2 = controlled.getStreamability(syntacticContext, allow, reasons);
                    if (g2 != 3)
                    {
                        return 0;
                    }
                    reasons.@add("Selection of attribute node allows arbitrary navigation");
                    return 3;
                }
                g2 = controlled.getStreamability(syntacticContext, allow, reasons);
                if (g2 == 0)
                {
                    return 0;
                }
                reasons.@add("Selection of ancestor node allows arbitrary navigation");
                return 3;
            }
            g2 = controlled.getStreamability(syntacticContext, allow, reasons);
            // An attribute-typed controlling part, with extensions allowed and a non-zero context,
            // turns a body code of 2 into 0, so it takes the g2==0 branch below.
            if (allow && g2 == 2 && syntacticContext != 0 && th.isSubType(controlling.getItemType(th), net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE))
            {
                g2 = 0;
            }
            // With a body of 0, the result is g1, unless the body also has bit 65536 and the
            // context is not 3; then the controlling part is classified again in the caller's own
            // context.
            if (g2 == 0)
            {
                if ((controlled.getSpecialProperties() & 65536) == 0)
                {
                    return g1;
                }
                if (syntacticContext == 3)
                {
                    return g1;
                }
                return controlling.getStreamability(syntacticContext, allow, reasons);
            }
            if (g2 == 3)
            {
                return g2;
            }
            // For any remaining g2, an incrementally consuming controlling part passes g2 through.
            // Otherwise a streaming pattern for it gives 2 when extensions are allowed, and
            // failing both the result is 3 with a reason.
            if (Streamability.isIncrementallyConsuming(controlling))
            {
                return g2;
            }
            if (allow && StreamingPatternMaker.makeStreamingPattern(controlling, config, reasons) != null)
            {
                return 2;
            }
            reasons.@add("Non-streamable path expression {" + expression + "}");
            return 3;
        }

        /// <summary>
        /// preds collects what makeStreamingPattern reports for the whole expression, and an empty
        /// list leads straight to a SimplePatternWatchMaker over forEachPattern. Otherwise an
        /// expression whose own code in context 0 is 0 yields null, and the rest splits on bit
        /// 65536 of the controlling part and on whether the body consumes the stream.
        /// </summary>
        public override com.weldelia.stream.watch.WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure)
        {
            var config = this.getConfiguration();
            var preds = new java.util.ArrayList();
            var forEachPattern = StreamingPatternMaker.makeStreamingPattern(expression,
                    config, preds);
            if (preds.isEmpty())
            {
                return new SimplePatternWatchMaker(this, forEachPattern);
            }
            else if (expression.getStreamability(
                    0, true, new java.util.ArrayList()) == 0)
            {
                return null;
            }
            else
            {
                var controlling = ((net.sf.saxon.expr.ContextSwitchingExpression)(object) expression).getControllingExpression()
                ;
                var controlled = ((net.sf.saxon.expr.ContextSwitchingExpression)(object) expression).getControlledExpression()
                ;
                if ((controlling.getSpecialProperties() & 65536
                    ) != 0 && ExpressionInverter.consumesStream(
                        controlled))
                {
                    // if the body of the for-each reads from the stream, then we have to invert the expression
                    // that controls it
                    var controllingPattern = StreamingPatternMaker.makeStreamingPattern(
                            controlling, config, reasonsForFailure);
                    // Both checks below throw with the expression as locator: no pattern for the
                    // controlling part gives SXST0070, and an upward controlling path gives
                    // SXST0071.
                    if (controllingPattern == null)
                    {
                        var exception0 = new net.sf.saxon.trans.XPathException(
                                    "In a streamable for-each, if the body reads the streamed input then the select expression must select nodes from the streamed input");
                        exception0.setErrorCode("SXST0070");
                        exception0.setLocator((javax.xml.transform.SourceLocator) expression);
                        throw exception0;
                    }
                    if (ExpressionInverter.isUpwardsExpression(controlling))
                    {
                        var exception1 = new net.sf.saxon.trans.XPathException(
                                    "In a streamable for-each, it is not permissible to navigate to an ancestor of the context node and then down to its descendants");
                        exception1.setErrorCode("SXST0071");
                        exception1.setLocator((javax.xml.transform.SourceLocator) expression);
                        throw exception1;
                    }
                    ExpressionInverter inverter;
                    Inversion inversion;
                    // A failed inversion is not thrown on; its message is added to
                    // reasonsForFailure and null is returned.
                    try
                    {
                        inverter = new ExpressionInverter(config);
                        inversion = inverter.invertExpression(controlled);
                        return new InvertedWatchMaker(this, expression,
                                controllingPattern, inversion);
                    }
                    catch (net.sf.saxon.trans.XPathException ex)
                    {
                        reasonsForFailure.@add(java.lang.Throwable.instancehelper_getMessage(
                                ex));
                        return null;
                    }
                }
                else
                {
                    // otherwise, we don't
                    var controllingPattern = StreamingPatternMaker.makeStreamingPattern(
                            controlling, config, reasonsForFailure);
                    // A pattern for the controlling part alone gives a
                    // ControlledPatternWatchMaker; without one, null is returned, and
                    // makeStreamingPattern's reasons stay in reasonsForFailure.
                    if (controllingPattern != null)
                    {
                        return new ControlledPatternWatchMaker(this, expression,
                                controllingPattern);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Refuses a body whose dependency mask has bit 8, raising SXST0067 with the expression as
        /// locator, and the error message ties this to last(). Otherwise it wraps the parameter in
        /// a new ForEachFeedMaker.
        /// </summary>
        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression parameter, int arg)
        {
            var cse = (net.sf.saxon.expr.ContextSwitchingExpression)(object) parameter;
            var dependencies = cse.getControlledExpression().getDependencies();
            if ((dependencies & 8) != 0)
            {
                var exception0 = new net.sf.saxon.trans.XPathException(
                        "Cannot use last() in the body of xsl:for-each when processing streamed input");
                exception0.setErrorCode("SXST0067");
                exception0.setLocator((javax.xml.transform.SourceLocator)(net.sf.saxon.expr.Expression)(object) cse);
                throw exception0;
            }
            var fs = new ForEachFeedMaker(this, parameter);
            return fs;
        }
    }
}
