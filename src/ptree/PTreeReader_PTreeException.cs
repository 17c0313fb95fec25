using System;
using System.Runtime.Serialization;
using net.sf.saxon.trans;

namespace com.weldelia.ptree
{
	public partial class PTreeReader
	{
		/// <summary>
		/// A PTreeException signals an error in accessing a tree held in PTree format
		/// </summary>
		[Serializable]
		public class PTreeException : XPathException
		{
			/// <summary>Creates a new PTreeException with the given message</summary>
			public PTreeException(string s) : base(s)
			{
			}

			/// <summary>
			/// Lets the runtime rebuild this exception during deserialization, which the
			/// Serializable attribute depends on.
			/// </summary>
			protected PTreeException(SerializationInfo info, StreamingContext context)
                : base(info, context)
			{
			}
		}
	}
}
