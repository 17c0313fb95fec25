// Stand-in for the Java class library's javax.script.ScriptException.
namespace javax.script
{
	[global::System.Serializable]
	public class ScriptException : java.lang.Exception
	{
		public ScriptException()
		{
		}

		public ScriptException(string message) : base(message)
		{
		}

		public ScriptException(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public ScriptException(global::System.Exception cause) : base(cause)
		{
		}

		protected ScriptException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
