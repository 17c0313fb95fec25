/*
 * Defines cached, slot-numbered tests that a rule can require before its pattern is tried. Each
 * test compares one characteristic, fetched through a PreconditionMatcher, with a value fixed at
 * construction. isSatisfied runs the subclass's testPrecondition at most once per matcher and
 * slot, and stores the result in the matcher. There are three variants: a boolean characteristic,
 * a key's hash code found in an integer set, and a number equal to a long.
 */
using com.weldelia.ee.trans;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using net.sf.saxon.z;
namespace com.weldelia.ee.trans
{
	public abstract class Precondition : Object
	{
		/// <summary>
		/// Index into the matcher's precondition-state array; setSlotNumber must be called before
		/// isSatisfied, and the value must be below the size of the array the matcher allocates.
		/// </summary>
		internal int slotNumber;

		public virtual void setSlotNumber(int slotNumber)
		{
			this.slotNumber = slotNumber;
		}

		public bool isSatisfied(PreconditionMatcher matcher)
		{
			// A null state means this slot has not been tested yet for this matcher; a stored
			// false is returned as is, so a failed test is not run again either.
			Boolean state = matcher.getPreconditionState(slotNumber);
			if (state == null)
			{
				state = Boolean.valueOf(testPrecondition(matcher));
				matcher.setPreconditionState(slotNumber, state.booleanValue());
			}
			return state.booleanValue();
		}

		protected internal abstract bool testPrecondition(PreconditionMatcher pm);

		public Precondition()
		{
		}

		public class BooleanPrecondition : Precondition
		{
			internal Characteristic characteristic;

			public BooleanPrecondition(Characteristic characteristic)
			{
				this.characteristic = characteristic;
			}

			protected internal override bool testPrecondition(PreconditionMatcher matcher)
			{
				return ((Boolean)matcher.obtainCharacteristic(characteristic)).booleanValue();
			}

			public override int hashCode()
			{
				return characteristic.hashCode() ^ 0x1E28;
			}

			public override bool equals(object obj)
			{
				return obj is BooleanPrecondition && characteristic.equals(((BooleanPrecondition)obj).characteristic);
			}

			public override string toString()
			{
				return characteristic.toString();
			}
		}

		public class StringHashPrecondition : Precondition
		{
			internal Characteristic characteristic;

			internal int hash;

			internal StringCollator collator;

			public StringHashPrecondition(Characteristic characteristic, AtomicMatchKey required, StringCollator collator)
			{
				this.characteristic = characteristic;
				this.collator = collator;
				// Only the hash code of the required key is kept, so testPrecondition asks whether
				// that number appears in the characteristic's integer set rather than comparing
				// keys.
				hash = Object.instancehelper_hashCode(required);
			}

			protected internal override bool testPrecondition(PreconditionMatcher matcher)
			{
				IntSet actual = (IntSet)matcher.obtainCharacteristic(characteristic);
				return actual.contains(hash);
			}

			public override int hashCode()
			{
				return characteristic.hashCode() ^ hash;
			}

			public override bool equals(object obj)
			{
				// The collator is compared by reference, so two preconditions with equal hash and
				// characteristic but distinct collator objects are unequal.
				return obj is StringHashPrecondition && collator == ((StringHashPrecondition)obj).collator && hash == ((StringHashPrecondition)obj).hash && characteristic.equals(((StringHashPrecondition)obj).characteristic);
			}

			public override string toString()
			{
				return new StringBuilder().append("hash(").append(characteristic).append(")=").append(Integer.toHexString(hash)).toString();
			}
		}

		public class NumericComparisonPrecondition : Precondition
		{
			internal Characteristic characteristic;

			internal long required;

			public NumericComparisonPrecondition(Characteristic characteristic, long required)
			{
				this.characteristic = characteristic;
				this.required = required;
			}

			protected internal override bool testPrecondition(PreconditionMatcher matcher)
			{
				NumericValue actual = (NumericValue)matcher.obtainCharacteristic(characteristic);
				// NaN is rejected explicitly; otherwise the number must compare equal to required,
				// so with required 5 an actual value of 5 passes and 6 fails.
				return !actual.isNaN() && actual.compareTo(required) == 0;
			}

			public override int hashCode()
			{
				return characteristic.hashCode() ^ (int)required;
			}

			public override bool equals(object obj)
			{
				return obj is NumericComparisonPrecondition && required == ((NumericComparisonPrecondition)obj).required && characteristic.equals(((NumericComparisonPrecondition)obj).characteristic);
			}

			public override string toString()
			{
				return new StringBuilder().append("hash(").append(characteristic).append(")=").append(Long.toHexString(required)).toString();
			}
		}
	}
}
