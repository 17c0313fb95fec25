// Stand-in for the Java class library's java.util.concurrent.ExecutorCompletionService: completed
// tasks go to a queue that take and poll read.
namespace java.util.concurrent
{
	public class ExecutorCompletionService : java.lang.Object
	{
		private readonly Executor executor;
		private readonly BlockingQueue completionQueue;

		public ExecutorCompletionService(Executor executor) : this(executor, new LinkedBlockingQueue())
		{
		}

		public ExecutorCompletionService(Executor executor, BlockingQueue completionQueue)
		{
			this.executor = executor;
			this.completionQueue = completionQueue;
		}

		private sealed class QueueingFuture : FutureTask
		{
			private readonly BlockingQueue queue;

			internal QueueingFuture(Callable task, BlockingQueue queue) : base(task)
			{
				this.queue = queue;
			}

			internal QueueingFuture(java.lang.Runnable task, object result, BlockingQueue queue) : base(task, result)
			{
				this.queue = queue;
			}

			/// <summary>
			/// Only a run that completes queues the future; in Java a cancelled task is queued too.
			/// </summary>
			protected internal override void finished()
			{
				queue.add(this);
			}
		}

		public virtual Future submit(Callable task)
		{
			QueueingFuture f = new QueueingFuture(task, completionQueue);
			executor.execute(f);
			return f;
		}

		public virtual Future submit(java.lang.Runnable task, object result)
		{
			QueueingFuture f = new QueueingFuture(task, result, completionQueue);
			executor.execute(f);
			return f;
		}

		public virtual Future take()
		{
			return (Future)completionQueue.take();
		}

		public virtual Future poll()
		{
			return (Future)completionQueue.poll();
		}

		public virtual Future poll(long timeout, TimeUnit unit)
		{
			return (Future)completionQueue.poll(timeout, unit);
		}
	}
}
