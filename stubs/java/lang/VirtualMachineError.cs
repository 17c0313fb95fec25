// Stand-in for the Java class library's java.lang.VirtualMachineError.
namespace java.lang
{
	/// <summary>
	/// Not abstract here, unlike Java's.
	/// </summary>
	[global::System.Serializable]
	public class VirtualMachineError : Error
	{
		public VirtualMachineError()
		{
		}

		public VirtualMachineError(string message) : base(message)
		{
		}

		public VirtualMachineError(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public VirtualMachineError(global::System.Exception cause) : base(cause)
		{
		}

		protected VirtualMachineError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
