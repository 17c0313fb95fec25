namespace com.weldelia.ee.stream.adjunct
{
	using IKVM.Attributes;
	using net.sf.saxon;
	using net.sf.saxon.expr.instruct;
	using net.sf.saxon.functions;
	using net.sf.saxon.pattern;
	using com.weldelia.ee.stream;
	using com.weldelia.ee.trans;
	using System;

	public class CurrentGroupStreamer : StreamingAdjunct
	{
		public CurrentGroupStreamer()
		{
		}
		
        /// <summary>
        /// Determine how this adjunct will behave with streamed data.
        /// </summary>
        /// <param name="contextInfo">Information about the context item (the item that would be streamed).</param>
        /// <param name="reasons">If streaming is not possible, the reasons are added to this list, when it is supplied.</param>
        /// <returns>A {@link PostureAndSweep} representing the streamability of the expression.</returns>
        [Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			CurrentGroupCall currentGroup = (CurrentGroupCall) getExpression();
			ForEachGroup controllingInstruction = currentGroup.getControllingInstruction();
			// Without a controlling for-each-group there is no group to stream, so the call is
			// reported as roaming and free-ranging.
			if (controllingInstruction == null)
			{
				if (reasons != null)
				{
					reasons.add("The current-group() function has no containing xsl:for-each-group instruction");
				}
				
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// The group is as streamable as the for-each-group's select expression. A grounded
			// select consumes no stream, so current-group() is then grounded and motionless.
			PostureAndSweep inherent = Streamability.getStreamability(controllingInstruction.getSelectExpression(), contextInfo, reasons);
			if (inherent.getPosture() == Posture.GROUNDED)
			{
				return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			}
			// A streamed group can be read only once. Evaluating current-group() repeatedly in a
			// loop would need it again, so that case is not streamable.
			if (currentGroup.isInLoop())
			{
				if (reasons != null)
				{
					reasons.add("The current-group() function is evaluated repeatedly");
				}
				
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			return inherent;
		}
		
		/// <summary>
        /// Make a pattern from this instruction if possible.
        /// </summary>
        /// <param name="config">the Configuration</param>
        /// <returns>the corresponding streaming pattern</returns>
		public override Pattern toStreamingPattern(Configuration config)
		{
			return CurrentGroupPattern.getInstance();
		}
	}
}
