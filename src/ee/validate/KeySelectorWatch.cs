/*
 * Checks the rows of a key identity constraint through the base SelectorWatch and then passes each
 * checked row on to every registered keyref watch.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;


namespace com.weldelia.ee.validate
{
	public class KeySelectorWatch : SelectorWatch
	{
		[LineNumberTable(new byte[]
		{
			159, 165, 234, 61, 204
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeySelectorWatch(ConstraintChecker checker, com.weldelia.ee.schema.IdentityConstraint uniqueConstraint) : base(checker, uniqueConstraint)
		{
			// Holds the keyref watches added through addKeyRef, in the order they were added; 4 is
			// only the initial capacity.
			this.keyrefs = new java.util.ArrayList(4);
		}

		[LineNumberTable(new byte[]
		{
			159, 177, 109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addKeyRef(RefSelectorWatch watch)
		{
			this.keyrefs.add(watch);
		}

		[LineNumberTable(new byte[]
		{
			159, 130, 98, 201, 127, 1, 104, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void checkRow(net.sf.saxon.om.AtomicSequence[] currentRow, bool isTarget, net.sf.saxon.expr.parser.Location locationId)
		{
			// The base check runs first, and then each keyref watch is told about the row, in the
			// order the watches were added.
			base.checkRow(currentRow, isTarget, locationId);
			java.util.Iterator enumerator = this.keyrefs.iterator();
			while (enumerator.hasNext())
			{
				RefSelectorWatch watch = (RefSelectorWatch)enumerator.next();
				watch.notifyActualKey(currentRow, locationId);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void ensureInitialized()
		{
		}

		[HideFromJava]
		static KeySelectorWatch()
		{
			// Runs SelectorWatch's class initialization before this type is first used.
			SelectorWatch.ClassInit();
		}

		[Signature("Ljava/util/List<Lcom/weldelia/ee/validate/RefSelectorWatch;>;")]
		private java.util.List keyrefs;
	}
}
