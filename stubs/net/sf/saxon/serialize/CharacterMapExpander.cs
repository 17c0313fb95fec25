// Stand-in for the base engine's CharacterMapExpander: a filter that applies character maps to
// text and attribute values on their way to the serializer.
namespace net.sf.saxon.serialize
{
	public class CharacterMapExpander : net.sf.saxon.@event.ProxyReceiver
	{
		public CharacterMapExpander(net.sf.saxon.@event.Receiver next) : base(next)
		{
		}
	}
}
