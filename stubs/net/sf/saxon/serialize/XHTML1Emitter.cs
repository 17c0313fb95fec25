// Stand-in for the base engine's XHTML1Emitter: an emitter for that output method; the serializing is the
// engine's own work and is not rebuilt.
namespace net.sf.saxon.serialize
{
	public class XHTML1Emitter : XMLEmitter
	{
	}
}
