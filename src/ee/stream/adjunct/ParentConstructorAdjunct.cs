/*
 * Declares an abstract StreamingAdjunct subclass that adds nothing of its own beyond an empty
 * public constructor.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.om;


namespace com.weldelia.ee.stream.adjunct
{
	public abstract class ParentConstructorAdjunct : StreamingAdjunct
	{
		[LineNumberTable(6)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ParentConstructorAdjunct()
		{
		}
	}
}
