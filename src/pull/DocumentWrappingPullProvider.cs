using IKVM.Attributes;
using java.lang;
using net.sf.saxon.pull;
using net.sf.saxon.trans;
using System.Runtime.CompilerServices;
namespace com.weldelia.pull
{
	/// <summary>This class converts a PullProvider into a document wrapper: that is, a PullProvider that generates
	/// START_DOCUMENT and END_DOCUMENT events at the beginning and end</summary>
	public class DocumentWrappingPullProvider : net.sf.saxon.pull.PullFilter
	{
		
		
		/// <summary>
		/// True until the synthetic start-document event has been returned.
		/// </summary>
		internal bool atStart;

        /// <summary>
        /// Once set, next returns -1 on every call without touching the underlying provider again.
        /// </summary>
        internal bool atEnd;
		
		[LineNumberTable(new byte[]
			{
				159, 160, 233, 60, 103, 199
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DocumentWrappingPullProvider(net.sf.saxon.pull.PullProvider @base):base(@base)
		{
			
			this.atStart = true;
			this.atEnd = false;
		}
		
		[LineNumberTable(new byte[]
			{
				159, 165, 104, 103, 98, 104, 130, 108, 
				100, 103, 130
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public override int next()
		{
			// The first call returns 2 without reading the underlying provider, so the wrapped
			// stream opens with a start-document event.
			if (this.atStart)
			{
				this.atStart = false;
				return 2;
			}
			else if (this.atEnd)
			{
				return - 1;
			}
			else
			{
				int e = this.getUnderlyingProvider().next();
				// The underlying end-of-input is turned into 3, the end-document event, and is not
				// passed through itself.
				if (e == - 1)
				{
					this.atEnd = true;
					return 3;
				}
				else
				{
					return e;
				}
			}
		}
	}
}
