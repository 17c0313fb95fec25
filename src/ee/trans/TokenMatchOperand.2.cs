/*
 * Turns the items of a wrapped Saxon expression into a set of integer token hashes: each item's
 * string value is split on whitespace, and each token's codepoint collation key is hashed into an
 * IntSet. Equality, hashing and text form all go by the wrapped expression.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

using com.weldelia.ee.trans;

namespace com.weldelia.ee.trans
{
	
	[Signature("Lcom/weldelia/ee/trans/Characteristic<Lnet/sf/saxon/z/IntSet;>;")]
	public class TokenMatchOperand : Characteristic
	{
		[LineNumberTable(new byte[] { 159, 180, 104, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TokenMatchOperand(net.sf.saxon.expr.Expression exp)
		{
			this.exp = exp;
		}

		[LineNumberTable(new byte[]
		{
			159, 185, 109, 102, 134, 109, 159, 9, 108, 127,
			16, 105, 98, 101
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.z.IntSet evaluate(net.sf.saxon.expr.XPathContext context)
		{
			net.sf.saxon.om.SequenceIterator sequenceIterator = exp.iterate(context);
			// Hashes go into a set, so a repeated token adds one entry, and distinct keys with
			// equal hash codes fold together; an empty sequence yields an empty set.
			net.sf.saxon.z.IntHashSet set = new net.sf.saxon.z.IntHashSet();
			net.sf.saxon.expr.sort.CodepointCollator instance = net.sf.saxon.expr.sort.CodepointCollator.getInstance();
			net.sf.saxon.om.Item item;
			while ((item = sequenceIterator.next()) != null)
			{
				java.lang.CharSequence charSequence = item.getStringValueCS();
				net.sf.saxon.value.Whitespace.Tokenizer tokenizer = new net.sf.saxon.value.Whitespace.Tokenizer(charSequence);
				net.sf.saxon.om.Item item2;
				while ((item2 = ((net.sf.saxon.om.SequenceIterator)tokenizer).next()) != null)
				{
					net.sf.saxon.expr.sort.CodepointCollator codepointCollator = instance;
					java.lang.CharSequence token = item2.getStringValueCS();
					// For the item "x y x" two hashes are added, since both "x" tokens share one
					// collation key.
					int key = java.lang.Object.instancehelper_hashCode((object)((net.sf.saxon.lib.StringCollator)codepointCollator).getCollationKey(token));
					set.add(key);
				}
			}
			return set;
		}

		[LineNumberTable(60)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int hashCode()
		{
			return exp.hashCode();
		}

		[LineNumberTable(new byte[] { 15, 121, 43 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool equals(object obj)
		{
			// Comparing the wrapped expressions keeps equals consistent with hashCode above.
			return obj is com.weldelia.ee.trans.TokenMatchOperand && java.lang.Object.instancehelper_equals((object)exp, (object)((com.weldelia.ee.trans.TokenMatchOperand)obj).exp);
		}

		[LineNumberTable(71)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			return exp.toString();
		}
	}
}
