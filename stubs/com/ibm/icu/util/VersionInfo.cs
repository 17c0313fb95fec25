// Stand-in for ICU's com.ibm.icu.util.VersionInfo: hands on to ICU4N's VersionInfo.
namespace com.ibm.icu.util
{
	public sealed class VersionInfo : java.lang.Object, java.lang.Comparable
	{
		private readonly global::ICU4N.Util.VersionInfo icu;

		internal VersionInfo(global::ICU4N.Util.VersionInfo icu)
		{
			this.icu = icu;
		}

		public static VersionInfo getInstance(string version)
		{
			try
			{
				return new VersionInfo(global::ICU4N.Util.VersionInfo.GetInstance(version));
			}
			catch (global::System.ArgumentException e)
			{
				throw new java.lang.IllegalArgumentException(e.Message);
			}
		}

		public int getMajor()
		{
			return icu.Major;
		}

		public int getMinor()
		{
			return icu.Minor;
		}

		public int getMilli()
		{
			return icu.Milli;
		}

		public int getMicro()
		{
			return icu.Micro;
		}

		public static readonly VersionInfo ICU_VERSION = new VersionInfo(global::ICU4N.Util.VersionInfo.IcuVersion);

		public int compareTo(VersionInfo other)
		{
			return icu.CompareTo(other.icu);
		}

		public int compareTo(object obj)
		{
			return compareTo((VersionInfo)obj);
		}

		public override bool equals(object obj)
		{
			return obj is VersionInfo other && icu.Equals(other.icu);
		}

		public override int hashCode()
		{
			return icu.GetHashCode();
		}

		public override string toString()
		{
			return icu.ToString();
		}
	}
}
