// Stand-in for the base engine's SequenceNormalizerWithSpaceSeparator: a filter that turns a sequence
// into one document; here it passes events on.
namespace net.sf.saxon.@event
{
	public class SequenceNormalizerWithSpaceSeparator : ProxyReceiver
	{
		public SequenceNormalizerWithSpaceSeparator(Receiver next) : base(next)
		{
		}
	}
}
