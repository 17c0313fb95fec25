namespace com.weldelia
{
    using System.Runtime.CompilerServices;
    using IKVM.Attributes;

    /// <summary>
    /// Inherits all transformation behaviour from net.sf.saxon.Transform, exposing it under this
    /// edition's name.
    /// </summary>
    public class Transform : net.sf.saxon.Transform
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(8)]
        public Transform()
        {
        }
    }
}
