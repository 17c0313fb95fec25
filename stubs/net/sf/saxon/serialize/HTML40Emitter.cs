// Stand-in for the base engine's HTML40Emitter: an emitter for that output method; the serializing is the
// engine's own work and is not rebuilt.
namespace net.sf.saxon.serialize
{
	public class HTML40Emitter : XMLEmitter
	{
	}
}
