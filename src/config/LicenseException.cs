namespace com.weldelia.config
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;

	using IKVM.Attributes;

	/// <summary>
	/// This carries one of the reason codes below, so callers can tell missing, expired and invalid
	/// licenses apart.
	/// </summary>
	[Serializable]
	public class LicenseException : net.sf.saxon.trans.LicenseException
	{
		/// <summary>
		/// The reason for the failure (a constant)
		/// </summary>
		private int reason;

		/// <summary>
		/// The reason codes are compared by value, for example against NOT_FOUND when choosing a
		/// fallback search, so the existing numbers must stay as they are.
		/// </summary>
		public const int EXPIRED = 1;

		public const int INVALID = 2;

		public const int NOT_FOUND = 3;

		public const int WRONG_FEATURES = 4;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LicenseException(string message, int reason)
			: base(message, reason)
		{
			this.reason = reason;
		}

		/// <summary>
		/// Get the reason for the failure
		/// </summary>
		/// <returns>one of constants NOT_FOUND, EXPIRED, INVALID, WRONG_FEATURES</returns>
		public override int getReason()
		{
			return reason;
		}

		/// <summary>
		/// Set the reason for the failure
		/// </summary>
		/// <param name="reason">Set the reason for the failure</param>
		public override void setReason(int reason)
		{
			this.reason = reason;
		}

		/// <summary>
		/// This constructor supports serialization. The reason code is not written to the
		/// serialization info here.
		/// </summary>
		[HideFromJava]
		protected LicenseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
