using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using java.util.concurrent;
using java.util.concurrent.atomic;

namespace com
{
	namespace weldelia
	{
		namespace ee
		{
			namespace trans
			{

				/// <summary>
				/// Wrapper around java.util.concurrent.ExecutorCompletionService with counters to
				/// track the number of submitted and completed tasks.
				/// </summary>
				/// @param <V> runtime return type of tasks </param>

				[Signature("<V:Ljava/lang/Object;>Ljava/util/concurrent/ExecutorCompletionService<TV;>;")]
				public class CountingCompletionService : ExecutorCompletionService
				{

					/// <summary>
					/// number of submitted tasks </summary>
					private AtomicLong submittedTasks = null;

					/// <summary>
					/// number of completed tasks </summary>
					private AtomicLong completedTasks = null;

					/// <summary>
					/// {@inheritDoc}
					/// </summary>
					///  <param name="task"> the task to submit. </param>
					/// <returns> Future representing pending completion of the task </returns>
					/// <exception cref="NullPointerException"> </exception>
					/// <exception cref="RejectedExecutionException"> </exception>

					[Signature("(Ljava/util/concurrent/Callable<TV;>;)Ljava/util/concurrent/Future<TV;>;")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override Future submit(Callable task)
					{
						Future r = base.submit(task);
						// Counted only after the base submit returns, so a task rejected by the
						// executor or a null task is never counted as submitted.
						submittedTasks.incrementAndGet();
						return r;
					}

					/// <summary>
					/// Constructor delegates to corresponding super constructor. </summary>
					///  <param name="executor"> the underlying <seealso cref="Executor"/> to use. </param>
					/// <exception cref="NullPointerException"> if executor is <seealso langword="null"/> </exception>

					[MethodImpl(MethodImplOptions.NoInlining)]
					public CountingCompletionService(Executor executor) : base(executor)
					{
						// Both counters start at 0, so a fresh service reports no uncompleted
						// tasks.
						this.submittedTasks = new AtomicLong();
						this.completedTasks = new AtomicLong();
					}

					/// <summary>
					/// Constructor delegates to corresponding super constructor. </summary>
					///  <param name="executor"> the underlying <seealso cref="Executor"/> to use. </param>
					///  <param name="queue"> the <seealso cref="BlockingQueue"/> to use for completed tasks. </param>
					/// <exception cref="NullPointerException"> if executor or queue are <seealso langword="null"/> </exception>

					[Signature("(Ljava/util/concurrent/Executor;Ljava/util/concurrent/BlockingQueue<Ljava/util/concurrent/Future<TV;>;>;)V")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public CountingCompletionService(Executor executor, BlockingQueue queue) : base(executor, queue)
					{
						this.submittedTasks = new AtomicLong();
						this.completedTasks = new AtomicLong();
					}

					/// <summary>
					/// {@inheritDoc}
					/// </summary>
					///  <param name="task"> the task to submit </param>
					///  <param name="result"> the result to return </param>
					/// <returns> Future representing pending completion of the task </returns>
					/// <exception cref="NullPointerException"> </exception>
					/// <exception cref="RejectedExecutionException"> </exception>

					[Signature("(Ljava/lang/Runnable;" + "TV;)Ljava/util/concurrent/Future<TV;>;")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override Future submit(Runnable task, object result)
					{
						Future r = base.submit(task, result);
						submittedTasks.incrementAndGet();
						return r;
					}

					/// <summary>
					/// {@inheritDoc} </summary>
					/// <exception cref="InterruptedException"> </exception>

					[Throws(new string[] { "java.lang.InterruptedException" })]
					[Signature("()Ljava/util/concurrent/Future<TV;>;")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override Future take()
					{
						Future r = base.take();
						// take blocks until a result is ready, so the count rises only when a
						// Future is actually handed back; an interrupt leaves it unchanged.
						completedTasks.incrementAndGet();
						return r;
					}

					/// <summary>
					/// {@inheritDoc} </summary>
					/// <returns> "Future representing next completed task." </returns>

					[Signature("()Ljava/util/concurrent/Future<TV;>;")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override Future poll()
					{
						Future r = base.poll();
						// A null result means nothing had completed (or the timeout ran out), so
						// nothing is counted.
						if (r != null)
						{
							completedTasks.incrementAndGet();
						}
						return r;
					}

					/// <summary>
					/// {@inheritDoc} </summary>
					/// <returns> "Future representing next completed task." </returns>
					/// <exception cref="InterruptedException"> </exception>

					[Throws(new string[] { "java.lang.InterruptedException" })]
					[Signature("(JLjava/util/concurrent/TimeUnit;)Ljava/util/concurrent/Future<TV;>;")]
					[MethodImpl(MethodImplOptions.NoInlining)]
					public override Future poll(long timeout, TimeUnit unit)
					{
						Future r = base.poll(timeout, unit);
						if (r != null)
						{
							completedTasks.incrementAndGet();
						}
						return r;
					}

					/// <returns> number of completed tasks </returns>
					[MethodImpl(MethodImplOptions.NoInlining)]
					public virtual long getNumberOfCompletedTasks()
					{
						return completedTasks.get();
					}

					/// <returns> number of submitted tasks </returns>
					[MethodImpl(MethodImplOptions.NoInlining)]
					public virtual long getNumberOfSubmittedTasks()
					{
						return submittedTasks.get();
					}

					/// <returns> whether or not this CompletionService has pending tasks to complete. </returns>
					[MethodImpl(MethodImplOptions.NoInlining)]
					public virtual bool hasUncompletedTasks()
					{
						// Pending work is inferred by comparing counts: with 5 submitted and 3
						// taken or polled, this is true. A task that has finished but not yet been
						// taken or polled still counts as uncompleted. The two counters are read
						// separately, so under concurrent use the answer is only a snapshot.
						return completedTasks.get() < submittedTasks.get();
					}

				}

			}
		}
	}
}
