namespace com.weldelia
{
    using System.Runtime.CompilerServices;
    using IKVM.Attributes;

    /// <summary>
    /// Every query behaviour comes from net.sf.saxon.Query unchanged; only the class name differs,
    /// and main, which creates this class rather than the base class.
    /// </summary>
    public class Query : net.sf.saxon.Query
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(9)]
        public Query()
        {
        }

        /// <summary>
        /// Creates this class, not the base class, and runs the command-line handling it inherits.
        /// </summary>
        public static void main(string[] args)
        {
            new Query().doQuery(args, "java com.weldelia.Query");
        }
    }
}
