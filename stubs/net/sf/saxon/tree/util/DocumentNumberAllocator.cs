// Stand-in for the base engine's DocumentNumberAllocator: hands out a distinct number for each document.
namespace net.sf.saxon.tree.util
{
	public class DocumentNumberAllocator : java.lang.Object
	{
		private long nextDocumentNumber = 0;

		// Streamed documents are numbered from a range of their own, below zero.
		private long nextStreamedDocumentNumber = -2;

		public virtual long allocateDocumentNumber()
		{
			lock (this)
			{
				return nextDocumentNumber++;
			}
		}

		public virtual long allocateStreamedDocumentNumber()
		{
			lock (this)
			{
				return nextStreamedDocumentNumber--;
			}
		}
	}
}
