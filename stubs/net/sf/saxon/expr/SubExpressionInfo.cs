// Stand-in for the base engine's SubExpressionInfo: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SubExpressionInfo : java.lang.Object
	{
		public SubExpressionInfo()
		{
		}

		public SubExpressionInfo(object arg0, bool arg1, bool arg2, int arg3)
		{
		}

		public net.sf.saxon.expr.Expression expression;

		public bool hasSameFocus;

		public bool isEvaluatedRepeatedly;

		public int syntacticContext;
	}
}
