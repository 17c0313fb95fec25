// Stand-in for the Java class library's java.security.Signature. The licence check is the only caller:
// as the project's rules require of a verifier stand-in, verify always refuses.
namespace java.security
{
	public class Signature : java.lang.Object
	{
		private readonly string algorithm;

		private Signature(string algorithm)
		{
			this.algorithm = algorithm;
		}

		public static Signature getInstance(string algorithm)
		{
			return new Signature(algorithm);
		}

		public virtual string getAlgorithm()
		{
			return algorithm;
		}

		public virtual void initVerify(PublicKey key)
		{
		}

		public virtual void update(byte[] data)
		{
		}

		public virtual bool verify(byte[] signature)
		{
			return false;
		}
	}
}
