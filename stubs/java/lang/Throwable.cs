// Stand-in for the Java class library's java.lang.Throwable, over .NET's exception.
namespace java.lang
{
	public class Throwable : global::System.Exception
	{
		// Java's detail message, which unlike .NET's Message may be null.
		private readonly string detailMessage;

		private global::System.Exception cause;

		private readonly global::System.Collections.Generic.List<global::System.Exception> suppressed = new global::System.Collections.Generic.List<global::System.Exception>();

		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
			detailMessage = message;
		}

		public Throwable(string message, global::System.Exception cause) : base(message, cause)
		{
			detailMessage = message;
		}

		public Throwable(global::System.Exception cause) : base(cause?.ToString(), cause)
		{
			detailMessage = cause?.ToString();
		}

		protected Throwable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			detailMessage = base.Message;
		}

		public virtual string getMessage()
		{
			return detailMessage;
		}

		// .NET's message follows the Java one, so .NET callers see what a subclass's getMessage says.
		public override string Message
		{
			get { return getMessage() ?? GetType().FullName; }
		}

		public virtual string getLocalizedMessage()
		{
			return getMessage();
		}

		public virtual global::System.Exception getCause()
		{
			return cause ?? InnerException;
		}

		public virtual Throwable initCause(global::System.Exception cause)
		{
			this.cause = cause;
			return this;
		}

		public virtual void printStackTrace()
		{
			global::System.Console.Error.WriteLine(ToString());
		}

		public virtual void printStackTrace(java.io.PrintStream s)
		{
			s.println(ToString());
		}

		public virtual void printStackTrace(java.io.PrintWriter s)
		{
			s.println(ToString());
		}

		public virtual StackTraceElement[] getStackTrace()
		{
			return new StackTraceElement[0];
		}

		public virtual void setStackTrace(StackTraceElement[] trace)
		{
		}

		public virtual Throwable fillInStackTrace()
		{
			return this;
		}

		public void addSuppressed(global::System.Exception e)
		{
			suppressed.Add(e);
		}

		public global::System.Exception[] getSuppressed()
		{
			return suppressed.ToArray();
		}

		public virtual string toString()
		{
			string message = getLocalizedMessage();
			return GetType().FullName + (message != null ? ": " + message : "");
		}

		public override string ToString()
		{
			return toString();
		}

		// Java members applied to any .NET exception, as the compiler of these files calls them.
		public static string instancehelper_getMessage(global::System.Exception e)
		{
			return e is Throwable t ? t.getMessage() : e.Message;
		}

		public static string instancehelper_getLocalizedMessage(global::System.Exception e)
		{
			return e is Throwable t ? t.getLocalizedMessage() : e.Message;
		}

		public static global::System.Exception instancehelper_getCause(global::System.Exception e)
		{
			return e is Throwable t ? t.getCause() : e.InnerException;
		}

		public static void instancehelper_printStackTrace(global::System.Exception e)
		{
			global::System.Console.Error.WriteLine(e.ToString());
		}

		public static void instancehelper_printStackTrace(global::System.Exception e, java.io.PrintStream s)
		{
			s.println(e.ToString());
		}

		public static string instancehelper_toString(global::System.Exception e)
		{
			return e is Throwable t ? t.toString() : e.GetType().FullName + (e.Message != null ? ": " + e.Message : "");
		}

		public static void instancehelper_addSuppressed(global::System.Exception e, global::System.Exception other)
		{
			if (e is Throwable t)
			{
				t.addSuppressed(other);
			}
		}

		public static StackTraceElement[] instancehelper_getStackTrace(global::System.Exception e)
		{
			return new StackTraceElement[0];
		}

		public static global::System.Exception instancehelper_initCause(global::System.Exception e, global::System.Exception cause)
		{
			return e is Throwable t ? t.initCause(cause) : e;
		}

		// Called by the compiler of these files before a throw; stack traces are .NET's own here.
		public static void suppressFillInStackTrace()
		{
		}

		// Called by the compiler of these files on an exception about to be rethrown.
		public static global::System.Exception unmap(global::System.Exception e)
		{
			return e;
		}
	}
}
