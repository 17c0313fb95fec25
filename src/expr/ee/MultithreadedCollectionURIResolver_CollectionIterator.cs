/*
 * Turns a directory into a sequence of documents parsed concurrently. The constructor gathers the
 * file list, picks the pipeline's error handling from the on-error parameter, and starts one
 * worker per processor, up to the file count. Each worker expands one file and puts one entry on a
 * shared bounded queue: either its first item or a marker. next takes entries, starts a worker for
 * the next unstarted file for each entry taken, and skips markers, so documents arrive in the
 * order they finish, not in file order.
 */
using System;

namespace com.weldelia.expr.ee
{
	using ErrorListener = javax.xml.transform.ErrorListener;
	
	using Controller = net.sf.saxon.Controller;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using LastPositionFinder = net.sf.saxon.expr.LastPositionFinder;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using URIQueryParameters = net.sf.saxon.functions.URIQueryParameters;
	using StandardCollectionURIResolver = net.sf.saxon.lib.StandardCollectionURIResolver;
	using StandardErrorListener = net.sf.saxon.lib.StandardErrorListener;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using XPathException = net.sf.saxon.trans.XPathException;
	using ObjectValue = net.sf.saxon.value.ObjectValue;
	
	using IKVM.Attributes;
	
	using ThreadPoolExecutor = java.util.concurrent.ThreadPoolExecutor;
	using RejectedExecutionHandler = java.util.concurrent.RejectedExecutionHandler;
	using TimeUnit = java.util.concurrent.TimeUnit;
	using List = java.util.List;
	using ArrayList = java.util.ArrayList;
	using Runnable = java.lang.Runnable;
	using InterruptedException = java.lang.InterruptedException;
	using BlockingQueue = java.util.concurrent.BlockingQueue;
	using ArrayBlockingQueue = java.util.concurrent.ArrayBlockingQueue;
	using File = java.io.File;
	using FilenameFilter = java.io.FilenameFilter;
	
	public partial class MultithreadedCollectionURIResolver
	{
		[Implements(new string[]{ "net.sf.saxon.om.SequenceIterator", "net.sf.saxon.expr.LastPositionFinder" })]
		[Signature("<T::Lnet/sf/saxon/om/Item;>Ljava/lang/Object;Lnet/sf/saxon/om/SequenceIterator;" +
			"Lnet/sf/saxon/expr/LastPositionFinder;")]
		public sealed class CollectionIterator
		:  global::java.lang.Object
		, SequenceIterator, LastPositionFinder
		{
			// Holds one entry per file, and its capacity is fileCount. Because each worker adds
			// exactly one entry, adds never exceed that capacity.
			[Signature("Ljava/util/concurrent/BlockingQueue<Lnet/sf/saxon/om/Item;>;")]
			private BlockingQueue queue;
			
			private int fileCount;
			
			// Number of documents returned so far, or -1 once the sequence has ended.
			private int position_Renamed;

			// Number of queue entries taken so far, one per file, including files that gave no
			// document.
			private int takenCount = 0;

			// Queued in place of a document for a file that gave none.
			private static readonly object NoDocument = new object();

			private Item currentItem = null;

			private URIQueryParameters queryParams;
			
			private XPathContext context;

			private ThreadPoolExecutor threadPool;
			
			[Signature("Ljava/util/List<Ljava/io/File;>;")]
			private List files;
			
			private int nextFile = 0;
			
			private File directory;
			
			private PipelineConfiguration newPipe;
			
			internal MultithreadedCollectionURIResolver owner;
			
			public CollectionIterator(MultithreadedCollectionURIResolver enclosingInstance, File directory, URIQueryParameters  queryParams, XPathContext  context)
			{
				this.owner = enclosingInstance;
				this.queryParams = queryParams;
				this.context = context;
				this.directory = directory;
				FilenameFilter filter = null;
				bool recurse = false;
				if (queryParams != null) {
					FilenameFilter paramFilter = queryParams.getFilenameFilter();
					if (paramFilter != null) {
						filter = paramFilter;
					}
					java.lang.Boolean paramRecurse = queryParams.getRecurse();
					if (paramRecurse != null) {
						recurse = paramRecurse.booleanValue();
					}
				}
				// Only top-level entries accepted by the filter are expanded. An entry that is a
				// directory contributes its files only when recurse is set.
				File[] topFiles = (filter == null ? directory.listFiles() : directory.listFiles(filter));
				this.files = new ArrayList();
				for (int k = 0; topFiles != null && k < topFiles.Length; k++) {
					MultithreadedCollectionURIResolver.AddDirectoryContents(this.files, topFiles[k], recurse, filter);
				}
				// With no on-error parameter the value stays 1 and no error listener is set on
				// newPipe. The values 3 and 2 select dp and dq.
				int onError = 1;
				if (queryParams != null && queryParams.getOnError() != null) {
					onError = queryParams.getOnError().intValue();
				}
				Controller controller = context.getController();
				PipelineConfiguration documentBuilderPipe = context.getConfiguration().makePipelineConfiguration();
				documentBuilderPipe.setController(context.getController());
				newPipe = new PipelineConfiguration(documentBuilderPipe);
				ErrorListener errorListener = (controller != null) ? controller.getErrorListener() : new StandardErrorListener();
				if (onError == 3) {
					newPipe.setErrorListener(new dp(this, enclosingInstance));
				} else if (onError == 2) {
					newPipe.setErrorListener(new dq(this, enclosingInstance, errorListener));
				}
				this.fileCount = this.files.size();
				// With no files, queue and threadPool stay null, so next ends at once and shutdown
				// does nothing.
				if (this.fileCount > 0) {
					this.queue = new ArrayBlockingQueue(this.fileCount);
					XPathContextMajor pcontext = context.newContext();
					int poolSize = java.lang.Runtime.getRuntime().availableProcessors();
					if (poolSize <= 0) {
						poolSize = 1;
					}
					RejectedExecutionHandler handler = new dw(this);
					// Core and maximum sizes are equal, so the pool never grows beyond poolSize.
					// Its work queue holds up to fileCount tasks, enough for every file, and idle
					// threads end after 50 seconds.
					this.threadPool = new ThreadPoolExecutor(poolSize, poolSize, 50L, TimeUnit.SECONDS, new ArrayBlockingQueue(this.fileCount, true), handler);
					this.threadPool.allowCoreThreadTimeOut(true);
					// Starts min(poolSize, fileCount) workers. For example, 4 processors and 10
					// files start files 0 to 3 and leave nextFile at 4. These first workers get
					// pcontext, a new context, while workers started later by next get context
					// itself.
					for (int i = 0; i < poolSize && i != this.fileCount; i++) {
						++nextFile;
						File file = (File) files.get(i);
						EvaluationThread runner = new EvaluationThread(this, queryParams, pcontext, newPipe, file, queue);
						threadPool.execute(runner);
					}
					this.position_Renamed = 0;
				}
			}
			
			// Asks the pool to finish and waits up to 10 seconds, then interrupts running workers
			// and waits up to 10 more. An interrupt while waiting forces the stop and restores the
			// calling thread's interrupt flag.
			public void  shutdown()
			{
				if (this.threadPool != null)
				{
					this.threadPool.shutdown();
					try 
					{
						if (!this.threadPool.awaitTermination(10L, TimeUnit.SECONDS))
						{
							this.threadPool.shutdownNow();
						}
						if (!this.threadPool.awaitTermination(10L, TimeUnit.SECONDS))
                        {
                        }
                    } 
					catch (InterruptedException)
					{
						this.threadPool.shutdownNow();
						java.lang.Thread.currentThread().interrupt();
					}
				}
			}
			
			[Throws(new string[] {
				"net.sf.saxon.trans.XPathException"
			})]
			public Item  next()
			{
				// Ends the sequence once it has been marked ended or every file's entry has been
				// taken.
				if (this.position_Renamed != - 1 && this.takenCount < fileCount)
				{
					File file;
					try 
					{
						object taken;
						// Keeps taking past markers until a document arrives or all fileCount
						// entries have been taken.
						do
						{
							// Blocks until some worker has added a result for a file.
							taken = queue.take();
							takenCount++;
							// Each entry taken means one file has finished, so one more file is
							// started. This keeps the number of unfinished files at or below
							// poolSize until the list runs out.
							if (nextFile < fileCount)
							{
								file = (File) files.get(nextFile);
								EvaluationThread runner = new EvaluationThread(this, queryParams, context, newPipe, file, queue);
								nextFile++;
								threadPool.execute(runner);
							}
						} while (taken == NoDocument && takenCount < fileCount);
						// Reached only when every entry has been taken and the last one was a
						// marker.
						if (taken == NoDocument)
						{
							position_Renamed = - 1;
							shutdown();
							return null;
						}
						currentItem = (Item) taken;
						position_Renamed++;
						return currentItem;
					} 
					catch (InterruptedException)
					{
						position_Renamed = - 1;
						shutdown();
						return null;
					}
				}
				else
				{
					position_Renamed = - 1;
					shutdown();
					return null;
				}
			}

			public Item current()
			{
				return currentItem;
			}

			public int position()
			{
				return position_Renamed;
			}
			
			// Discards results already queued but not yet returned by next. The pool is not shut
			// down here.
			public void close()
			{
				if (queue != null)
				{
					queue.clear();
				}
			}
			
			[Throws(new string[] {
				"net.sf.saxon.trans.XPathException"
			})]
			public SequenceIterator getAnother()
			{
				// Starts over: relists the directory and starts a new pool, so every file is read
				// again.
				return new CollectionIterator(owner, directory, queryParams, context);
			}
			
			public int getProperties()
			{
				return 2;
			}
			
			[Throws(new string[] {
				"net.sf.saxon.trans.XPathException"
			})]
			public int getLength()
			{
				// Counts files, including ones that give no document, so it can exceed the number
				// of items next returns.
				return fileCount;
			}
			
			internal static BlockingQueue GetResultQueue(MultithreadedCollectionURIResolver.CollectionIterator iterator) {
				return iterator.queue;
			}

			// Loads one file on a pool thread and reports it through the owning iterator's queue.
			[Implements(new string[]{ "java.lang.Runnable" })]
			internal sealed class EvaluationThread
			  : global::java.lang.Object, Runnable
			{
				internal StandardCollectionURIResolver.FileExpander expander;

				internal File file;
				
				internal XPathContext context;
				
				internal PipelineConfiguration pipe;
				
				internal CollectionIterator owner;
				
				[Signature("(Lnet/sf/saxon/functions/URIQueryParameters;Lnet/sf/saxon/expr/XPathContext;L" +
					"net/sf/saxon/event/PipelineConfiguration;Ljava/io/File;" +
					"Ljava/util/concurrent/BlockingQueue<Lnet/sf/saxon/om/Item;>;)V")]
				public EvaluationThread(CollectionIterator enclosingInstance, URIQueryParameters  queryParams, XPathContext  context, PipelineConfiguration  pipe, File  file, BlockingQueue  queue)
				{
					this.owner = enclosingInstance;
					// Each worker gets its own FileExpander, built from the shared query
					// parameters and pipeline.
					this.expander = new
						StandardCollectionURIResolver.FileExpander(queryParams, pipe);
					this.file = file;
					this.context = context;
					this.pipe = pipe;
				}
				
				// Adds the first item produced for the file. On an XPathException the trace is
				// printed and a marker is added in place of a document.
				public void  run()
				{
					object result = null;
					try 
					{
						SequenceIterator node;
						node = expander.map(new ObjectValue(file));
						if (node != null)
						{
							result = node.next();
						}
					}
					catch (XPathException e) 
					{
						e.printStackTrace();
					}
					// Every run adds exactly one entry, which next counts against fileCount. The
					// marker stands in for null, which ArrayBlockingQueue does not accept. Only
					// the first item of the expander's result is kept.
					GetResultQueue(owner).add(result != null ? result : NoDocument);
				}
			}
		}
	}
}
