// Stand-in for the base engine's TupleExpression: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class TupleExpression : java.lang.Object
	{
		private global::java.util.ArrayList variables;

		public virtual void setVariables(global::java.util.ArrayList arrayList0)
		{
			this.variables = arrayList0;
		}
	}
}
