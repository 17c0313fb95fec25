// Stand-in for the base engine's Valve: passes a document to its main receiver, or to the second
// receiver when the top element is in the given namespace; wasDiverted() tells which.
namespace net.sf.saxon.@event
{
	public class Valve : ProxyReceiver
	{
		private readonly string testNamespace;

		private readonly Receiver alternative;

		private bool opened;

		private int documentProperties = -1;

		private bool decided;

		private bool diverted;

		public Valve(string testNamespace, Receiver primary, Receiver secondary) : base(primary)
		{
			this.testNamespace = testNamespace;
			this.alternative = secondary;
		}

		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			alternative.setPipelineConfiguration(pipe);
		}

		// The start of the document is held back until the top element shows where it goes.
		public override void open()
		{
			opened = true;
		}

		public override void startDocument(int properties)
		{
			documentProperties = properties;
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (!decided)
			{
				decided = true;
				if (nameCode.hasURI(testNamespace))
				{
					diverted = true;
					setUnderlyingReceiver(alternative);
				}
				if (opened)
				{
					base.open();
				}
				if (documentProperties != -1)
				{
					base.startDocument(documentProperties);
				}
			}
			base.startElement(nameCode, typeCode, location, properties);
		}

		public virtual bool wasDiverted()
		{
			return diverted;
		}
	}
}
