/*
 * Defines a Java-style enum of three sweep values, ordered MOTIONLESS, CONSUMING, FREE_RANGING by
 * ordinal, and exposed through read-only properties. wider combines two sweeps into whichever is
 * wider in that order.
 */
using System;
using net.sf.saxon.om;

namespace com.weldelia.ee.stream
{

    [Serializable]
	public sealed class Sweep : java.lang.Enum
	{
		internal static Sweep motionless;
		internal static Sweep consuming;
		internal static Sweep freeRanging;
		private static Sweep[] _values;

		public static Sweep MOTIONLESS
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return motionless;
			}
		}
		public static Sweep CONSUMING
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return consuming;
			}
		}
		public static Sweep FREE_RANGING
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return freeRanging;
			}
		}
		static Sweep()
		{
			motionless = new Sweep("MOTIONLESS", 0);
			consuming = new Sweep("CONSUMING", 1);
			freeRanging = new Sweep("FREE_RANGING", 2);
			_values = new Sweep[]
				{ 
				motionless, 
				consuming, 
				freeRanging
				};
		}

		private Sweep(string name, int ordinal) : base(name, ordinal)
		{
		}

		public static Sweep[] values()
		{
			// Returns a clone so that callers cannot reorder or overwrite the shared array.
			return (Sweep[])_values.Clone();
		}

		public static Sweep valueOf(string name)
		{
			return (Sweep)java.lang.Enum.valueOf(ikvm.@internal.ClassLiteral<Sweep>.Value, name);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Sweep wider(Sweep one, Sweep two)
		{
			// Works case by case on the first argument. For example, wider(CONSUMING, MOTIONLESS)
			// gives CONSUMING, wider(MOTIONLESS, FREE_RANGING) gives FREE_RANGING, and any
			// FREE_RANGING first argument wins outright.
			if (one == freeRanging)
			{
				return one;
			}
			if (one == consuming)
			{
				return two == freeRanging ? two : one;
			}
			if (one == motionless)
			{
				return two;
			}

            // Reached only when the first argument is none of the three constants, for example
            // null.
            throw (new java.lang.IllegalArgumentException());
        }
    }
}
