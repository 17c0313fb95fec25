// Stand-in for the base engine's Data_1: fn:data#1, the atomized value of its argument.
namespace net.sf.saxon.functions
{
	public class Data_1 : net.sf.saxon.functions.SystemFunction
	{
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			return net.sf.saxon.expr.Atomizer.atomize(arguments[0]);
		}
	}
}
