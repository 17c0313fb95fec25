// Stand-in for the base engine's SequenceNormalizerWithItemSeparator: a filter that turns a sequence
// into one document, with a separator between items; here it passes events on.
namespace net.sf.saxon.@event
{
	public class SequenceNormalizerWithItemSeparator : ProxyReceiver
	{
		private readonly string separator;

		public SequenceNormalizerWithItemSeparator(Receiver next, string separator) : base(next)
		{
			this.separator = separator;
		}
	}
}
