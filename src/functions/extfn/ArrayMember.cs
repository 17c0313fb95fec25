/*
 * Wraps its first argument, fully evaluated into a grounded value, in an ArrayMemberValue and
 * returns it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.functions.extfn
{
	public class ArrayMember : SystemFunction
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable((ushort)38)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// materialize evaluates the whole argument before wrapping, so the value does not
			// depend on a lazy iterator.
			return new ArrayMemberValue(arguments[0].materialize());
		}

		[LineNumberTable((ushort)17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArrayMember()
		{
		}
	}
}
