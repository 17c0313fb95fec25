/*
 * Represents one transition of a content-model automaton: a term (the particle being matched)
 * paired with the automaton state that the edge leads to. makeTransition moves a validation run
 * across the edge and keeps occurrence counts when a state loops back on itself. matches compares
 * this edge, taken from the base content model, against an edge of a restricted content model. It
 * returns null when the restriction is acceptable and an error message otherwise, and it may emit
 * warnings through the compiler. serialize writes the edge as an element. Both fields are filled
 * through the setters, and every method except the getters dereferences them, so the setters must
 * be called first.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.schema;
using java.lang;
using java.util;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;

namespace com.weldelia.fsa
{
	[SourceFile("Edge.java")]
	public class Edge : Object
	{
		/// <summary>
		/// Singleton term with no behaviour of its own. The private constructor ensures that
		/// getInstance returns the only instance, so identity comparison on this term is reliable.
		/// </summary>
		[SourceFile("Edge.java")]
		[Implements(new string[] { "com.weldelia.schema.Term" })]
		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		public class MaxOccursTerm : Object, Term
		{
			private static MaxOccursTerm THE_INSTANCE;

			[LineNumberTable(371)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private MaxOccursTerm()
			{
			}

			[LineNumberTable(373)]
			static MaxOccursTerm()
			{
				THE_INSTANCE = new MaxOccursTerm();
			}

			public static MaxOccursTerm getInstance()
			{
				return THE_INSTANCE;
			}
		}

		/// <summary>
		/// Whatever the edge consumes: an ElementDecl, a Wildcard or another Term. matches handles
		/// only the first two kinds specially.
		/// </summary>
		private Term term;

		private AutomatonState targetState;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 161, 230, 161, 94 })]
		public Edge()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 243, 107, 125, 127, 16, 102 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual void serialize(SchemaModelSerializer schemaModelSerializer)
		{
			schemaModelSerializer.startElement("edge");
			// The term must be a SchemaComponent for this cast to succeed.
			schemaModelSerializer.emitAttribute("term", schemaModelSerializer.getId((SchemaComponent)term, false));
			// The state number is turned into text by appending it to an empty string.
			schemaModelSerializer.emitAttribute("to", new StringBuilder().append(targetState.getStateNumber()).append("").toString());
			schemaModelSerializer.endElement();
		}

		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 1, 107, 118, 142, 203, 112, 143 })]
		public virtual State makeTransition(State previousState)
		{
			// Following an edge back into the state already being counted is a repetition, so only
			// the counter grows. Leaving a counting state for a different state first checks,
			// through testMinimumReached, that the lower bound was met.
			if (previousState is CountingState)
			{
				if (((CountingState)previousState).getUnderlyingState() == targetState)
				{
					return ((CountingState)previousState).incrementCounter();
				}
				((CountingState)previousState).testMinimumReached();
			}
			// Entering a counted state starts at 1, because this transition is its first
			// occurrence.
			if (targetState.requiresCounter())
			{
				return new CountingState(targetState, 1);
			}
			return targetState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			90, 113, 226, 69, 159, 38, 108, 108, 103, 199,
			118, 230, 70, 107, 107, 134, 127, 1, 230, 69,
			131, 107, 111, 112, 133, 108, 108, 99, 133, 103,
			99, 99, 192, 103, 230, 69, 159, 12, 230, 70,
			99, 99, 99, 99, 99, 99, 116, 110, 108, 107,
			108, 107, 108, 134, 98, 116, 110, 108, 107, 108, 107, 108, 134, 98,
			105, 166, 105, 166, 105, 166, 120, 255, 17, 71, 159, 17, 230, 69,
			116, 198, 226, 79, 159, 38, 114, 104, 113, 98, 113, 121, 103, 223,
			60, 130, 104, 114, 103, 104, 130, 109, 133, 139, 255, 70, 69, 130,
			113, 121, 103, 130, 104, 114, 103, 104, 130, 109, 133, 139, 255, 70,
			69, 130, 130, 127, 1, 127, 7, 166, 127, 2, 166, 130
		})]
		public virtual string matches(Edge edge, SchemaCompiler schemaCompiler)
		{
			// The same term object on both edges needs no further checks.
			if (term == edge.term)
			{
				return null;
			}
			// Both edges carry element declarations with the same name fingerprint. The derived
			// element (edge.term) must then be compatible with the base element (term) in
			// nillability, fixed value, type, identity constraints, finality and blocking, checked
			// in that order; the first failure returns its message.
			if (term is ElementDecl && edge.term is ElementDecl && ((ElementDecl)term).getFingerprint() == ((ElementDecl)edge.term).getFingerprint())
			{
				ElementDecl elementDecl = (ElementDecl)term;
				ElementDecl elementDecl2 = (ElementDecl)edge.term;
				SchemaType schemaType = elementDecl.getType();
				SchemaType schemaType2 = elementDecl2.getType();
				if (elementDecl2.isNillable() && !elementDecl.isNillable())
				{
					return "Element in derived type is nillable but element in base type is not";
				}
				// Fixed values are compared through their schema-comparable forms, not as raw
				// strings.
				if (elementDecl.getFixedValue() != null)
				{
					if (elementDecl2.getFixedValue() == null)
					{
						return "Element in base type has a fixed value, but element in derived type does not";
					}
					if (!Object.instancehelper_equals(elementDecl2.getFixedValue().getSchemaComparable(), elementDecl.getFixedValue().getSchemaComparable()))
					{
						return "Element in derived type has a different fixed value from element in base type";
					}
				}
				// Flag: 1 means the derived element's type is an acceptable derivation of the base
				// element's type.
				int num = 1;
				if (schemaType2.isSimpleType())
				{
					// The derivation check returns null on success, so a non-null text clears the
					// flag.
					string text = UserSimpleType.isTypeDerivationOK((SimpleType)schemaType2, schemaType, 0);
					num = (text != null ? 0 : 1);
				}
				else
				{
					// Climbs the derived type's base chain until it reaches the base type. The
					// walk fails at any step whose derivation method is not 1, or if the chain
					// ends. Example: D restricts C, which restricts B. D is not B, so the walk
					// moves to C; C is not B, so it moves to B; B matches and the flag stays 1.
					while (!schemaType.isSameType(schemaType2))
					{
						if (schemaType2.getDerivationMethod() != 1)
						{
							num = 0;
							break;
						}
						schemaType2 = schemaType2.getBaseType();
						if (schemaType2 == null)
						{
							num = 0;
							break;
						}
					}
				}
				if (num == 0)
				{
					return "Type of element in restricted content model is not derived by restriction from the type of the corresponding element in base content model";
				}
				if (elementDecl.getFixedValue() != null && !Object.instancehelper_equals(elementDecl.getFixedValue().getSchemaComparable(), elementDecl2.getFixedValue().getSchemaComparable()))
				{
					return "Fixed value of element in base content model is not reflected in the corresponding element of the restricted content model";
				}
				// Counts unique, key and keyref constraints on the base (num2-num4) and derived
				// (num5-num7) elements. Only the counts are compared. For example, a base with two
				// keys against a derived element with one is rejected, but the constraints
				// themselves are never matched up.
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				int num5 = 0;
				int num6 = 0;
				int num7 = 0;
				Iterator identityConstraints = elementDecl.getIdentityConstraints();
				while (identityConstraints.hasNext())
				{
					IdentityConstraint identityConstraint = (IdentityConstraint)identityConstraints.next();
					if (identityConstraint is Unique)
					{
						num2++;
					}
					else if (identityConstraint is Key)
					{
						num3++;
					}
					else if (identityConstraint is KeyRef)
					{
						num4++;
					}
				}
				identityConstraints = elementDecl2.getIdentityConstraints();
				while (identityConstraints.hasNext())
				{
					IdentityConstraint identityConstraint2 = (IdentityConstraint)identityConstraints.next();
					if (identityConstraint2 is Unique)
					{
						num5++;
					}
					else if (identityConstraint2 is Key)
					{
						num6++;
					}
					else if (identityConstraint2 is KeyRef)
					{
						num7++;
					}
				}
				if (num2 > num5)
				{
					return "Element in base content model has a uniqueness constraint that is not present in the corresponding element of the restricted content model";
				}
				if (num3 > num6)
				{
					return "Element in base content model has a key constraint that is not present in the corresponding element of the restricted content model";
				}
				if (num4 > num7)
				{
					return "Element in base content model has a keyref constraint that is not present in the corresponding element of the restricted content model";
				}
				// Because only counts were compared, any constraint on the base element produces a
				// warning rather than proof of compatibility.
				if (num2 > 0 || num3 > 0 || num4 > 0)
				{
					schemaCompiler.warning(new StringBuilder().append("Saxon is not able to verify that the identity constraints defined on element ").append(elementDecl.getDisplayName()).append(" are compatible between the base type and the derived type").toString(), elementDecl2);
				}
				// The derived edge must not reach an accepting state where the base edge reaches
				// one that is neither final nor conditionally final.
				if (edge.getTargetState().isFinalState() && !getTargetState().isFinalState() && !getTargetState().isConditionallyFinalState())
				{
					return "Not final";
				}
				// Every block bit set on the base element must also be set on the derived element.
				// Example: base 0b011 and derived 0b001 give ~derived = ...110, and ANDing that
				// with the base leaves 0b010. That is non-zero, so the pair is rejected.
				if ((elementDecl.getBlock() & (elementDecl2.getBlock() ^ -1)) != 0)
				{
					return "Disallowed substitutions of element in restricted content model (@block) must be a superset of those in the base content model";
				}
				return null;
			}
			// A base wildcard that admits the derived element's namespace. The outcome here is
			// always acceptance; strict and lax mismatches only produce warnings.
			if (term is Wildcard && edge.term is ElementDecl && ((Wildcard)term).matches(((ElementDecl)edge.term).getTargetNamespace()))
			{
				string processContents = ((Wildcard)term).getProcessContents();
				PreparedSchema preparedSchema = schemaCompiler.getPreparedSchema();
				if (String.instancehelper_equals(processContents, (object)"skip"))
				{
					return null;
				}
				if (String.instancehelper_equals(processContents, (object)"strict"))
				{
					// A strict wildcard needs a global declaration with the same fingerprint. The
					// local element's type must reach that declaration's type by reference along a
					// chain of method-1 derivations.
					ElementDecl elementDecl3 = preparedSchema.getElementDecl(((ElementDecl)edge.term).getFingerprint());
					if (elementDecl3 == null)
					{
						SchemaCompiler schemaCompiler2 = schemaCompiler;
						StringBuilder stringBuilder = new StringBuilder().append("There is no global element declaration named ");
						object obj = ((ElementDecl)edge.term).getDisplayName();
						CharSequence err = CharSequence.Cast(obj);
						schemaCompiler2.warning(stringBuilder.append(net.sf.saxon.trans.Err.wrap(err)).append(", so the strict wildcard in the base type can never be satisfied").toString(), (ElementDecl)edge.term);
					}
					else
					{
						SchemaType schemaType3 = elementDecl3.getType();
						SchemaType schemaType4 = ((ElementDecl)edge.term).getType();
						// Stops at the first step not derived by method 1, or at the top of the
						// chain, then falls through to the warning.
						while (schemaType4 != null)
						{
							if (schemaType4 == schemaType3)
							{
								return null;
							}
							if (schemaType4.getDerivationMethod() != 1)
							{
								break;
							}
							schemaType4 = schemaType4.getBaseType();
						}
						SchemaCompiler schemaCompiler2 = schemaCompiler;
						StringBuilder stringBuilder = new StringBuilder().append("The type of the local element declaration named ");
						object obj = ((ElementDecl)edge.term).getDisplayName();
						CharSequence err = CharSequence.Cast(obj);
						schemaCompiler2.warning(stringBuilder.append(net.sf.saxon.trans.Err.wrap(err)).append(" is not derived by restriction from that of the global element").append(" with the same name, so the strict wildcard in the base type can never be satisfied").toString(), (ElementDecl)edge.term);
					}
				}
				else if (String.instancehelper_equals(processContents, (object)"lax"))
				{
					// Under lax processing, a missing global declaration is fine; only an existing
					// one is checked for type derivation.
					ElementDecl elementDecl3 = preparedSchema.getElementDecl(((ElementDecl)edge.term).getFingerprint());
					if (elementDecl3 != null)
					{
						SchemaType schemaType3 = elementDecl3.getType();
						SchemaType schemaType4 = ((ElementDecl)edge.term).getType();
						while (schemaType4 != null)
						{
							if (schemaType4 == schemaType3)
							{
								return null;
							}
							if (schemaType4.getDerivationMethod() != 1)
							{
								break;
							}
							schemaType4 = schemaType4.getBaseType();
						}
						SchemaCompiler schemaCompiler2 = schemaCompiler;
						StringBuilder stringBuilder = new StringBuilder().append("The type of the local element declaration named ");
						object obj = ((ElementDecl)edge.term).getDisplayName();
						CharSequence err = CharSequence.Cast(obj);
						schemaCompiler2.warning(stringBuilder.append(net.sf.saxon.trans.Err.wrap(err)).append(" is not derived by restriction from that of the global element").append(" with the same name, so the lax wildcard in the base type can never be satisfied").toString(), (ElementDecl)edge.term);
					}
				}
				// Skip, lax, strict and any other processContents value all end here as accepted.
				return null;
			}
			if (term is Wildcard && edge.term is Wildcard)
			{
				// The derived wildcard's namespaces must be a subset of the base wildcard's
				// namespaces.
				if (!((Wildcard)edge.term).isSubset((Wildcard)term, schemaCompiler.getNamePool()))
				{
					return "The xs:any wildcard in the restricted type allows namespaces that are not permitted by the wildcard in the base type";
				}
				// A positive result is treated as the base wildcard being stricter than the
				// derived one, which is not allowed.
				if (((Wildcard)term).compareStrength((Wildcard)edge.term) > 0)
				{
					return "The xs:any wildcard in the restricted type has a processContents that is less strict than the processContents in the base type";
				}
				return null;
			}
			// Any other pairing is rejected. Examples are different element names, an element in
			// the base against a wildcard in the derived model, or other term kinds.
			return "No match";
		}

		public virtual Term getTerm()
		{
			return term;
		}

		public virtual void setTerm(Term term)
		{
			this.term = term;
		}

		public virtual void setTargetState(AutomatonState state)
		{
			targetState = state;
		}

		/// <summary>
		/// matches reads the other edge's target through this getter to compare finality.
		/// </summary>
		public virtual AutomatonState getTargetState()
		{
			return targetState;
		}
	}
}
