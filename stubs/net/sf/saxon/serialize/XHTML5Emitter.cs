// Stand-in for the base engine's XHTML5Emitter: an emitter for that output method; the serializing is the
// engine's own work and is not rebuilt.
namespace net.sf.saxon.serialize
{
	public class XHTML5Emitter : XMLEmitter
	{
	}
}
