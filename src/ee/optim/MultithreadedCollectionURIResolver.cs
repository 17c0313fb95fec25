namespace com.weldelia.ee.optim
{
	using Controller = net.sf.saxon.Controller;
	using Configuration = net.sf.saxon.Configuration;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using LastPositionFinder = net.sf.saxon.expr.LastPositionFinder;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using CollectionURIResolver = net.sf.saxon.lib.CollectionURIResolver;
	using StandardCollectionURIResolver = net.sf.saxon.lib.StandardCollectionURIResolver;
	using UnfailingErrorListener = net.sf.saxon.lib.UnfailingErrorListener;
	using URIQueryParameters = net.sf.saxon.functions.URIQueryParameters;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using XPathException = net.sf.saxon.trans.XPathException;
	using StandardErrorListener = net.sf.saxon.lib.StandardErrorListener;
	using File = java.io.File;
	using FilenameFilter = java.io.FilenameFilter;
	using InterruptedException = java.lang.InterruptedException;
	using Runnable = java.lang.Runnable;
	using BlockingQueue = java.util.concurrent.BlockingQueue;
	using ArrayBlockingQueue = java.util.concurrent.ArrayBlockingQueue;
	using ThreadPoolExecutor = java.util.concurrent.ThreadPoolExecutor;
	using RejectedExecutionHandler = java.util.concurrent.RejectedExecutionHandler;
	using TimeUnit = java.util.concurrent.TimeUnit;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// This class is an extension of the StandardCollectionURIResolver,
	/// and parses the files of a directory collection in multiple threads,
	/// using a thread pool. The parsed items are delivered through a queue;
	/// every time an item is consumed, the parsing of the next file is started.
	/// </summary>
	/// <seealso cref= StandardCollectionURIResolver </seealso>
	public class MultithreadedCollectionURIResolver : StandardCollectionURIResolver, CollectionURIResolver
	{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void expandedDirectory( IList<File> fileList,  File directory,  bool recurse,  FilenameFilter filter)
	{
		// Only plain files are collected; a directory adds nothing itself and is descended into
		// only when recursion is on, so with recurse false nested directories are silently
		// skipped.
		if (directory.isDirectory()) {
			if (recurse) {
				File[] contents;
				if (filter == null) {
					contents = directory.listFiles();
				} else {
					contents = directory.listFiles(filter);
				}
				// listFiles returns null when the path cannot be read, so this loop would throw on
				// an unreadable directory.
				foreach (File child in contents) {
					expandedDirectory(fileList, child, recurse, filter);
				}
			}
		} else {
			fileList.Add(directory);
		}
	}

	/// <summary>
	/// Obtain a multithreaded iterator over the contents of a directory
	/// </summary>
	/// <param name="directory"> the directory </param>
	/// <param name="params"> the query parameters </param>
	/// <param name="context"> the XPath dynamic evaluation context </param>
	/// <returns> an iterator over the parsed files of the directory </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override SequenceIterator directoryContents(File directory, URIQueryParameters @params, XPathContext context)
		{
			return new CollectionIterator(this, directory, @params, context);
		}

		/// <summary>
		/// Iterator that gets the items in parallel by a thread pool.
		/// </summary>
		public sealed class CollectionIterator : SequenceIterator, LastPositionFinder
		{
			private readonly MultithreadedCollectionURIResolver outerInstance;

			/// <summary>
			/// the queue of all URI's parsed </summary>
			private BlockingQueue queue = null;

			/// <summary>
			/// placeholder queued for a file that delivers no item </summary>
			private static readonly object noItem = new object();

			/// <summary>
			/// the number of files at the directory </summary>
			private int fileCount = 0;

			/// <summary>
			/// the amount of items consumed </summary>
			private int position;

			/// <summary>
			/// the parameters with which collection() has been called </summary>
			private URIQueryParameters @params;

			/// <summary>
			/// the context with which collection() has been called </summary>
			private XPathContext context;

			/// <summary>
			/// the thread pool </summary>
			private ThreadPoolExecutor threadPool = null;

			/// <summary>
			/// the list of all files at the directory </summary>
			private IList<File> files = null;

			/// <summary>
			/// the amount of files started </summary>
			private int nextFile = 0;

			/// <summary>
			/// the directory parsed </summary>
			private File directory = null;

			/// <summary>
			/// the pipe configuration </summary>
			private PipelineConfiguration newPipe = null;

			/// <summary>
			/// Constructor </summary>
			/// <param name="directory"> the directory </param>
			/// <param name="params"> the query parameters </param>
			/// <param name="context"> the XPath dynamic evaluation context </param>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public CollectionIterator(MultithreadedCollectionURIResolver outerInstance, File directory, URIQueryParameters @params, XPathContext context)
			{
				this.outerInstance = outerInstance;
				this.@params = @params;
				this.context = context;
				this.directory = directory;

				FilenameFilter filter = null;
				bool recurse = false;
				// With no parameters the collection is non-recursive, unfiltered and uses onError
				// 1.
				if (@params != null) {
					FilenameFilter tempFilter = @params.getFilenameFilter();
					if (tempFilter != null) {
						filter = tempFilter;
					}
					java.lang.Boolean recur = @params.getRecurse();
					if (recur != null) {
						recurse = recur.booleanValue();
					}
				}
				File[] contents;
				if (filter == null) {
					// As in expandedDirectory, a null result from listFiles makes the loop below
					// throw.
					contents = directory.listFiles();
				} else {
					contents = directory.listFiles(filter);
				}
				files = new List<File>();
				foreach (File child in contents) {
					expandedDirectory(files, child, recurse, filter);
				}

				// onError 1 keeps the pipeline's default error listener; 3 and 2 install the
				// listeners below.
				int onError = 1;

				if (@params != null && @params.getOnError() != null) {
					onError = @params.getOnError().intValue();
				}

				Controller controller = context.getController();
				int errorListenerReporting = onError;
				PipelineConfiguration pipe = context.getConfiguration().makePipelineConfiguration();
				pipe.setController(context.getController());
				newPipe = new PipelineConfiguration(pipe);

				// Without a controller, errors reported through mode 2 go to a standard listener
				// instead.
				UnfailingErrorListener errorListener = (controller != null ? controller.getErrorListener() : new StandardErrorListener());
				if (errorListenerReporting == 3) {
					newPipe.setErrorListener(new errorListenerAnonymousInnerClassHelper(this, outerInstance));
				} else if (errorListenerReporting == 2) {
					newPipe.setErrorListener(new errorListenerAnonymousInnerClassHelper2(this, outerInstance, errorListener)
					);
				}

				// The result queue is sized to the file count, so every parsed item fits and a
				// producer's add never fails for lack of room.
				fileCount = files.Count;
				if (fileCount > 0) {
					queue = new ArrayBlockingQueue(fileCount);
					XPathContextMajor c2 = context.newContext();
					// One worker per processor, at least one; for example 8 processors and 3 files
					// start only 3 tasks here.
					int processors = java.lang.Runtime.getRuntime().availableProcessors();
					processors = processors <= 0 ? 1 : processors;
					// The work queue is also bounded by fileCount and fair; the rejection handler
					// blocks the submitter until space is free rather than dropping a task.
					threadPool = new ThreadPoolExecutor(processors, processors, 50L, TimeUnit.SECONDS, new ArrayBlockingQueue(fileCount, true), new MyRejectedExecutionHandelerImpl(this));
					// Idle core threads end after 50 seconds, so an abandoned iterator does not
					// keep the pool alive forever.
					threadPool.allowCoreThreadTimeOut(true);
					// Only the first batch is started here; each item taken in next() starts one
					// more file, keeping at most one task per consumed item ahead.
					for (int i = 0; i < processors; i++) {
						if (i == fileCount) {
							break;
						}
						nextFile++;
						File file = files[i];
						EvaluationThread thread = new EvaluationThread(this, @params, c2, newPipe, file, queue);
						threadPool.execute(thread);
					}
					// Position stays 0 when there are no files, and next() then ends at once
					// because fileCount is 0.
					position = 0;
				}
			}
			private class errorListenerAnonymousInnerClassHelper : StandardErrorListener
			{
				private readonly CollectionIterator outerInstance;

				private MultithreadedCollectionURIResolver resolver;

				public errorListenerAnonymousInnerClassHelper(CollectionIterator outerInstance, MultithreadedCollectionURIResolver resolver)
				{
					this.outerInstance = outerInstance;
					this.resolver = resolver;
				}
			}
			private class errorListenerAnonymousInnerClassHelper2 : StandardErrorListener
			{
				private readonly CollectionIterator outerInstance;

				private MultithreadedCollectionURIResolver resolver;
				private UnfailingErrorListener errorListener;

				public errorListenerAnonymousInnerClassHelper2(CollectionIterator outerInstance, MultithreadedCollectionURIResolver resolver, UnfailingErrorListener errorListener)
				{
					this.outerInstance = outerInstance;
					this.resolver = resolver;
					this.errorListener = errorListener;
				}
			}

			/// <summary>
			/// Handler that puts a rejected task back into the queue of the thread pool
			/// </summary>
			private sealed class MyRejectedExecutionHandelerImpl : RejectedExecutionHandler
			{
				private readonly CollectionIterator outerInstance;

				public MyRejectedExecutionHandelerImpl(CollectionIterator outerInstance)
				{
					this.outerInstance = outerInstance;
				}

				public void rejectedExecution(Runnable r, ThreadPoolExecutor executor)
				{
					try {
						// put blocks until the pool's queue has space, turning rejection into
						// back-pressure on the caller of execute.
						executor.getQueue().put(r);
					} catch (InterruptedException e) {
						e.printStackTrace();
					}
				}
			}

			/// <summary>
			/// Task that parses a single file and adds the result to the queue
			/// </summary>
			internal sealed class EvaluationThread : Runnable
			{
				private readonly CollectionIterator outerInstance;

				/// <summary>
				/// the expander </summary>
				internal StandardCollectionURIResolver.FileExpander expander;

				/// <summary>
				/// the file to evaluate </summary>
				internal File file;

				/// <summary>
				/// the context </summary>
				internal XPathContext context;

				/// <summary>
				/// the configuration of the pipe </summary>
				internal PipelineConfiguration pipe;

				/// <summary>
				/// Constructor </summary>
				/// <param name="params"> the parameters </param>
				/// <param name="context"> the context </param>
				/// <param name="pipe"> the pipe configuration </param>
				/// <param name="file"> the file to evaluate </param>
				/// <param name="queue"> the queue </param>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public EvaluationThread(CollectionIterator outerInstance, URIQueryParameters @params, XPathContext context, PipelineConfiguration pipe, File file, BlockingQueue queue)
				{
					this.outerInstance = outerInstance;
					this.expander = new StandardCollectionURIResolver.FileExpander(@params, pipe);
					this.file = file;
					this.context = context;
					this.pipe = pipe;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void run()
				{
					Item item = null;
					try {
						SequenceIterator files = expander.map(new net.sf.saxon.value.ObjectValue(file));
						// Items arrive in completion order, not directory order. If parsing
						// throws or yields nothing, a placeholder is added instead, which next()
						// skips.
						item = files.next();
					} catch (XPathException e) {
						e.printStackTrace();
					}
					outerInstance.queue.add(item != null ? (object)item : noItem);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void shutdown()
			{
				// necessary for the iterator being closed
				if (threadPool != null) {
					threadPool.shutdown();
					try {
						// Waits up to 10 seconds for running parses, then interrupts them and
						// waits up to 10 seconds more.
						if (!threadPool.awaitTermination(10L, TimeUnit.SECONDS)) {
							threadPool.shutdownNow();
						}
						threadPool.awaitTermination(10L, TimeUnit.SECONDS);
					} catch (InterruptedException e) {
						threadPool.shutdownNow();
						// Restores the interrupt flag so callers still see the interruption.
						java.lang.Thread.currentThread().interrupt();
					}
				}
			}

			/// <summary>
			/// Get the next item in the sequence </summary>
			/// <returns> the next Item in the sequence; or null at the end of the sequence </returns>
			/// <exception cref="XPathException"> if a dynamic error occurs in obtaining the
			/// next item in the sequence. </exception>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Item next()
			{
				// Position -1 marks a finished iterator; once set, every later call returns null
				// and shutdown is repeated harmlessly.
				if (position != -1 && position < fileCount) {
					try {
						// Blocks until any worker delivers an item.
						object taken = queue.take();
						position++;
						// Each consumed item frees one slot, so exactly one further file is
						// submitted, until all files are started.
						if (nextFile < fileCount) {
							File file = files[nextFile];
							EvaluationThread thread = new EvaluationThread(this, @params, context, newPipe, file, queue);
							nextFile++;
							threadPool.execute(thread);
						}
						if (taken == noItem) {
							return next();
						}
						return (Item)taken;
					} catch (InterruptedException ex) {
						// An interrupted wait ends the sequence and stops the pool.
						position = -1;
						shutdown();
						return null;
					}
				} else {
					position = -1;
					shutdown();
					return null;
				}

			}

			/// <summary>
			/// Close the iterator. This indicates to the supplier of the data that the client
			/// does not require any more items to be delivered by the iterator. This may cause
			/// the supplier to take action to release resources. The effect of calling any
			/// methods on an iterator that has been closed is undefined.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void close()
			{
				if (queue != null) {
					// Only discards items already delivered; worker threads are not stopped here.
					queue.clear();
				}
			}

			/// <summary>
			/// Get another iterator over the same collection, starting at the beginning
			/// </summary>
			/// <returns> a new iterator over the files of the same directory </returns>
			/// <exception cref="XPathException"> if a dynamic error occurs </exception>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SequenceIterator getAnother()
			{
				// The new iterator lists the directory again and parses every file again with a
				// new pool, so the result reflects the directory's current contents.
				return new CollectionIterator(outerInstance, this.directory, this.@params, this.context);
			}

			/// <summary>
			/// Get properties of this iterator, as a bit-significant integer.
			/// </summary>
			/// <returns> the properties of this iterator: it can report its length </returns>
			public int getProperties()
			{
				// Bit value 2 tells the caller that getLength() is available.
				return 2;
			}

			/// <summary>
			/// Get the number of files in the collection
			/// </summary>
			/// <returns> the number of items in the collection. </returns>
			/// <exception cref="XPathException"> if any error occurs </exception>
			public int getLength()
			{
				// The count of files found, not of items delivered; a file whose parse fails still
				// counts.
				return fileCount;
			}
		}


	}

}
