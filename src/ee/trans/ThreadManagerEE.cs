/*
 * Runs xsl:result-document child work on a thread pool that is built on first demand and later
 * waited for. getCompletionService calls activate, which sizes an executor from the configured
 * thread limit and wraps it in a CountingCompletionService. The executorService and
 * completionService fields are shared by both paths. waitForChildThreads takes finished outcomes
 * until the counting service reports none left and turns the first failure into an XPathException;
 * on every exit it shuts the executor down and waits a bounded time.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util.concurrent;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using com.weldelia.config;

namespace com.weldelia.ee.trans
{
    public class ThreadManagerEE : XPathContextMajor.ThreadManager
    {

        private EnterpriseConfiguration config;
        /// <summary>
        /// Stays null until activate runs; waitForChildThreads reads null as no work ever
        /// submitted.
        /// </summary>
        private ExecutorService executorService = null;
        [Signature("Lcom/weldelia/ee/trans/CountingCompletionService<Lcom/weldelia/ee/trans/Outcome<Ljava/lang/Boolean;>;>;")]
        private CountingCompletionService completionService = null;


        [LineNumberTable(new byte[] {
        3, 104, 134
        })]
        [Signature("()Lcom/weldelia/ee/trans/CountingCompletionService<Lcom/weldelia/ee/trans/Outcome<Ljava/lang/Boolean;>;>;")]
        public virtual CountingCompletionService getCompletionService()
        {

            // The check runs first without the lock; activate repeats it under the instance lock,
            // so two first callers racing here create only one pool.
            if (this.completionService == null)
            {
                activate();
            }
            return completionService;
        }



        [LineNumberTable(new byte[] { 159, 175, 232, 56, 103, 231, 72, 103 })]
        public ThreadManagerEE(EnterpriseConfiguration config)
        {
            this.config = config;
        }


        [LineNumberTable(new byte[] { 10, 104, 108, 100, 130, 183, 109, 213, 145 })]
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void activate()
        {

            if (this.completionService == null)
            {
                int y = this.config.getResultDocumentThreadsLimit();
                // A limit below one is raised to one, so a configured 0 or -3 still gives a
                // single-thread pool.
                if (y < 1)
                {
                    y = 1;
                }
                this.executorService = this.config.getMultithreadingFactory().makeExecutorService(y);
                // With CallerRunsPolicy, a task the pool refuses runs on the submitting thread
                // instead of raising RejectedExecutionException; executors of other kinds keep
                // their own rejection behaviour.
                if (this.executorService is ThreadPoolExecutor)
                {
                    ((ThreadPoolExecutor)this.executorService).setRejectedExecutionHandler(new ThreadPoolExecutor.CallerRunsPolicy());
                }
                this.completionService = new CountingCompletionService(this.executorService);
            }
        }


        [LineNumberTable(new byte[] {
        39, 136, 225, 82, 109, 118, 104, 103, 104, 134, 140, 255, 0, 74, 235,
        69, 117, 100, 223, 4, 2, 98, 103, 236, 53, 235, 69, 117, 100, 223, 4,
        5, 98, 135, 233, 43, 98, 103, 237, 71, 235, 69, 117, 100, 223, 4, 2,
        98, 103, 193
        })]
        [MethodImpl(MethodImplOptions.Synchronized)]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        public override void waitForChildThreads()
        {
            if (this.executorService == null)
            {
                // no threads have been spawned
                return;
            }

            // Wait for child threads to complete if there are any uncompleted tasks
            try
            {
                while (completionService.hasUncompletedTasks())
                {
                    // take blocks until some task finishes; get returns its Outcome, or throws
                    // ExecutionException if the task itself ended with an exception.
                    Outcome outcome = (Outcome)completionService.take().get();
                    // The first failed outcome ends the wait; tasks still running are waited for
                    // only by the bounded wait in the finally block.
                    if (!outcome.isSuccess())
                    {
                        java.lang.Exception reason = outcome.getException();
                        if (!(reason is XPathException))
                        {
                            java.lang.Throwable.instancehelper_printStackTrace(reason);
                        }
                        throw XPathException.makeXPathException(reason);
                    }
                }
            }
            catch (java.lang.InterruptedException e)
            {
                java.lang.Throwable.instancehelper_printStackTrace(e);
                throw new XPathException(e);
            }
            catch (java.util.concurrent.ExecutionException e)
            {
                java.lang.Throwable.instancehelper_printStackTrace(e);
                throw new XPathException(e);
            }
            finally
            {
                // Runs on success and on every exception, so an executor once created is always
                // shut down; shutdown refuses new tasks but lets queued ones run.
                this.executorService.shutdown();
                try
                {
                    // Waits at most ten seconds; on timeout only a warning is printed, and nothing
                    // is cancelled or thrown.
                    bool terminated = this.executorService.awaitTermination(10L, TimeUnit.SECONDS);
                    if (!terminated)
                    {
                        java.lang.System.err.println("Some child xsl:result-document threads have not finished");
                    }
                }
                catch (java.lang.InterruptedException e)
                {
                    // The interruption is printed and swallowed, so any exception already thrown
                    // from the try block still propagates.
                    java.lang.Throwable.instancehelper_printStackTrace(e);
                }
            }
        }
    }
}
