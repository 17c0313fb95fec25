// Stand-in for the Java class library's java.lang.StackTraceElement.
namespace java.lang
{
	public sealed class StackTraceElement : Object
	{
		private readonly string declaringClass;
		private readonly string methodName;
		private readonly string fileName;
		private readonly int lineNumber;

		public StackTraceElement(string declaringClass, string methodName, string fileName, int lineNumber)
		{
			this.declaringClass = declaringClass;
			this.methodName = methodName;
			this.fileName = fileName;
			this.lineNumber = lineNumber;
		}

		public string getClassName()
		{
			return declaringClass;
		}

		public string getMethodName()
		{
			return methodName;
		}

		public string getFileName()
		{
			return fileName;
		}

		public int getLineNumber()
		{
			return lineNumber;
		}

		public override string toString()
		{
			// Java prints "Native Method" for line -2; this prints the file or "Unknown Source".
			return declaringClass + "." + methodName + "(" + (fileName ?? "Unknown Source") + (lineNumber >= 0 && fileName != null ? ":" + lineNumber : "") + ")";
		}
	}
}
