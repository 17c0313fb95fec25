using System;
using System.Runtime.Serialization;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using com.weldelia.config.pe;
using com.weldelia.validate;
using net.sf.saxon;
using net.sf.saxon.charcode;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
namespace com.weldelia.config.ee {
	/// <summary>Subclass of TypeHierarchy for a Saxon-EE Configuration</summary>
	[Serializable()]
	public class TypeHierarchyEE : TypeHierarchyPE {
		
		[LineNumberTable(new byte[] {159, 161, 103})]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TypeHierarchyEE(Configuration config) : base(config) {
		}
		
		/// <summary>Determine the relationship of two schema types to each other.</summary>
		/// <param name="s1">s1 the first type</param>
		/// <param name="s2">s2 the second type</param>
		/// <returns>
		/// <see cref="TypeHierarchy.SAME_TYPE">TypeHierarchy.SAME_TYPE</see>
		/// if the types are the
		/// same; <see cref="TypeHierarchy.SUBSUMES">TypeHierarchy.SUBSUMES</see> if
		/// the first type subsumes the second (that is, every instance of the
		/// second type is also an instance of the first); <see cref="TypeHierarchy.SUBSUMED_BY">TypeHierarchy.SUBSUMED_BY</see>
		/// if the first type is subsumed by the second; <see cref="TypeHierarchy.OVERLAPS">TypeHierarchy.OVERLAPS</see> if some instances of the
		/// types are instances of both types; <see cref="TypeHierarchy.DISJOINT">TypeHierarchy.DISJOINT</see> if there
		/// are no instances of the types in common.
		/// </returns>
		[LineNumberTable(new byte[] {
			79, 105, 130, 104, 130, 104, 130, 120, 130, 120, 130, 130, 103, 
			99, 130, 105, 162, 130, 103, 99, 130, 105, 162
		})]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int schemaTypeRelationship(SchemaType s1, SchemaType s2) {
			
			// Results use the constants above: 0 same, 1 subsumes, 2 subsumed by, 3 overlaps, 4
			// disjoint.
			if (s1.isSameType(s2))
				return 0;
			if (s1 is AnyType)
				return 1;
			if (s2 is AnyType)
				return 2;
			
			// Untyped has no derivation link to these atomic types but shares instances with them,
			// so they overlap.
			if (s1 is Untyped) {
				if (s2 == BuiltInAtomicType.ANY_ATOMIC || s2 == BuiltInAtomicType.UNTYPED_ATOMIC)
					return 3;
			}
			if (s2 is Untyped) {
				if (s1 == BuiltInAtomicType.ANY_ATOMIC || s1 == BuiltInAtomicType.UNTYPED_ATOMIC)
					return 3;
			}
			
			// This walks the strict ancestors of s1 until the base type is null; finding s2 there
			// means s1 derives from s2.
			SchemaType t1 = s1;
			while (true)
			{
				t1 = t1.getBaseType();
				if (t1 == null)
					break;
				if (t1.isSameType(s2))
					return 2;
			}
			
			SchemaType t2 = s2;
			while (true)
			{
				t2 = t2.getBaseType();
				if (t2 == null)
					break;
				if (t2.isSameType(s1))
					return 1;
			}
			
			// With no derivation link either way, the types are reported as disjoint.
			return 4;
		}
		
		[LineNumberTable(new byte[] {
			159, 173, 98, 98, 130, 104, 104, 191, 3, 135, 104, 231, 71, 
			108, 109, 118, 105, 117, 111, 100, 168, 116, 104, 117, 111, 
			100, 201, 137, 108, 125, 114, 115, 99, 194, 108, 123, 113, 
			115, 99, 226, 72, 100, 148, 99, 98, 162, 99, 98, 162, 99, 
			132, 130, 226, 69
		})]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected internal override int computeContentRelationship(ItemType t1, ItemType t2, IntSet n1, IntSet n2) {
			
			// Both start at 1, so comparisons involving document-node tests never trigger the
			// nillability adjustment below.
			int code1 = 1;
			int code2 = 1;
			int result;
			
			if (t1 is DocumentNodeTest) {
				if (t2 is DocumentNodeTest) {
					result = relationship(((DocumentNodeTest) t1).getElementTest(), ((DocumentNodeTest) t2).getElementTest());
				} else {
					result = 2;
				}
			} else if (t2 is DocumentNodeTest) {
				result = 1;
			} else {
				SchemaType type1 = ((NodeTest) t1).getContentType();
				SchemaType type2 = ((NodeTest) t2).getContentType();
				// When t2 is limited to one element name, t1's content type is replaced by the
				// type of that name's declaration, if one exists.
				if (t1 is SchemaElementTest && n2 != null && n2.size() == 1) {
					IntIterator k = n2.iterator();
					int h = !k.hasNext() ? -1 : k.next();
					SchemaDeclaration d = config.getElementDeclaration(h);
					if (d != null) {
						type1 = d.getType();
					}
				}
				if (t2 is SchemaElementTest && n1 != null && n1.size() == 1) {
					IntIterator k = n1.iterator();
					int h = !k.hasNext() ? -1 : k.next();
					SchemaDeclaration d = config.getElementDeclaration(h);
					if (d != null) {
						type2 = d.getType();
					}
				}
				result = schemaTypeRelationship(type1, type2);
				code1 = ((NodeTest) t1).isNillable() ? 1 : 0;
				// Per-name nillability is checked only for name sets under 1000; larger sets keep
				// the test-level answer. The loop stops at the first non-nillable name.
				if (code1 != 0 && t1 is SchemaElementTest && n2 != null && n2.size() < 1000) {
					IntIterator i = n2.iterator();
					while (i.hasNext() && code1 != 0) {
						code1 = ((SchemaElementTest) t1).isNillable(i.next()) ? 1 : 0;
					}
				}
				code2 = ((NodeTest) t2).isNillable() ? 1 : 0;
				if (code2 != 0 && t2 is SchemaElementTest && n1 != null && n1.size() < 1000) {
					IntIterator k = n1.iterator();
					while (k.hasNext() && code2 != 0) {
						code2 = ((SchemaElementTest) t2).isNillable(k.next()) ? 1 : 0;
					}
				}
			}
			// When exactly one side admits nilled elements, SAME becomes containment by the
			// nillable side, SUBSUMES becomes OVERLAPS only when t2 is the nillable side, and
			// SUBSUMED_BY becomes OVERLAPS only when t1 is the nillable side.
			if (code1 != code2) {
				switch (result) {
					case 1: 
					{
						if (code2 != 0) {
							result = 3;
						}
						break;
					}
					case 2: 
					{
						if (code1 != 0) {
							result = 3;
						}
						break;
					}
					case 0: 
					{
						if (code1 != 0) {
							result = 1;
						} else {
							result = 2;
						}
						break;
					}
					default: 
					{
						break;
					}
				}
			}
			return result;
		}
		
		[IKVM.Attributes.HideFromJava]
		protected TypeHierarchyEE(SerializationInfo p0, StreamingContext p1) : base(p0, p1) {
		}
	}
}
