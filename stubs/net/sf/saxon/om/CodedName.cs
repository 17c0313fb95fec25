// Stand-in for the base engine's CodedName: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class CodedName : net.sf.saxon.om.NodeName
	{
		public CodedName()
		{
		}

		public CodedName(int arg0, string arg1, object arg2)
		{
			NamePool pool = (NamePool)arg2;
			StructuredQName = new StructuredQName(arg1, pool.getURI(arg0), pool.getLocalName(arg0));
			fingerprint = arg0;
		}

		public CodedName(int arg0, object arg1)
		{
			NamePool pool = (NamePool)arg1;
			StructuredQName = new StructuredQName("", pool.getURI(arg0), pool.getLocalName(arg0));
			fingerprint = arg0;
		}
	}
}
