// Stand-in for the Java class library's java.lang.Runtime.
namespace java.lang
{
	public sealed class Runtime : Object
	{
		private static readonly Runtime runtime = new Runtime();

		private Runtime()
		{
		}

		public static Runtime getRuntime()
		{
			return runtime;
		}

		public int availableProcessors()
		{
			return global::System.Environment.ProcessorCount;
		}

		/// <summary>
		/// Java reports the current heap size here; this returns the same limit as maxMemory.
		/// </summary>
		public long totalMemory()
		{
			return global::System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
		}

		public long freeMemory()
		{
			return global::System.Math.Max(0, totalMemory() - global::System.GC.GetTotalMemory(false));
		}

		public long maxMemory()
		{
			return global::System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
		}

		public void gc()
		{
			global::System.GC.Collect();
		}
	}
}
