// Stand-in for the Java class library's java.util.concurrent.FutureTask: a task whose result or
// failure waits for get.
namespace java.util.concurrent
{
	public class FutureTask : java.lang.Object, Future, java.lang.Runnable
	{
		private readonly Callable callable;
		private readonly java.lang.Runnable runnable;
		private readonly object fixedResult;
		private readonly global::System.Threading.ManualResetEventSlim done = new global::System.Threading.ManualResetEventSlim(false);
		private object result;
		private global::System.Exception failure;
		private bool cancelled;

		public FutureTask(Callable callable)
		{
			this.callable = callable;
		}

		public FutureTask(java.lang.Runnable runnable, object result)
		{
			this.runnable = runnable;
			fixedResult = result;
		}

		public virtual void run()
		{
			if (done.IsSet)
			{
				return;
			}
			try
			{
				if (callable != null)
				{
					result = callable.call();
				}
				else
				{
					runnable.run();
					result = fixedResult;
				}
			}
			catch (global::System.Exception e)
			{
				failure = e;
			}
			done.Set();
			finished();
		}

		// Called once the task has completed.
		protected internal virtual void finished()
		{
		}

		/// <summary>
		/// The running thread is never interrupted here, even with mayInterruptIfRunning set,
		/// unlike Java.
		/// </summary>
		public virtual bool cancel(bool mayInterruptIfRunning)
		{
			if (done.IsSet)
			{
				return false;
			}
			cancelled = true;
			done.Set();
			return true;
		}

		public virtual bool isCancelled()
		{
			return cancelled;
		}

		public virtual bool isDone()
		{
			return done.IsSet;
		}

		public virtual object get()
		{
			done.Wait();
			return report();
		}

		public virtual object get(long timeout, TimeUnit unit)
		{
			if (!done.Wait(global::System.TimeSpan.FromMilliseconds(unit.toMillis(timeout))))
			{
				throw new TimeoutException();
			}
			return report();
		}

		private object report()
		{
			if (cancelled)
			{
				throw new CancellationException();
			}
			if (failure != null)
			{
				throw new ExecutionException(failure);
			}
			return result;
		}
	}
}
