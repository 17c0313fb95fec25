// Stand-in for the base engine's FingerprintedQName: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class FingerprintedQName : net.sf.saxon.om.NodeName
	{
		public FingerprintedQName()
		{
		}

		public FingerprintedQName(string arg0, string arg1, string arg2, int arg3)
		{
			StructuredQName = new StructuredQName(arg0, arg1, arg2);
			fingerprint = arg3;
		}

		public FingerprintedQName(string arg0, string arg1, string arg2)
		{
			StructuredQName = new StructuredQName(arg0, arg1, arg2);
		}

		public FingerprintedQName(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.om.NamePool namePool1)
		{
			StructuredQName = structuredQName0;
			fingerprint = namePool1.allocateFingerprint(structuredQName0.getURI(), structuredQName0.getLocalPart());
		}

		public static FingerprintedQName fromClarkName(string arg0)
		{
			net.sf.saxon.om.StructuredQName name = net.sf.saxon.om.StructuredQName.fromClarkName(arg0);
			return new FingerprintedQName("", name.getURI(), name.getLocalPart());
		}

		public override string getURI()
		{
			return base.getURI();
		}
	}
}
