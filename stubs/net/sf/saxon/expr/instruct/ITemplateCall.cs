// Stand-in for the base engine's ITemplateCall: an instruction that calls templates with parameters.
namespace net.sf.saxon.expr.instruct
{
	public interface ITemplateCall
	{
		net.sf.saxon.expr.instruct.WithParam[] getActualParams();

		net.sf.saxon.expr.instruct.WithParam[] getTunnelParams();
	}
}
