/*
 * Runs the for-each body for each selected item on a fixed-size thread pool, while writing results
 * in the original input order. processLeavingTail builds a pool sized by the evaluated threads
 * expression and gives each item to mapOneItem. mapOneItem starts an evaluation task that feeds a
 * conduit and returns an iterator over that conduit. The iterators wait in a FIFO queue, and once
 * it holds more than threadCount of them the oldest is drained into the receiver, so the queue
 * never exceeds threadCount+1 entries. After the input ends, the queue is emptied and the pool
 * shut down, while iterate delegates instead to MultithreadedContextMappingIterator.
 */
using System;

namespace com.weldelia.expr.ee
{
    [Serializable()]
    public class MultithreadedForEach : net.sf.saxon.expr.instruct.ForEach
    {
        public static void StaticInitialize()
        {
        }

        public MultithreadedForEach(net.sf.saxon.expr.Expression select, net.sf.saxon.expr.Expression action, bool containsTailCall, net.sf.saxon.expr.Expression threads) : 
                base(select, action, false, threads)
        {
        }

        /// <summary>
        /// Evaluates the threads expression as a string in the caller's context and parses it as a
        /// decimal int: "4" gives 4, while "four" or "4.0" raises an XPathException located at this
        /// instruction. Zero or negative values are not checked here and go on to the
        /// ThreadPoolExecutor and ArrayBlockingQueue constructors, which reject them.
        /// </summary>
        private int evaluateThreads(net.sf.saxon.expr.XPathContext context)
        {
            var str = threads.evaluateAsString(context);
            try
            {
                return java.lang.Integer.parseInt(str.toString());
            }
            catch (java.lang.NumberFormatException)
            {
                var err = new net.sf.saxon.trans.XPathException("Value of 'threads' is not an integer (" + str.toString() + ")");
                err.setLocator(this);
                err.setXPathContext(context);
                throw err;
            }
        }

        /// <summary>
        /// Starts asynchronous evaluation of the action for one item. The EvaluationThread writes
        /// into a fresh Conduit using a pipeline configuration that carries the container's host
        /// language, and the returned Consumer reads from that same conduit, so the caller gets an
        /// iterator straight away while the task runs on the pool.
        /// </summary>
        private net.sf.saxon.om.SequenceIterator mapOneItem(net.sf.saxon.expr.XPathContext context, java.util.concurrent.ThreadPoolExecutor threadPool)
        {
            var conduit = new com.weldelia.ee.stream.Conduit();
            net.sf.saxon.@event.PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
            pipe.setHostLanguage(this.getContainer().getHostLanguage());
            var thread = new com.weldelia.ee.stream.SequenceExchanger.EvaluationThread(action, pipe, context, conduit);
            var seq = new com.weldelia.ee.stream.SequenceExchanger.Consumer(conduit, thread);
            // If the pool and its queue are full, execute hands the task to
            // MyRejectedExecutionHandelerImpl, which blocks this thread until the queue has room.
            threadPool.execute(thread);
            return seq;
        }

        /// <summary>
        /// Removes the oldest iterator and copies each item it yields into the receiver until
        /// next() returns null. Because iterators are taken in submission order, output follows
        /// input order even if a later item's task finishes first. An empty queue makes this a
        /// no-op.
        /// </summary>
        private void getResultsForOneItem(java.util.Queue queue, net.sf.saxon.@event.SequenceReceiver receiver)
        {
            var iter = (net.sf.saxon.om.SequenceIterator)queue.poll();
            if (iter != null) {
                while (true) {
                    var item = iter.next();
                    if (item == null) {
                        break;
                    }
                    receiver.append(item);
                }
            }
        }

        /// <summary>
        /// Stops accepting tasks and waits up to 10 seconds for running ones, then interrupts any
        /// that remain with shutdownNow and waits up to 10 more seconds. If the waiting thread is
        /// itself interrupted, tasks are interrupted too and the interrupt flag is restored for the
        /// caller.
        /// </summary>
        public virtual void shutdown(java.util.concurrent.ThreadPoolExecutor threadPool)
        {
            threadPool.shutdown();
            try
            {
                if (!threadPool.awaitTermination(10L, java.util.concurrent.TimeUnit.SECONDS))
                {
                    threadPool.shutdownNow();
                }
                threadPool.awaitTermination(10L, java.util.concurrent.TimeUnit.SECONDS);
            }
            catch (java.lang.InterruptedException)
            {
                threadPool.shutdownNow();
                java.lang.Thread.currentThread().interrupt();
            }
        }

        /// <summary>
        /// Copies select and action, but passes the same threads expression object to the new
        /// instance.
        /// </summary>
        public override net.sf.saxon.expr.Expression copy()
        {
            return new MultithreadedForEach(this.select.copy(),
                    this.action.copy(),
                    this.containsTailCall, this.threads);
        }

        public override int getImplementationMethod()
        {
            return 4;
        }

        public override net.sf.saxon.expr.instruct.TailCall processLeavingTail(net.sf.saxon.expr.XPathContext context)
        {
            var receiver = context.getReceiver();
            // Each item later gets its own context from newThreadContext, built from this one,
            // which holds the source iterator as its current iterator.
            var originalContext = context.newContext();
            // Given to every per-item ManualIterator as its last-position finder, so last() in the
            // body goes through the original context rather than the one-item iterator.
            var originalBodyProtector = new LastPositionTracker(originalContext);
            var threadCount = evaluateThreads(context);
            var handler = new MyRejectedExecutionHandelerImpl(this);
            // Core and maximum sizes are both threadCount, and the fair bounded queue holds
            // threadCount tasks too. With threads=4, four tasks run and four wait, and a ninth
            // submission goes to the rejection handler, which blocks instead of failing.
            var threadPool = new java.util.concurrent.ThreadPoolExecutor(threadCount,
                                                                          threadCount,
                                                                          60L, java.util.concurrent.TimeUnit.SECONDS,
                                                                          new java.util.concurrent.ArrayBlockingQueue(threadCount, true),
                                                                          handler);
            // Lets idle threads, core ones included, exit after 60 seconds.
            threadPool.allowCoreThreadTimeOut(true);
            var sourceIter = select.iterate(context);
            originalContext.setCurrentIterator(sourceIter);

            var queue = new java.util.LinkedList();

            while (true) {
                var item = sourceIter.next();
                if (item == null) {
                    break;
                }
                var chunkContext = net.sf.saxon.expr.XPathContextMajor.newThreadContext(originalContext);
                // Pins the item together with its position in the source, so position() in the
                // body still reports the original position.
                var input = new net.sf.saxon.tree.iter.ManualIterator(item, sourceIter.position());
                input.setLastPositionFinder(originalBodyProtector);
                chunkContext.setCurrentIterator(input);

                var iter = mapOneItem(chunkContext, threadPool);
                queue.@add(iter);
                // Draining the oldest result once more than threadCount iterators are pending
                // holds back the select loop. With threadCount 2, the third item's task is
                // submitted and then the first item's results are written.
                if (queue.size() > threadCount) {
                    getResultsForOneItem(queue, receiver);
                }
            }
            while (!(queue.isEmpty())) {
                getResultsForOneItem(queue, receiver);
            }
            shutdown(threadPool);
            // Output has gone straight to the receiver, so no tail call is left to return.
            return null;
        }

        /// <summary>
        /// In pull mode the select iterator becomes the current iterator of a minor context, and
        /// MultithreadedContextMappingIterator does the mapping across threads; none of the pool or
        /// queue logic of processLeavingTail is used here.
        /// </summary>
        public override net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
        {
            var threadCount = evaluateThreads(context);
            var chunkCtx = context.newMinorContext();
            chunkCtx.setCurrentIterator(select.iterate(
                    context));
            return new MultithreadedContextMappingIterator(action, chunkCtx, threadCount);
        }

        public override com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
        {
            return new com.weldelia.ee.bytecode.InterpretedExpressionCompiler();
        }

        protected internal override void explainThreads(net.sf.saxon.trace.ExpressionPresenter output)
        {
            output.emitAttribute("threads", this.threads.toString());
        }

        protected MultithreadedForEach(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
                base(info, context)
        {
        }

        /// <summary>
        /// Replaces the pool's default rejection with a blocking one, which makes the submitting
        /// loop in processLeavingTail wait rather than lose a task.
        /// </summary>
        public class MyRejectedExecutionHandelerImpl : java.lang.Object, java.util.concurrent.RejectedExecutionHandler
        {
            internal MultithreadedForEach OwningForEach;

            public MyRejectedExecutionHandelerImpl(MultithreadedForEach mfe)
            {
                this.OwningForEach = mfe;
            }

            public virtual void rejectedExecution(java.lang.Runnable runnable, java.util.concurrent.ThreadPoolExecutor executor)
            {
                // Wait for a free queue slot so that every submitted task still runs.
                try
                {
                    executor.getQueue().put(runnable);
                }
                catch (java.lang.InterruptedException)
                {
                    // Restores the interrupt flag before turning the interruption into a
                    // RejectedExecutionException, which then comes out of execute in mapOneItem.
                    java.lang.Thread.currentThread().interrupt();
                    throw new java.util.concurrent.RejectedExecutionException("Interrupted while waiting to submit task");
                }
            }
        }
    }
}
