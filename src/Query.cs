namespace com.weldelia
{
    using System.Runtime.CompilerServices;
    using IKVM.Attributes;

    /// <summary>
    /// Adds no members, so every behaviour comes from net.sf.saxon.Query unchanged; only the class
    /// name differs.
    /// </summary>
    public class Query : net.sf.saxon.Query
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(9)]
        public Query()
        {
        }
    }
}
