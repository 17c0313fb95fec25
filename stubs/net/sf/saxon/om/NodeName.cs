// Stand-in for the base engine's NodeName: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NodeName : java.lang.Object
	{
		protected internal int fingerprint = -1;

		public override bool equals(object obj)
		{
			return obj is NodeName other && other.getURI() == getURI() && other.getLocalPart() == getLocalPart();
		}

		public override int hashCode()
		{
			return StructuredQName == null ? 0 : StructuredQName.GetHashCode();
		}

		public int LocalPart;

		public string Prefix;

		public net.sf.saxon.om.StructuredQName StructuredQName;

		public int URI;

		public virtual int allocateNameCode(net.sf.saxon.om.NamePool namePool0)
		{
			return namePool0.allocate(getPrefix(), getURI(), getLocalPart());
		}

		public virtual string getDisplayName()
		{
			return StructuredQName.getDisplayName();
		}

		public virtual int getFingerprint()
		{
			return fingerprint;
		}

		public virtual string getLocalPart()
		{
			return StructuredQName.getLocalPart();
		}

		public virtual int getNameCode()
		{
			return fingerprint;
		}

		public virtual net.sf.saxon.om.NamespaceBinding getNamespaceBinding()
		{
			return new NamespaceBinding(getPrefix(), getURI());
		}

		public virtual string getPrefix()
		{
			return StructuredQName.getPrefix();
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return StructuredQName;
		}

		public virtual string getURI()
		{
			return StructuredQName.getURI();
		}

		public virtual bool hasFingerprint()
		{
			return fingerprint >= 0;
		}

		public virtual bool hasURI(string arg0)
		{
			return getURI() == arg0;
		}

		public virtual bool isInNamespace(string arg0)
		{
			return getURI() == arg0;
		}

		public virtual int obtainFingerprint(net.sf.saxon.om.NamePool namePool0)
		{
			return hasFingerprint() ? fingerprint : namePool0.allocateFingerprint(getURI(), getLocalPart());
		}
	}
}
