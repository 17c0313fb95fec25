// Stand-in for the Java class library's java.util.concurrent.ThreadPoolExecutor: up to the maximum
// number of .NET threads take tasks from the work queue; a task that finds the queue full is handed
// to the rejection handler.
namespace java.util.concurrent
{
	public class ThreadPoolExecutor : java.lang.Object, ExecutorService
	{
		private readonly int maximumPoolSize;
		private readonly BlockingQueue workQueue;
		private RejectedExecutionHandler handler;
		private readonly object sync = new object();
		private int workers;
		private int busy;
		private bool shut;

		public ThreadPoolExecutor(int corePoolSize, int maximumPoolSize, long keepAliveTime, TimeUnit unit, BlockingQueue workQueue) : this(corePoolSize, maximumPoolSize, keepAliveTime, unit, workQueue, new AbortPolicy())
		{
		}

		public ThreadPoolExecutor(int corePoolSize, int maximumPoolSize, long keepAliveTime, TimeUnit unit, BlockingQueue workQueue, RejectedExecutionHandler handler)
		{
			// Java rejects a maximum below one with IllegalArgumentException; here it becomes one.
			this.maximumPoolSize = global::System.Math.Max(1, maximumPoolSize);
			this.workQueue = workQueue;
			this.handler = handler;
		}

		public virtual void execute(java.lang.Runnable command)
		{
			bool rejected;
			lock (sync)
			{
				// Core size is ignored: a thread starts only when every worker is busy, while Java
				// always starts one below the core size.
				if (!shut && workers < maximumPoolSize && busy == workers)
				{
					workers++;
					busy++;
					global::System.Threading.Thread t = new global::System.Threading.Thread(() => work(command));
					t.IsBackground = true;
					t.Start();
					return;
				}
				rejected = shut || !workQueue.offer(command);
			}
			if (rejected)
			{
				handler.rejectedExecution(command, this);
			}
		}

		private void work(java.lang.Runnable task)
		{
			while (true)
			{
				try
				{
					task.run();
				}
				catch (global::System.Exception)
				{
				}
				lock (sync)
				{
					busy--;
				}
				do
				{
					task = (java.lang.Runnable)workQueue.poll(100, TimeUnit.MILLISECONDS);
					lock (sync)
					{
						if (task != null)
						{
							busy++;
						}
						else if (workQueue.isEmpty())
						{
							workers--;
							global::System.Threading.Monitor.PulseAll(sync);
							return;
						}
					}
				}
				while (task == null);
			}
		}

		public virtual void allowCoreThreadTimeOut(bool value)
		{
		}

		public virtual BlockingQueue getQueue()
		{
			return workQueue;
		}

		public virtual void setRejectedExecutionHandler(RejectedExecutionHandler handler)
		{
			this.handler = handler;
		}

		public virtual RejectedExecutionHandler getRejectedExecutionHandler()
		{
			return handler;
		}

		public virtual void shutdown()
		{
			lock (sync)
			{
				shut = true;
			}
		}

		/// <summary>
		/// Running workers are not interrupted here, unlike Java.
		/// </summary>
		public virtual java.util.List shutdownNow()
		{
			shutdown();
			java.util.ArrayList pending = new java.util.ArrayList();
			object task;
			while ((task = workQueue.poll()) != null)
			{
				pending.add(task);
			}
			return pending;
		}

		public virtual bool isShutdown()
		{
			return shut;
		}

		public virtual bool isTerminated()
		{
			lock (sync)
			{
				return shut && workers == 0;
			}
		}

		public virtual bool awaitTermination(long timeout, TimeUnit unit)
		{
			global::System.DateTime end = global::System.DateTime.UtcNow.AddMilliseconds(unit.toMillis(timeout));
			lock (sync)
			{
				while (workers > 0)
				{
					global::System.TimeSpan left = end - global::System.DateTime.UtcNow;
					if (left <= global::System.TimeSpan.Zero || !global::System.Threading.Monitor.Wait(sync, left))
					{
						return workers == 0;
					}
				}
				return true;
			}
		}

		public virtual Future submit(Callable task)
		{
			FutureTask f = new FutureTask(task);
			execute(f);
			return f;
		}

		public virtual Future submit(java.lang.Runnable task)
		{
			return submit(task, null);
		}

		public virtual Future submit(java.lang.Runnable task, object result)
		{
			FutureTask f = new FutureTask(task, result);
			execute(f);
			return f;
		}

		public class AbortPolicy : java.lang.Object, RejectedExecutionHandler
		{
			public virtual void rejectedExecution(java.lang.Runnable r, ThreadPoolExecutor executor)
			{
				throw new RejectedExecutionException("Task " + r + " rejected from " + executor);
			}
		}

		public class CallerRunsPolicy : java.lang.Object, RejectedExecutionHandler
		{
			public virtual void rejectedExecution(java.lang.Runnable r, ThreadPoolExecutor executor)
			{
				if (!executor.isShutdown())
				{
					r.run();
				}
			}
		}
	}
}
