using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.watch;
namespace com.weldelia.ee.stream.watch
{
	/// <summary>Class used to force early termination of parsing; the default instance does nothing</summary>
	public class Terminator : java.lang.Object
	{
		/// <summary>
		/// One shared instance is handed out by getInstance.
		/// </summary>
		private static com.weldelia.ee.stream.watch.Terminator THE_INSTANCE = new com.weldelia.ee.stream.watch.Terminator();

        [LineNumberTable(11)]
		public Terminator()
		{
		}

        /// <summary>
        /// Does nothing by default, so parsing goes on. Trigger's ParsingTerminator overrides this
        /// to throw instead.
        /// </summary>
        [IKVM.Attributes.Throws(new[] { "net.sf.saxon.trans.QuitParsingException" })]
        public virtual void terminate()
		{
		}

		public static com.weldelia.ee.stream.watch.Terminator getInstance()
		{
			return THE_INSTANCE;
		}
	}
}
