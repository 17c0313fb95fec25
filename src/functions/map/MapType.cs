/*
 * Models the static type of a map as a function item type with an atomic key type and a value
 * sequence type; ANY_MAP_TYPE, with key anyAtomicType and value item()*, is built in the static
 * constructor and is the top of the map hierarchy. Treated as a function, a map takes one atomic
 * argument and returns the value type widened to allow an empty result. matchesItem tests a map
 * first against the type hierarchy and then entry by entry. relationship compares key types, value
 * primary types and value cardinalities separately and combines the three results, while
 * comparisons with non-map function types and function coercion go through an equivalent
 * SpecificFunctionType.
 */
using com.weldelia.functions.hof;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	/// <summary>Represents the type of a Map</summary>
	public class MapType : AnyFunctionType
	{
		public static readonly MapType ANY_MAP_TYPE;

		/// <summary>
		/// Atomic type that every key must match.
		/// </summary>
		private AtomicType keyType;

		/// <summary>
		/// Sequence type, item type plus cardinality, that every value must match.
		/// </summary>
		private SequenceType valueType;

		/// <param name="keyType">static type of the key</param>
		/// <param name="valueType">static type of the result</param>
		public MapType(AtomicType keyType, SequenceType valueType)
		{
			this.keyType = keyType;
			this.valueType = valueType;
		}

		public override bool equals(object other)
		{
			if (this == other)
			{
				return true;
			}
			if (other is MapType)
			{
				MapType f = (MapType)other;
				// Structural equality on key and value types, so separate instances with the same
				// parts compare equal.
				return keyType.Equals(f.keyType) && valueType.equals(f.valueType);
			}
			return false;
		}

		public override SequenceType[] getArgumentTypes()
		{
			// As a function, a map takes exactly one atomic argument, the key.
			return new SequenceType[] { SequenceType.makeSequenceType(BuiltInAtomicType.ANY_ATOMIC, StaticProperty.EXACTLY_ONE) };
		}

		/// <returns>the declared result type of the map</returns>
		public override SequenceType getResultType()
		{
			// Adds empty to the value cardinality when it lacks it, since the function form can
			// return an empty result. Example: xs:string exactly-one becomes xs:string?, and
			// one-or-more becomes zero-or-more.
			if (!Cardinality.allowsZero(valueType.getCardinality()))
			{
				return SequenceType.makeSequenceType(valueType.getPrimaryType(), Cardinality.union(valueType.getCardinality(), StaticProperty.ALLOWS_ZERO
					));
			}
			else
			{
				return valueType;
			}
		}

		/// <returns>the key type of the map</returns>
		public virtual AtomicType getKeyType()
		{
			return keyType;
		}

		/// <returns>the value type of the map</returns>
		public virtual SequenceType getValueType()
		{
			return valueType;
		}

		public override bool isMapType()
		{
			return true;
		}

		public virtual int getArity()
		{
			return 1;
		}

		public override bool matchesItem(Item item, bool allowURIPromotion, Configuration config)
		{
			// Carries the URI-promotion flag through to the key check below.
			int th = allowURIPromotion ? 1 : 0;
			if (!(item is MapItem))
			{
				return false;
			}
			MapItem map = (MapItem)item;
			// An empty map has no entries to contradict any key or value type, so it matches every
			// map type.
			if (map.isEmpty())
			{
				return true;
			}
			TypeHierarchy thmac = config.getTypeHierarchy();
			ItemType actualItemType = Type.getItemType(item, thmac);
			int relationship = thmac.relationship(this, actualItemType);
			// Fast path: if the map's own computed type is equal to or narrower than this type, no
			// entry needs checking.
			if (relationship == TypeHierarchy.SAME_TYPE || relationship == TypeHierarchy.SUBSUMES)
			{
				return true;
			}
			// Otherwise every entry is checked; one key or value that fails its type rejects the
			// whole map.
			java.util.Iterator entries = map.iterator();
			while (entries.hasNext())
			{
				KeyValuePair pair = (KeyValuePair)entries.next();
				if (!keyType.matchesItem(pair.key, th != 0, config))
				{
					return false;
				}
				try
				{
					if (!valueType.matches(pair.value, config))
					{
						return false;
					}
				}
				catch (XPathException)
				{
					// A failure while checking a value counts as no match instead of propagating.
					return false;
				}
			}
			return true;
		}

		/// <param name="th">the type hierarchy cache</param>
		/// <returns>the supertype, or null if there is no supertype</returns>
		public override ItemType getSuperType(TypeHierarchy th)
		{
			// Structural equality, so any MapType with key anyAtomicType and value item()* is
			// treated as the top map type, whose supertype is the generic function type.
			if (this.equals(ANY_MAP_TYPE))
			{
				return net.sf.saxon.type.AnyFunctionType.getInstance();
			}
			else
			{
				return ANY_MAP_TYPE;
			}
		}

		public override string toString()
		{
			if (this.equals(ANY_MAP_TYPE))
			{
				return "map(*)";
			}
			FastStringBuffer fsb = new FastStringBuffer(100);
			fsb.append("map(");
			fsb.append(keyType.ToString());
			fsb.append(", ");
			fsb.append(valueType.ToString());
			fsb.append(")");
			return fsb.ToString();
		}

		public override int hashCode()
		{
			// Combines the same two parts that equals compares, so equal types get equal hash
			// codes.
			return keyType.GetHashCode() ^ valueType.hashCode();
		}

		public override int relationship(FunctionItemType other, TypeHierarchy th)
		{
			if (other == net.sf.saxon.type.AnyFunctionType.getInstance())
			{
				return TypeHierarchy.SUBSUMED_BY;
			}
			if (this.equals(other))
			{
				return TypeHierarchy.SAME_TYPE;
			}
			// Reference check; an instance structurally equal to ANY_MAP_TYPE is already caught by
			// equals above.
			if (other == ANY_MAP_TYPE)
			{
				return TypeHierarchy.SUBSUMED_BY;
			}
			if (other is MapType)
			{
				MapType m2 = (MapType)other;
				int keyRel = th.relationship(keyType, m2.keyType);
				// Keys that can never match each other make the map types disjoint, whatever the
				// values are.
				if (keyRel == TypeHierarchy.DISJOINT)
				{
					return TypeHierarchy.DISJOINT;
				}
				// Only the primary item types are compared here; cardinality is compared
				// separately below.
				int valueRel = th.relationship(valueType.getPrimaryType(), m2.valueType.getPrimaryType
					());
				if (valueRel == TypeHierarchy.DISJOINT)
				{
					return TypeHierarchy.DISJOINT;
				}
				int c1 = valueType.getCardinality();
				int c2 = m2.valueType.getCardinality();
				int cardRel;
				// Example: c1 zero-or-more and c2 exactly-one gives SUBSUMES; exactly-one against
				// zero-or-more gives SUBSUMED_BY.
				if (c1 == c2)
				{
					cardRel = TypeHierarchy.SAME_TYPE;
				}
				else
				{
					if (Cardinality.subsumes(c1, c2))
					{
						cardRel = TypeHierarchy.SUBSUMES;
					}
					else
					{
						if (Cardinality.subsumes(c2, c1))
						{
							cardRel = TypeHierarchy.SUBSUMED_BY;
						}
						else
						{
							// A cardinality DISJOINT here does not make the maps disjoint; it only
							// leads to OVERLAPS below.
							cardRel = TypeHierarchy.DISJOINT;
						}
					}
				}
				if (keyRel == TypeHierarchy.SAME_TYPE && valueRel == TypeHierarchy.SAME_TYPE && cardRel == TypeHierarchy.SAME_TYPE)
				{
					return TypeHierarchy.SAME_TYPE;
				}
				else
				{
					// SUBSUMES only when none of the three parts is narrower. Mixed directions,
					// such as a wider key with a narrower value, fall through to OVERLAPS.
					if ((keyRel == TypeHierarchy.SAME_TYPE || keyRel == TypeHierarchy.SUBSUMES) && (valueRel == TypeHierarchy.SAME_TYPE || valueRel == TypeHierarchy.SUBSUMES) && (cardRel == TypeHierarchy.SAME_TYPE || cardRel == TypeHierarchy.SUBSUMES
						))
					{
						return TypeHierarchy.SUBSUMES;
					}
					else
					{
						// SUBSUMED_BY requires each of the three parts to be the same or narrower.
						if ((keyRel == TypeHierarchy.SAME_TYPE || keyRel == TypeHierarchy.SUBSUMED_BY) && (valueRel == TypeHierarchy.SAME_TYPE || valueRel == TypeHierarchy.SUBSUMED_BY
							) && (cardRel == TypeHierarchy.SAME_TYPE || cardRel == TypeHierarchy.SUBSUMED_BY))
						{
							return TypeHierarchy.SUBSUMED_BY;
						}
						else
						{
							return TypeHierarchy.OVERLAPS;
						}
					}
				}
			}
			else
			{
				// For other function types, the map is compared as function(xs:anyAtomicType)
				// returning getResultType().
				SpecificFunctionType sf = new SpecificFunctionType(this.getArgumentTypes(), getResultType
					());
				int rel = sf.relationship(other, th);
				return rel;
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Expression makeFunctionSequenceCoercer(Expression exp, RoleLocator
			 role, TypeCheckerEnvironment visitor)
		{
			// Coercion is built from the same equivalent function type, so a map is coerced like a
			// one-argument function.
			SpecificFunctionType sf = new SpecificFunctionType(this.getArgumentTypes(), getResultType
				());
			Expression result = sf.makeFunctionSequenceCoercer(exp, role, visitor);
			return result;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void visitNamedSchemaComponents(SchemaComponentVisitor visitor)
		{
			// Visits the key type and the value's primary item type; value cardinality involves no
			// schema component.
			keyType.visitNamedSchemaComponents(visitor);
			valueType.getPrimaryType().visitNamedSchemaComponents(visitor);
		}

		static MapType()
		{
			// Key anyAtomicType and value item()* accept every map, making this the root map type.
			ANY_MAP_TYPE = new MapType(BuiltInAtomicType.ANY_ATOMIC, SequenceType.ANY_SEQUENCE
				);
		}
	}
}
