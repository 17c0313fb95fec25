// Stand-in for the base engine's StringLiteral: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class StringLiteral : net.sf.saxon.expr.Expression
	{
		public StringLiteral()
		{
		}

		private string stringValue;

		public StringLiteral(global::java.lang.CharSequence charSequence0)
		{
			this.stringValue = charSequence0 == null ? null : charSequence0.toString();
		}

		public virtual string getStringValue()
		{
			return stringValue;
		}

		public virtual void setLocation(object arg0)
		{
			base.setLocation((net.sf.saxon.expr.parser.Location)arg0);
		}
	}
}
