// Stand-in for the base engine's LicenseException: a refused or missing licence, with a reason code.
namespace net.sf.saxon.trans
{
	public class LicenseException : java.lang.RuntimeException
	{
		private int reason;

		public LicenseException(string message, int reason) : base(message)
		{
			this.reason = reason;
		}

		protected LicenseException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual int getReason()
		{
			return reason;
		}

		public virtual void setReason(int reason)
		{
			this.reason = reason;
		}
	}
}
