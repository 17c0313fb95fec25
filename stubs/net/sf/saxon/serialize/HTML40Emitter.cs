// Stand-in for the base engine's HTML40Emitter: an emitter for that output method, writing as
// HTMLEmitter does.
namespace net.sf.saxon.serialize
{
	public class HTML40Emitter : HTMLEmitter
	{
	}
}
