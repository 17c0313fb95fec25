// Stand-in for the base engine's PatternParser30: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternParser30 : net.sf.saxon.expr.parser.XPathParser
	{
		private net.sf.saxon.expr.parser.ParserExtension parserExtension;

		public virtual void setParserExtension(net.sf.saxon.expr.parser.ParserExtension hofParserExtension0)
		{
			this.parserExtension = hofParserExtension0;
		}
	}
}
