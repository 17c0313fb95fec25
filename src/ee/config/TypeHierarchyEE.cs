/*
 * Decides how two schema types, or the content of two node tests, relate for type checking.
 * schemaTypeRelationship settles special cases first and otherwise walks the base-type chains.
 * computeContentRelationship picks each side's content type, possibly narrowed to one element
 * declaration, and runs schemaTypeRelationship on them. It then weakens the result when exactly
 * one side permits nilled elements.
 */
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.ee.validate;
using com.weldelia.functions.hof;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.z;
using java.util;
namespace com.weldelia.ee.config
{
	public class TypeHierarchyEE : TypeHierarchyPE
	{
		// Methods
		[LineNumberTable(new byte[] { 159, 163, 105 }), MethodImpl(MethodImplOptions.NoInlining)]
		public TypeHierarchyEE(Configuration config) : base(config) {
		}
		
		/// <summary>
		/// Returns the relationship of two schema types: 0 same, 1 the first subsumes the second,
		/// 2 the first is subsumed by the second, 3 they overlap, 4 they are disjoint.
		/// </summary>
		[LineNumberTable(new byte[] { 79, 105, 130, 104, 130, 104, 130, 120, 130, 120, 130, 130, 103, 99, 130, 105, 162, 130, 103, 99, 130, 105, 162 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override int schemaTypeRelationship(SchemaType s1, SchemaType s2) {
			if (s1.isSameType(s2))
				return Affinity.SAME_TYPE;
			if (s1 is AnyType)
				return Affinity.SUBSUMES;
			if (s2 is AnyType)
				return Affinity.SUBSUMED_BY;
			// Untyped against the generic atomic type or the untyped atomic type counts as
			// overlapping rather than disjoint.
			if (s1 is Untyped && (s2 == BuiltInAtomicType.ANY_ATOMIC || s2 == BuiltInAtomicType.UNTYPED_ATOMIC))
				return Affinity.OVERLAPS;
			if (s2 is Untyped && (s1 == BuiltInAtomicType.ANY_ATOMIC || s1 == BuiltInAtomicType.UNTYPED_ATOMIC))
				return Affinity.OVERLAPS;
			// s2 among the strict ancestors of s1 means s1 derives from s2, and the reverse.
			for (SchemaType t1 = s1.getBaseType(); t1 != null; t1 = t1.getBaseType())
			{
				// For example, with s1 as xs:integer and s2 as xs:decimal, integer's base is
				// decimal on the first step, so s1 is subsumed by s2.
				if (t1.isSameType(s2))
					return Affinity.SUBSUMED_BY;
			}
			for (SchemaType t2 = s2.getBaseType(); t2 != null; t2 = t2.getBaseType())
			{
				if (t2.isSameType(s1))
					return Affinity.SUBSUMES;
			}
			// This is reached when neither type appears on the other's base chain, as with
			// xs:string against xs:decimal.
			return Affinity.DISJOINT;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[] { 159, 181, 98, 98, 130, 104, 104, 114, 37, 171, 135, 104, 231, 71, 108, 141, 127, 9, 115, 117, 
			111, 100, 243, 69, 2, 97, 162, 127, 7, 114, 117, 111, 100, 244, 69, 2, 97, 162, 138, 108, 127, 13, 
			124, 115, 99, 194, 108, 127, 11, 123, 115, 99, 226, 72, 100, 148, 99, 98, 194, 99, 98, 194, 99, 132, 
			130, 226, 69 }), IKVM.Attributes.Signature("(Lnet/sf/saxon/type/ItemType;Lnet/sf/saxon/type/ItemType;Ljava/util/Optional<Lnet/sf/sa" +
			"xon/z/IntSet;>;Ljava/util/Optional<Lnet/sf/saxon/z/IntSet;>;)I")]
		protected internal override int computeContentRelationship(ItemType t1, ItemType t2, Optional on1, Optional on2) {
			bool nillable1 = true;
			bool nillable2 = true;
			int relation;
			// Document tests are compared by their element tests. Against a non-document test, the
			// document side is reported as subsumed and the other side as subsuming.
			if (t1 is DocumentNodeTest)
			{
				if (t2 is DocumentNodeTest)
				{
					return relationship(((DocumentNodeTest) t1).getElementTest(), ((DocumentNodeTest) t2).getElementTest());
				}
				return Affinity.SUBSUMED_BY;
			}
			if (t2 is DocumentNodeTest)
			{
				return Affinity.SUBSUMES;
			}
			// Both casts assume that non-document inputs are NodeTest instances.
			SchemaType contentType = ((NodeTest) t1).getContentType();
			SchemaType type2 = ((NodeTest) t2).getContentType();
			try
			{
				// When on2 holds exactly one name fingerprint and t1 is a schema-element test,
				// t1's content type is replaced by the type declared for that element. If there is
				// no declaration, the content type is left unchanged.
				if (t1 is SchemaElementTest && on2.isPresent() && ((IntSet) on2.get()).size() == 1)
				{
					IntIterator iter = ((IntSet) on2.get()).iterator();
					int fingerprint = iter.hasNext() ? iter.next() : -1;
					SchemaDeclaration elementDeclaration = this.config.getElementDeclaration(fingerprint);
					if (elementDeclaration != null)
					{
						contentType = elementDeclaration.getType();
					}
				}
			}
			catch (MissingComponentException)
			{
				// A declaration that cannot be found makes the result overlapping rather than
				// failing.
				return Affinity.OVERLAPS;
			}
			try
			{
				if (t2 is SchemaElementTest && on1.isPresent() && ((IntSet) on1.get()).size() == 1)
				{
					IntIterator iter = ((IntSet) on1.get()).iterator();
					int fingerprint = iter.hasNext() ? iter.next() : -1;
					SchemaDeclaration elementDeclaration = this.config.getElementDeclaration(fingerprint);
					if (elementDeclaration != null)
					{
						type2 = elementDeclaration.getType();
					}
				}
			}
			catch (MissingComponentException)
			{
				return Affinity.OVERLAPS;
			}
			relation = schemaTypeRelationship(contentType, type2);
			nillable1 = ((NodeTest) t1).isNillable();
			// nillable1 stays true only if t1 is nillable for every fingerprint in on2, and the
			// first false ends the scan. Sets of 1000 or more names are not scanned, so the test's
			// own setting stands.
			if (nillable1 && t1 is SchemaElementTest && (on2.isPresent() && (((IntSet) on2.get()).size() < 0x3e8)))
			{
				IntIterator iterator = ((IntSet) on2.get()).iterator();
				while (iterator.hasNext())
				{
					int fingerprint = iterator.next();
					nillable1 = ((SchemaElementTest) t1).isNillable(fingerprint);
					if (!nillable1)
					{
						break;
					}
				}
			}
			nillable2 = ((NodeTest) t2).isNillable();
			if (nillable2 && t2 is SchemaElementTest && (on1.isPresent() && (((IntSet) on1.get()).size() < 0x3e8)))
			{
				IntIterator iterator = ((IntSet) on1.get()).iterator();
				while (iterator.hasNext())
				{
					int fingerprint = iterator.next();
					nillable2 = ((SchemaElementTest) t2).isNillable(fingerprint);
					if (!nillable2)
					{
						break;
					}
				}
			}
			// Only a mismatch matters here. For example, equal content types with t1 nillable and
			// t2 not give subsumes, because t1 also admits nilled elements. Overlaps and disjoint
			// pass through unchanged.
			if (nillable1 != nillable2)
			{
				switch (relation)
				{
					// Here t1 is wider by content but only t2 allows nil, so neither contains the
					// other.
					case Affinity.SUBSUMES:
						if (nillable2)
						{
							relation = Affinity.OVERLAPS;
						}
						break;

					case Affinity.SAME_TYPE:
						relation = nillable1 ? Affinity.SUBSUMES : Affinity.SUBSUMED_BY;
						break;

					case Affinity.SUBSUMED_BY:
						if (nillable1)
						{
							relation = Affinity.OVERLAPS;
						}
						break;
				}
			}
			return relation;
		}
		
		[LineNumberTable(25), MethodImpl(MethodImplOptions.NoInlining)]
		public override ItemType getGenericFunctionItemType() {
			// The generic function item type is the instance returned by
			// AnyFunctionType.getInstance.
			return AnyFunctionType.getInstance();
		}
	}
}
