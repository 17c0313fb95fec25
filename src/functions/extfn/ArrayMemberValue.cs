/*
 * Wraps a Saxon sequence in an ObjectValue, so that a whole sequence can be carried as one object
 * value. The sequence is handed to the base constructor and nothing else is done.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;

namespace com.weldelia.functions.extfn
{
    [IKVM.Attributes.Signature("Lnet/sf/saxon/value/ObjectValue<Lnet/sf/saxon/om/Sequence;>;")]
    public class ArrayMemberValue : net.sf.saxon.value.ObjectValue
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Sequence<*>;)V")]
        [LineNumberTable(new byte[] { 159, 157, 105 })]
        public ArrayMemberValue(net.sf.saxon.om.Sequence sequence)
            : base(sequence)
        {
        }
    }
}
