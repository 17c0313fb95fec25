/*
 * Pattern adjunct that only passes its pattern to PatternADJ and adds no behaviour.
 */
#region Using directives


using net.sf.saxon.pattern;

#endregion

namespace com.weldelia.ee.pattern
{
	public class BooleanExpressionPatternADJ : PatternADJ
	{
		#region Constructors

		public BooleanExpressionPatternADJ(net.sf.saxon.pattern.Pattern p) : base(p)
		{
		}

		#endregion
	}
}
