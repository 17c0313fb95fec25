/*
 * Forwards each item written to it straight to the SequenceReceiver given at construction. That
 * receiver also supplies the pipeline configuration passed to the base SequenceWriter.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;


namespace com.weldelia.ee.stream
{
	[SourceFile("SequenceTransmitter.java")]
	public class SequenceTransmitter : SequenceWriter
	{
		[LineNumberTable(new byte[]
		{
			159, 159, 110, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SequenceTransmitter(SequenceReceiver @out) : base(@out.getPipelineConfiguration())
		{
			this.sequenceReceiver = @out;
		}

		[LineNumberTable(new byte[]
		{
			159, 164, 112
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void write(Item item)
		{
			// The two integer arguments are fixed at 0 and 2 for every item.
			this.sequenceReceiver.append(item, 0, 2);
		}

		internal SequenceReceiver sequenceReceiver;
	}
}
