// Stand-in for the Java class library's java.util.AbstractSet.
namespace java.util
{
	[global::System.Serializable]
	public abstract class AbstractSet : AbstractCollection, Set
	{
		public override bool equals(object obj)
		{
			if (ReferenceEquals(obj, this))
			{
				return true;
			}
			// Java returns false when containsAll throws; here the exception propagates.
			return obj is Set s && s.size() == size() && containsAll(s);
		}

		public override int hashCode()
		{
			int h = 0;
			Iterator it = iterator();
			while (it.hasNext())
			{
				object element = it.next();
				h += element == null ? 0 : element.GetHashCode();
			}
			return h;
		}
	}
}
