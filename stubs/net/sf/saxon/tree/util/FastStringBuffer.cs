// Stand-in for the base engine's FastStringBuffer: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class FastStringBuffer : java.lang.Object
	{
		public FastStringBuffer()
		{
		}

		public FastStringBuffer(int arg0)
		{
		}

		public virtual void append(object arg0)
		{
		}

		public virtual void append(char[] chars0, int arg1, int arg2)
		{
		}

		public virtual void appendWideChar(int arg0)
		{
		}

		public virtual int charAt(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("FastStringBuffer.charAt is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence condense()
		{
			throw new net.sf.saxon.trans.XPathException("FastStringBuffer.condense is not available in the engine stand-in");
		}

		public virtual bool isEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("FastStringBuffer.isEmpty is not available in the engine stand-in");
		}

		public virtual int length()
		{
			throw new net.sf.saxon.trans.XPathException("FastStringBuffer.length is not available in the engine stand-in");
		}

		public virtual void setLength(int arg0)
		{
		}
	}
}
