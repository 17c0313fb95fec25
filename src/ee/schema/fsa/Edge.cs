/*
 * Represents one transition of a content-model automaton: the term it consumes, its particle and
 * the state it leads to. During validation, makeTransition moves from the current state to the
 * target, keeping a repetition counter through CountingState when the target needs one. During
 * schema compilation, matches compares an edge of a base content model with an edge of a
 * restricted model; it returns null when they are compatible and a message otherwise, and sends
 * non-fatal concerns to the compiler as warnings. serialize writes the edge as an element that
 * refers to its term and target state number.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.pattern;

/// An Edge of a Glushkov automaton. Each edge represents a path from one particle (or start/end state) to the next,
/// via a specific term. Each edge is associated with a particular instance of a particle in the content model:
/// after expansion of groups and model clones, each element declaration or wildcard in the content model will occur
/// exactly once, but may appear several times in the FSA, as an edge or the target of an edge.
namespace com.weldelia.ee.schema.fsa
{
	public class Edge
	{

		private Term term;

		private Particle particle;

		/// <summary>
		/// State reached after the term is consumed; makeTransition and serialize dereference it,
		/// so it must be set before either is called.
		/// </summary>
		private AutomatonState targetState;

		/// Create a particle on demand with maxOccurs=unbounded (used for the "." transition)
		public class MaxOccursParticle : ModelGroupParticle
		{
			private static MaxOccursParticle THE_INSTANCE = new MaxOccursParticle();

			/// <summary>
			/// Passes nulls to the base constructor; the term comes from the getTerm override
			/// rather than from any base field.
			/// </summary>
			internal MaxOccursParticle() : base(null, null)
			{
			}

			public static MaxOccursParticle getInstance()
			{
				return THE_INSTANCE;
			}

			public override Term getTerm()
			{
				return Edge.MaxOccursTerm.getInstance();
			}
		}

		public class MaxOccursTerm : Term
		{
			private static MaxOccursTerm THE_INSTANCE = new MaxOccursTerm();

			private MaxOccursTerm()
			{
			}

			public static MaxOccursTerm getInstance()
			{
				return THE_INSTANCE;
			}
		}

		/// <summary>
		/// Built with the internal constructor, so it is a separate object from the one getInstance
		/// returns, and reference comparisons between the two fail.
		/// </summary>
		public static readonly MaxOccursParticle MAX_OCCURS_PARTICLE = new MaxOccursParticle();

		public Edge()
		{
		}

		public virtual void setTerm(Term term)
		{
			this.term = term;
		}

		public virtual void setTargetState(AutomatonState targetState)
		{
			this.targetState = targetState;
		}

		/// <exception cref="net.sf.saxon.type.ValidationException"></exception>
		public virtual State makeTransition(State previousState)
		{
			// A counting state whose underlying state is this edge's own target means the same
			// particle repeats. The counter is incremented and control stays in that state; any
			// other edge leaves the counted particle, so its minimum is checked first.
			if (previousState is CountingState)
			{
				if (((CountingState) previousState).getUnderlyingState() == targetState)
				{
					return ((CountingState) previousState).incrementCounter();
				}
				else
				{
					((CountingState) previousState).testMinimumReached();
				}
			}

			// Entering a counted state starts at 1 because this transition has already consumed
			// the first occurrence; the next traversal of the same edge then goes through
			// incrementCounter.
			if (targetState.requiresCounter())
			{
				return new CountingState(targetState, 1);
			}
			else
			{
				return targetState;
			}
		}

		public virtual Term getTerm()
		{
			return term;
		}

		public virtual Particle getParticle()
		{
			return particle;
		}

		public virtual void setParticle(Particle particle)
		{
			this.particle = particle;
		}

		public virtual AutomatonState getTargetState()
		{
			return targetState;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("edge");
			// The term is cast to a schema component, so a term that is not one fails here.
			serializer.emitAttribute("term", serializer.getId((net.sf.saxon.type.SchemaComponent) term, false));
			serializer.emitAttribute("to", "" + targetState.getStateNumber());
			serializer.endElement();
		}

		/// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
		public virtual string matches(Edge de, SchemaCompiler compiler)
		{
			// This edge is taken from the base model and de from the restricted model; the same
			// term object on both sides needs no further checks.
			if (term == de.term)
			{
				return null;
			}

			// Declarations count as corresponding when their name fingerprints are equal; a
			// declaration facing a differently named one falls through to "No match".
			if (term is ElementDecl && de.term is ElementDecl && ((ElementDecl) term).getFingerprint() == ((ElementDecl) de.term).getFingerprint())
			{
				ElementDecl baseDecl = (ElementDecl) term;
				ElementDecl derivedDecl = (ElementDecl) de.term;
				SchemaType baseType = baseDecl.getType();
				SchemaType derivedType = derivedDecl.getType();
				if (derivedDecl.isNillable() && !baseDecl.isNillable())
				{
					return "The element in the derived type is nillable but the corresponding element in the base type is not";
				}

				if (baseDecl.getFixedValue() != null)
				{
					if (derivedDecl.getFixedValue() == null)
					{
						return "The element in the base type has a fixed value, but the corresponding element in derived type does not";
					}
					else if (!derivedDecl.getFixedValue().getSchemaComparable().Equals(baseDecl.getFixedValue().getSchemaComparable()))
					{
						return "The element in the derived type has a different fixed value from the corresponding element in the base type";
					}
				}

				bool ok = true;
				string reason = null;
				// Simple types are checked by isTypeDerivationOK, whose reason text is added to
				// the failure message.
				if (derivedType.isSimpleType())
				{
					reason = UserSimpleType.isTypeDerivationOK((SimpleType) derivedType, baseType, 0);
					ok = reason == null;
				}
				else
				{
					// For complex types, walk up from the derived type through restriction steps
					// only. If R restricts B and B restricts the base type, the walk reaches the
					// base type and succeeds; an extension step, or running off the chain with
					// null, fails.
					do
					{
						if (baseType.isSameType(derivedType))
						{
							break;
						}
						else if (derivedType.getDerivationMethod() != SchemaType.DERIVATION_RESTRICTION)
						{
							ok = false;
							break;
						}
						else
						{
							derivedType = derivedType.getBaseType();
						}
					}
					while (derivedType != null);
					if (derivedType == null)
					{
						ok = false;
					}
				}
				if (!ok)
				{
					return "The type of the element in the restricted content model is not validly derived from the type of the corresponding element in the base content model" + (reason != null ? (". " + reason) : "");
				}

				// At this point the derived fixed value is non-null whenever the base has one,
				// because the earlier check returned otherwise.
				if (baseDecl.getFixedValue() != null && !baseDecl.getFixedValue().getSchemaComparable().Equals(derivedDecl.getFixedValue().getSchemaComparable()))
				{
					return "The fixed value of the element in the base content model is not reflected in the corresponding element of the restricted content model";
				}

				// Only the number of unique, key and keyref constraints is compared, not their
				// content. For example, a base with one key and a derived element with none is
				// rejected.
				int baseConstraints = 0, baseUniques = 0, baseKeys = 0;
				int derivedConstraints = 0, derivedUniques = 0, derivedKeys = 0;
                foreach (IdentityConstraintReference idcRef in baseDecl.getIdentityConstraints())
                {
                    IdentityConstraint idc = idcRef.getTarget();
				    if (idc is Unique)
				    {
					    baseUniques++;
				    }
				    else if (idc is Key)
				    {
					    baseKeys++;
				    }
				    else if (idc is KeyRef)
				    {
					    baseConstraints++;
				    }
                }
                foreach (IdentityConstraintReference idcRef in derivedDecl.getIdentityConstraints())
                {
                    IdentityConstraint idc = idcRef.getTarget();
				    if (idc is Unique)
				    {
					    derivedUniques++;
				    }
				    else if (idc is Key)
				    {
					    derivedKeys++;
				    }
				    else if (idc is KeyRef)
				    {
					    derivedConstraints++;
				    }
                }

				if (baseUniques > derivedUniques)
				{
					return "Element in base content model has a uniqueness constraint that is not present in the corresponding element of the restricted content model";
				}
				if (baseKeys > derivedKeys)
				{
					return "Element in base content model has a key constraint that is not present in the corresponding element of the restricted content model";
				}
				if (baseConstraints > derivedConstraints)
				{
					return "Element in base content model has a keyref constraint that is not present in the corresponding element of the restricted content model";
				}
				// Equal or larger counts still leave the constraints unverified, so the check
				// passes with a warning.
				if (baseUniques > 0 || baseKeys > 0 || baseConstraints > 0)
				{
					compiler.warning("Saxon is not able to verify that the identity constraints defined on element " + baseDecl.getDisplayName() + " are compatible between the base type and the derived type", derivedDecl);
				}

				// Rejects the case where the restricted model can end after this element but the
				// base model cannot.
				if (de.getTargetState().isFinalState() && !getTargetState().isFinalState() && !getTargetState().isConditionallyFinalState())
				{
					// target state cannot be final (not allowed by XSD rules)
					return "Not final";
				}

				// Bitwise test that every bit blocked in the base is also blocked in the derived
				// declaration. For example, base 0b011 and derived 0b001 give 0b011 & ~0b001 =
				// 0b010, which is non-zero, so the restriction fails.
				int disallowedSubstitutions = baseDecl.getBlock();
				if ((disallowedSubstitutions & ~derivedDecl.getBlock()) != 0)
				{
					return "The disallowed substitutions of the element in the restricted content model (@block) must be a superset of those in the base content model";
				}

				if (!baseDecl.hasSameTypeTable(derivedDecl))
				{
					return "The type table of the element in the restricted content model must be the same as the type table of the element in the base content model";
				}

				return null;
			}
			else if (term is Wildcard && de.term is ElementDecl && ((Wildcard) term).matches(((ElementDecl) de.term).getTargetNamespace()))
			{
				// A wildcard in the base covers an element of a namespace it allows; the
				// processContents value decides how closely the element's type is examined.
				string pc = ((Wildcard) term).getProcessContents();
				PreparedSchema schema = compiler.getPreparedSchema();
				if (pc.Equals("skip"))
				{
					return null;
				}
				else if (pc.Equals("strict"))
				{
					// A missing global declaration only produces a warning; the restriction is
					// still accepted.
					ElementDecl global = schema.getElementDecl(((ElementDecl) de.term).getComponentName());
					if (global == null)
					{
						compiler.warning("There is no global element declaration named " + Err.wrap(((ElementDecl)de.term).getDisplayName()) +
							", so the strict wildcard in the base type can never be satisfied", (ElementDecl) de.term);
						return null;
					}
					SchemaType globalType = global.getType();
					SchemaType localType = ((ElementDecl) de.term).getType();
					// Walks restriction steps from the local type and compares each type by
					// reference with the global type; an extension step ends the search.
					while (localType != null)
					{
						if (localType == globalType)
						{
							return null;
						}
						else if (localType.getDerivationMethod() != SchemaType.DERIVATION_RESTRICTION)
						{
							break;
						}
						else
						{
							localType = localType.getBaseType();
						}
					}
					// A type mismatch under a strict wildcard is reported as a warning, and the
					// method still returns null.
					compiler.warning("The type of the local element declaration named " + Err.wrap(((ElementDecl) de.term).getDisplayName()) +
						" is not derived by restriction from that of the global element with the same name, so the strict wildcard in the base type can never be satisfied", (ElementDecl) de.term);
					return null;
				}
				else if (pc.Equals("lax"))
				{
					// Same type walk as in the strict case, but with lax content a missing global
					// declaration is accepted without a warning.
					ElementDecl global = schema.getElementDecl(((ElementDecl) de.term).getComponentName());
					if (global == null)
					{
						return null;
					}
					SchemaType globalType = global.getType();
					SchemaType localType = ((ElementDecl) de.term).getType();
					while (localType != null)
					{
						if (localType == globalType)
						{
							return null;
						}
						else if (localType.getDerivationMethod() != SchemaType.DERIVATION_RESTRICTION)
						{
							break;
						}
						else
						{
							localType = localType.getBaseType();
						}
					}
					compiler.warning("The type of the local element declaration named " + Err.wrap(((ElementDecl) de.term).getDisplayName()) +
						" is not derived by restriction from that of the global element with the same name, so the lax wildcard in the base type can never be satisfied", (ElementDecl) de.term);
					return null;
				}
				else
				{
					// Any processContents value other than skip, strict or lax is accepted without
					// checks.
					return null;
				}
			}
			else if (term is Wildcard && de.term is Wildcard)
			{
				// The derived wildcard must allow no namespace that the base wildcard forbids; the
				// name pool is passed through to the subset test.
				if (!((Wildcard) de.term).isSubset((Wildcard) term, compiler.getNamePool()))
				{
					return "The xs:any wildcard in the restricted type allows namespaces that are not permitted by the wildcard in the base type";
				}
				// A positive result from compareStrength means the base wildcard is stricter than
				// the derived one, which is rejected.
				if (((Wildcard) term).compareStrength((Wildcard) de.term) > 0)
				{
					return "The xs:any wildcard in the restricted type has a processContents that is less strict than the processContents in the base type";
				}
				return null;
			}
			// Reached for every remaining pairing, such as an element in the base against a
			// wildcard in the derived model, or a wildcard whose namespace constraint excludes the
			// element.
			return "No match";
		}
	}
}
