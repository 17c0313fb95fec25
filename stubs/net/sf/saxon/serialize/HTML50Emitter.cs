// Stand-in for the base engine's HTML50Emitter: an emitter for that output method, writing as
// HTMLEmitter does.
namespace net.sf.saxon.serialize
{
	public class HTML50Emitter : HTMLEmitter
	{
	}
}
