/*
 * Abstract array item that forwards every read and update to a wrapped base array. Update methods
 * return the base's own result, so the array they return is not wrapped in this class. Subclasses
 * add their own behaviour and can reach the wrapped array through getBaseItem.
 */
using java.lang;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.om;
using net.sf.saxon.z;

namespace com.weldelia.xsltextn.pedigree
{
	public abstract class DelegatingArrayItem : AbstractArrayItem
	{
		/// <summary>
		/// Never reassigned after construction, so every call on this wrapper reaches the same
		/// array.
		/// </summary>
		private ArrayItem @base;

		public DelegatingArrayItem(ArrayItem @base)
		{
			this.@base = @base;
		}

		public override GroundedValue get(int index)
		{
			return @base.get(index);
		}

		public override ArrayItem put(int index, GroundedValue newValue)
		{
			return @base.put(index, newValue);
		}

		public override int arrayLength()
		{
			return @base.arrayLength();
		}

		public override bool isEmpty()
		{
			return @base.isEmpty();
		}

		public override Iterable members()
		{
			return @base.members();
		}

		public override ArrayItem concat(ArrayItem other)
		{
			return @base.concat(other);
		}

		public override ArrayItem remove(int index)
		{
			return @base.remove(index);
		}

		public override ArrayItem removeSeveral(IntSet positions)
		{
			return @base.removeSeveral(positions);
		}

		public override ArrayItem subArray(int start, int end)
		{
			return @base.subArray(start, end);
		}

		public override ArrayItem insert(int position, GroundedValue member)
		{
			return @base.insert(position, member);
		}

		public virtual ArrayItem getBaseItem()
		{
			return @base;
		}
	}
}
