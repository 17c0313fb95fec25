// Stand-in for the Java class library's java.security.KeyFactory: keeps the encoded key it is given.
namespace java.security
{
	public class KeyFactory : java.lang.Object
	{
		private readonly string algorithm;

		private KeyFactory(string algorithm)
		{
			this.algorithm = algorithm;
		}

		public static KeyFactory getInstance(string algorithm)
		{
			return new KeyFactory(algorithm);
		}

		public virtual PublicKey generatePublic(spec.X509EncodedKeySpec keySpec)
		{
			// Unparsed here; Java rejects bad encodings with InvalidKeySpecException.
			return new EncodedKey(algorithm, keySpec.getEncoded());
		}

		private sealed class EncodedKey : java.lang.Object, PublicKey
		{
			private readonly string algorithm;
			private readonly byte[] encoded;

			internal EncodedKey(string algorithm, byte[] encoded)
			{
				this.algorithm = algorithm;
				this.encoded = encoded;
			}

			public string getAlgorithm()
			{
				return algorithm;
			}

			public byte[] getEncoded()
			{
				return encoded;
			}
		}
	}
}
