namespace com.weldelia
{
    using System.Runtime.CompilerServices;
    using IKVM.Attributes;

    /// <summary>
    /// Inherits all transformation behaviour from net.sf.saxon.Transform, exposing it under this
    /// edition's name; its own main creates this class rather than the base class.
    /// </summary>
    public class Transform : net.sf.saxon.Transform
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(8)]
        public Transform()
        {
        }

        /// <summary>
        /// Creates this class, not the base class, and runs the command-line handling it inherits.
        /// </summary>
        public static void main(string[] args)
        {
            new Transform().doTransform(args, "java com.weldelia.Transform");
        }
    }
}
