/*
 * Runs an expression on a separate thread and lets the calling thread read its results as a
 * SequenceIterator. EvaluationThread, a Producer, evaluates the expression with a SequencePusher
 * as its receiver, so each result item is written into a shared Conduit. Consumer pulls the items
 * out with Conduit.read and gets null once the pusher is closed. Producer errors are stored in the
 * conduit and rethrown to the consumer, while a consumer that closes the conduit makes the
 * pusher's next write throw and so ends evaluation.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;


namespace com.weldelia.ee.stream
{
	[SourceFile("SequenceExchanger.java")]
	public class SequenceExchanger : java.lang.Object
	{
		[LineNumberTable(new byte[]
		{
			159, 160, 232, 160, 191
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SequenceExchanger()
		{
		}

		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		[SourceFile("SequenceExchanger.java")]
		[Implements(new string[]
		{
			"net.sf.saxon.om.SequenceIterator"
		})]
		public class Consumer : java.lang.Object, SequenceIterator
		{
			[LineNumberTable(new byte[]
			{
				159, 181, 104, 103, 103
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Consumer(Conduit conduit, SequenceExchanger.Producer producer)
			{
				this.conduit = conduit;
				this.producer = producer;
			}

			[LineNumberTable(new byte[]
			{
				13, 102
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual SequenceIterator getAnother()
			{
				// Each copy gets its own conduit so that two readers never take items from the
				// same buffer. The new producer is started before the consumer is returned, so it
				// can begin filling the buffer at once.
				Conduit conduit = new Conduit();
				SequenceExchanger.Producer another = this.producer.getAnother(conduit);
				new java.lang.Thread(another).start();
				return new SequenceExchanger.Consumer(conduit, another);
			}

			public virtual int getProperties()
			{
				// Reports no special iterator properties.
				return 0;
			}

			[LineNumberTable(95)]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Item next()
			{
				// Blocks until an item, the null end marker or a stored producer error is
				// available.
				return this.conduit.read();
			}

			[LineNumberTable(new byte[]
			{
				56, 109
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void close()
			{
				// Closing discards unread items, and the producer's next push then throws, which
				// stops its evaluation.
				this.conduit.close();
			}

			private Conduit conduit;

			private SequenceExchanger.Producer producer;
		}

		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		[SourceFile("SequenceExchanger.java")]
		public class EvaluationThread : SequenceExchanger.Producer
		{
			[LineNumberTable(new byte[]
			{
				108, 104, 103, 103, 103, 104
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public EvaluationThread(Expression exp, PipelineConfiguration pipe, XPathContext context, Conduit conduit)
			{
				this.expression = exp;
				this.pipe = pipe;
				this.context = context;
				this.conduit = conduit;
			}

			[LineNumberTable(new byte[]
			{
				120, 113, 114, 140, 113, 255, 5, 78, 229, 51, 
				97, 140, 145, 34, 225, 73, 226, 57, 98, 103, 
				146, 145, 34, 161
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void run()
			{
				// A derived context is used so that setting the receiver does not replace the
				// receiver of the context passed in. Because the field itself is overwritten, a
				// copy made later by getAnother starts from this derived context.
				this.context = this.context.newContext();
				SequenceExchanger.SequencePusher sequencePusher = new SequenceExchanger.SequencePusher(this.conduit, this.pipe);
				this.context.setReceiver(sequencePusher);
				try
				{
					// On success, closing the pusher writes the null end marker that ends the
					// consumer's iteration.
					this.expression.process(this.context);
					sequencePusher.close();
				}
				catch (XPathException exception)
				{
					// The error is stored before close writes the end marker, so the consumer gets
					// the exception rather than a normal end. This includes the "Conduit is
					// closed" error raised after the consumer has closed. Errors from close are
					// ignored because the failure is already recorded.
					this.conduit.signalProducerError(exception);
					try
					{
						sequencePusher.close();
					}
					catch (XPathException)
					{
					}
				}
				catch (System.Exception ex)
				{
					// Any other exception is printed and wrapped in an XPathException, so the
					// consumer receives it through the same path.
					java.lang.Throwable.instancehelper_printStackTrace(ex);
					this.conduit.signalProducerError(new XPathException(ex));
					try
					{
						sequencePusher.close();
					}
					catch (XPathException)
					{
					}
				}
			}

			[LineNumberTable(201)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceExchanger.Producer getAnother(Conduit conduit)
			{
				// The copy shares the expression, pipeline configuration and context with this
				// producer, and only the conduit differs.
				return new SequenceExchanger.EvaluationThread(this.expression, this.pipe, this.context, conduit);
			}

			internal Expression expression;

			internal XPathContext context;

			internal Conduit conduit;

			internal PipelineConfiguration pipe;
		}

		/// <summary>
		/// A Runnable that fills a Conduit when run. getAnother must return an equivalent producer
		/// that writes to the given conduit instead, because Consumer.getAnother relies on this to
		/// restart the sequence.
		/// </summary>
		[InnerClass(null, Modifiers.Public | Modifiers.Static | Modifiers.Abstract)]
		[Implements(new string[]
		{
			"java.lang.Runnable"
		})]
		[SourceFile("SequenceExchanger.java")]
		public abstract class Producer : java.lang.Object, Runnable
		{
			[HideFromReflection]
			public abstract void run();

			public abstract SequenceExchanger.Producer getAnother(Conduit c);

			[LineNumberTable(new byte[]
			{
				71, 104
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Producer()
			{
			}
		}

		/// <summary>
		/// A SequenceWriter that turns each item it receives into a write on the shared Conduit.
		/// </summary>
		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		[SourceFile("SequenceExchanger.java")]
		public class SequencePusher : SequenceWriter
		{
			[LineNumberTable(new byte[]
			{
				160, 107, 105, 103
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SequencePusher(Conduit si, PipelineConfiguration pipe) : base(pipe)
			{
				this.conduit = si;
			}

			[LineNumberTable(new byte[]
			{
				160, 138, 107, 104
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				// The end marker is queued before the base writer is closed.
				this.conduit.finish();
				base.close();
			}

			public virtual Conduit getConduit()
			{
				return this.conduit;
			}

			[LineNumberTable(new byte[]
			{
				160, 126, 108, 141, 144
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void write(Item item)
			{
				// A closed conduit drops the item without error, so closure is checked after the
				// write and turned into an exception that stops the producer's evaluation.
				this.conduit.write(item);
				if (this.conduit.isClosed())
				{
					throw new XPathException("Conduit is closed");
				}
			}

			internal Conduit conduit;
		}
	}
}
