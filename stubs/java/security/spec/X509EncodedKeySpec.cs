// Stand-in for the Java class library's java.security.spec.X509EncodedKeySpec.
namespace java.security.spec
{
	public class X509EncodedKeySpec : java.lang.Object
	{
		private readonly byte[] encoded;

		public X509EncodedKeySpec(byte[] encoded)
		{
			this.encoded = encoded;
		}

		public virtual byte[] getEncoded()
		{
			return encoded;
		}
	}
}
