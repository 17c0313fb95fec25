// Stand-in for the Java class library's java.lang.Thread, over a .NET thread.
namespace java.lang
{
	public class Thread : Object, Runnable
	{
		[global::System.ThreadStatic]
		private static Thread current;

		private readonly Runnable target;
		private global::System.Threading.Thread thread;
		private string name;
		private bool daemon;
		private volatile bool interrupted;

		public Thread()
		{
		}

		public Thread(Runnable target)
		{
			this.target = target;
		}

		public Thread(Runnable target, string name)
		{
			this.target = target;
			this.name = name;
		}

		public Thread(string name)
		{
			this.name = name;
		}

		public static Thread currentThread()
		{
			if (current == null)
			{
				current = new Thread(global::System.Threading.Thread.CurrentThread.Name);
				current.thread = global::System.Threading.Thread.CurrentThread;
			}
			return current;
		}

		public virtual void run()
		{
			target?.run();
		}

		public virtual void start()
		{
			thread = new global::System.Threading.Thread(() =>
			{
				current = this;
				run();
			});
			thread.IsBackground = daemon;
			if (name != null)
			{
				thread.Name = name;
			}
			thread.Start();
		}

		public void join()
		{
			thread?.Join();
		}

		public void join(long millis)
		{
			thread?.Join(global::System.TimeSpan.FromMilliseconds(millis));
		}

		public virtual void interrupt()
		{
			interrupted = true;
			if (thread != null && thread != global::System.Threading.Thread.CurrentThread)
			{
				thread.Interrupt();
			}
		}

		public bool isInterrupted()
		{
			return interrupted;
		}

		public static bool interrupted_()
		{
			bool was = currentThread().interrupted;
			currentThread().interrupted = false;
			return was;
		}

		public bool isAlive()
		{
			return thread != null && thread.IsAlive;
		}

		public void setDaemon(bool on)
		{
			daemon = on;
		}

		public bool isDaemon()
		{
			return daemon;
		}

		public string getName()
		{
			return name;
		}

		public void setName(string name)
		{
			this.name = name;
		}

		public long getId()
		{
			// Gives 0 before start here; Java gives each thread its id when it is created.
			return thread == null ? 0 : thread.ManagedThreadId;
		}

		/// <summary>
		/// The priority is dropped here; Java stores it.
		/// </summary>
		public void setPriority(int priority)
		{
		}

		public ClassLoader getContextClassLoader()
		{
			return ClassLoader.getSystemClassLoader();
		}

		public static void sleep(long millis)
		{
			global::System.Threading.Thread.Sleep((int)millis);
		}

		public static void yield()
		{
			global::System.Threading.Thread.Yield();
		}

		public static void dumpStack()
		{
			global::System.Console.Error.WriteLine(new global::System.Diagnostics.StackTrace(1, true));
		}
	}
}
