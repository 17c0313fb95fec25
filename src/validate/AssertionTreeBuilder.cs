/*
 * Switches the second branch of this tee between a tree builder and the stored sink, so capture
 * can be turned on and off; comments are stripped first unless they are retained.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.@event;


namespace com.weldelia.validate
{
	public class AssertionTreeBuilder : TeeOutputter
	{
		private Sink sink;

		private bool retainComments;

		[LineNumberTable(new byte[]
		{
			159, 168, 127, 11
		})]
		public virtual void activate(Builder builder)
		{
			Receiver comment;
			if (this.retainComments)
			{
				comment = builder;
			}
			else
			{
				comment = new CommentStripper(builder);
			}
			this.setSecondDestination(comment);
		}

		[LineNumberTable(new byte[]
		{
			159, 172, 108
		})]
		public virtual void deactivate()
		{
			this.setSecondDestination(this.sink);
		}
	}
}
