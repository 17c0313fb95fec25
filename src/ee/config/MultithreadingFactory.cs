/*
 * Creates the pieces used for threaded evaluation: a multithreaded item-mapping iterator over a
 * base sequence, a ThreadManagerEE built on the stored configuration, a fixed-size thread pool and
 * an unstarted thread. Each call builds a new object. The only state kept is the configuration
 * given to the constructor, and only makeThreadManager reads it.
 */
using System;
using System.Runtime.CompilerServices;
using ikvm.@internal;
using ikvm.runtime;
using IKVM.Attributes;
using java.lang;
using java.lang;
using java.util.concurrent;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using com.weldelia.config;
using com.weldelia.ee.optim;
using com.weldelia.ee.trans;
using com.weldelia.functions.hof;
using com.weldelia.ee.stream;
using net.sf.saxon.type;
using net.sf.saxon.tree.util;
using net.sf.saxon.trans;
using java.util;
using net.sf.saxon.lib;
using javax.xml.transform.stream;
using net.sf.saxon;
using javax.xml.transform;
namespace com.weldelia.ee.config
{
	public class MultithreadingFactory : java.lang.Object
	{
		// Fields
		internal EnterpriseConfiguration config;
		
		// Methods
		[LineNumberTable(new byte[] { 159, 173, 104, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public MultithreadingFactory(EnterpriseConfiguration config) {
			this.config = config;
		}
		
		[LineNumberTable(49), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[IKVM.Attributes.Signature("<F::Lnet/sf/saxon/om/Item<*>;T::Lnet/sf/saxon/om/Item<*>;>(Lnet/sf/saxon/om/SequenceIterator<TF;>;Lnet/sf/saxon/expr/ItemMappingFunction<TF;TT;>;)Lnet/sf/saxon/om/SequenceIterator<TT;>;")]
		public virtual SequenceIterator makeMultithreadedItemMappingIterator(SequenceIterator @base, ItemMappingFunction action) {
			// The base iterator and mapping function are passed through unchanged, and errors
			// raised during iteration surface as the declared XPathException.
			return new MultithreadedItemMappingIterator(@base, action);
		}
		
		[LineNumberTable(60), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual XPathContextMajor.ThreadManager makeThreadManager() {
			return new ThreadManagerEE(this.config);
		}
		
		[LineNumberTable(69), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ExecutorService makeExecutorService(int threads) {
			// The pool size is fixed at threads, and Executors.newFixedThreadPool rejects a value
			// below one with IllegalArgumentException.
			return Executors.newFixedThreadPool(threads);
		}
		
		[LineNumberTable(78), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Thread makeThread(Runnable runnable) {
			// The thread is only created here, so the caller must start it.
			return new Thread(runnable);
		}
	}
}
