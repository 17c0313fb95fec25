namespace com.weldelia.stream
{
	using System;
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using SequenceWriter = net.sf.saxon.@event.SequenceWriter;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// Class SequenceExchanger is used as a channel of communication
	/// between two running threads using a Conduit.  Unlike the writing
	/// runtime class this class allows for items to be sent rather then
	/// a stream of one input that feeds the node.
	/// </summary>
	public class SequenceExchanger
	{

		/// <summary>
		/// Abstract class Producer is an item writer that sends items
		/// to a conduit.  This class is used as a meta class by the
		/// producer threads.  To make a producer that does something
		/// this class would be extended and the "getAnother"
		/// method would be implemented.
		/// </summary>
		public abstract class Producer : java.lang.Runnable
		{
			public abstract Producer getAnother(Conduit conduit);

			public abstract void run();
		}

		/// <summary>
		/// The class Consumer is an extended version of the SequenceIterator
		/// class (well, not extended just complete, since the SequenceIterator
		/// declares no actual methods).  It provides a bridge between
		/// SequenceIterator and Conduit.
		/// </summary>
		public class Consumer : SequenceIterator
		{
			private Item currentItem = null;
			private int currentPosition = 0;
			private Conduit conduit;
			private Producer producer;
			public Consumer(Conduit conduit, Producer producer)
			{
				this.conduit = conduit;
				this.producer = producer;
			}

			public virtual Item current()
			{
				return currentItem;
			}

			/// <exception cref="XPathException"> </exception>
			public virtual SequenceIterator getAnother()
			{
				Conduit conduit = new Conduit();
				// The new consumer gets its own conduit, and the new producer writes into that
				// same conduit. next() blocks until that producer writes something.
				Producer another = producer.getAnother(conduit);
				new System.Threading.Thread(another.run).Start();
				return new Consumer(conduit,another);
			}
			public virtual int getProperties()
			{
				return 0;
			}
			/// <exception cref="XPathException"> </exception>
			public virtual Item next()
			{
				// Conduit.read throws any error the producer recorded. A null item marks the end
				// of the sequence, after which position() reports -1.
				currentItem = conduit.read();
				if (currentItem == null)
				{
					currentPosition = -1;
				}
				else
				{
					currentPosition++;
				}
				return currentItem;
			}

			public virtual int position()
			{
				return currentPosition;
			}

			/// <exception cref="XPathException"> </exception>
			public virtual void close()
			{
				// Closing drops any buffered items and releases a producer that is blocked on a
				// full conduit.
				conduit.close();
			}
		}

		/// <summary>
		/// The class SequencePusher is an extended version of the
		/// SequenceWriter class.  This provides a receiver to the conduit
		/// that is the bridge between the exchanger and the XSLT Receiver.
		/// The receiver provides an interface to read and write items
		/// rather then event streams, thus sending a conduit.
		/// </summary>
		public class SequencePusher : SequenceWriter
		{
			internal Conduit conduit;
			public SequencePusher(Conduit si, PipelineConfiguration pipe) : base(pipe)
			{
				conduit = si;
			}

			/// <exception cref="XPathException"> </exception>
			public override void close()
			{
				// finish writes the null end marker before the base writer closes, so the consumer
				// sees a normal end of sequence.
				conduit.finish();
				base.close();
			}

			public virtual Conduit getConduit()
			{
				return conduit;
			}

			/// <exception cref="XPathException"> </exception>
			public override void write(Item item)
			{
				conduit.write(item);
				// Conduit.write returns silently once the conduit is closed. The check is
				// therefore made afterwards, and the exception stops the producer's evaluation.
				if (conduit.isClosed())
				{
					throw new XPathException("Conduit is closed");
				}
			}
		}

		/// <summary>
		/// EvaluationThread extends Producer and is one of the
		/// extensions to the producer class that is used by the
		/// conduit.
		/// </summary>
		public class EvaluationThread : Producer
		{
			internal Expression expression;
			internal XPathContext context;
			internal Conduit conduit;
			internal PipelineConfiguration pipe;

			public EvaluationThread(Expression exp, PipelineConfiguration pipe, XPathContext context, Conduit conduit)
			{
				expression = exp;
				this.pipe = pipe;
				this.context = context;
				this.conduit = conduit;
			}

			public override void run()
			{
				// Each run works in a derived context, because setReceiver below redirects that
				// context's output into the conduit.
				context = context.newContext();
				SequencePusher SWriter = new SequencePusher(conduit, pipe);
				context.setReceiver(SWriter);
				try
				{
					expression.process(context);
					SWriter.close();
				}
				catch (XPathException err)
				{
					// The error is recorded before close writes the end marker. A consumer woken
					// by that marker then throws the error instead of seeing a normal end.
					conduit.signalProducerError(err);
					try
					{
						SWriter.close();
					}
					catch (XPathException)
					{

					}
				}
				catch (Exception ex)
				{
					// Non-XPath failures are printed to standard error and wrapped, so the
					// consumer still receives an XPathException.
					Console.Error.WriteLine(ex);
					conduit.signalProducerError(new XPathException(ex));
					try
					{
						SWriter.close();
					}
					catch (XPathException)
					{
						;
					}
				}
			}

			/// <exception cref="XPathException"> </exception>
			public override Producer getAnother(Conduit conduit)
			{
				// The new producer shares the expression, pipeline and context, but writes into
				// the supplied conduit.
				return new EvaluationThread(expression, pipe, context, conduit);
			}
		}

	}

}
