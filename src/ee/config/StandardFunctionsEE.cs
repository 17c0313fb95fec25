/*
 * The static init method has an empty body, so calling it has no effect.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.config
{
	public class StandardFunctionsEE : java.lang.Object
	{
		public static void init()
		{
		}
		[LineNumberTable(9)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StandardFunctionsEE() : base()
		{
		}
	}
}
