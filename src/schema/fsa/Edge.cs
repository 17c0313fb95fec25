/*
 * Represents a transition of the content-model automaton: a term, the particle it came from and a
 * target state. makeTransition moves a validation State along the edge and keeps repetition
 * counters. serialize writes the edge out. matches checks, during schema compilation, whether an
 * edge of a restricted content model (the argument) is allowed by this edge of the base content
 * model, returning null if so and a message otherwise. The nested singletons MaxOccursTerm and
 * MaxOccursParticle supply a marker term and particle for max-occurs transitions, which
 * DeterminizedState.reachableStates detects by type.
 */
using com.weldelia.config;
using com.weldelia.schema;
using com.weldelia.serialize;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace com.weldelia.schema.fsa
{
	public class Edge : Object
	{
		/// <summary>
		/// Singleton marker term with no data; callers recognise it with an is test.
		/// </summary>
		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		[Implements(new string[] { "com.weldelia.schema.Term" })]
		public class MaxOccursTerm : Object, Term
		{
			private static Edge.MaxOccursTerm THE_INSTANCE;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public static void RunStaticInitializer()
			{
			}

			public static Edge.MaxOccursTerm getInstance()
			{
				return Edge.MaxOccursTerm.THE_INSTANCE;
			}

			[LineNumberTable(400)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private MaxOccursTerm()
			{
			}

			[LineNumberTable(402)]
			static MaxOccursTerm()
			{
				Edge.MaxOccursTerm.THE_INSTANCE = new Edge.MaxOccursTerm();
			}
		}

		internal sealed class AccessToken : Object
		{
			internal AccessToken()
			{
				throw null;
			}
		}

		/// <summary>
		/// Singleton particle built with no configuration or source locator; the only behaviour
		/// defined here is getTerm, which returns the MaxOccursTerm singleton.
		/// </summary>
		[System.Serializable]
		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		public class MaxOccursParticle : ModelGroupParticle
		{
			private static Edge.MaxOccursParticle THE_INSTANCE;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public static void RunStaticInitializer()
			{
			}

			[LineNumberTable(new byte[]
			{
				161, 42, 104
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private MaxOccursParticle()
				: base((EnterpriseConfiguration)null, (SourceLocator)null)
			{
			}

			/// <summary>
			/// Takes an AccessToken but ignores it and delegates to the private constructor; the
			/// static MAX_OCCURS_PARTICLE field is built through it with a null token.
			/// </summary>
			[LineNumberTable(409)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Synthetic)]
			internal MaxOccursParticle(Edge.AccessToken token)
				: this()
			{
			}

			public static Edge.MaxOccursParticle getInstance()
			{
				return Edge.MaxOccursParticle.THE_INSTANCE;
			}

			[LineNumberTable(422)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override Term getTerm()
			{
				return Edge.MaxOccursTerm.getInstance();
			}

			[LineNumberTable(415)]
			static MaxOccursParticle()
			{
				Edge.MaxOccursParticle.THE_INSTANCE = new Edge.MaxOccursParticle();
			}

			[HideFromJava]
			protected MaxOccursParticle(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
			}
		}

		private Term term;

		private Particle particle;

		private AutomatonState targetState;

		/// <summary>
		/// Assigned once, in the static constructor.
		/// </summary>
		[Modifiers(Modifiers.Static | Modifiers.Final | Modifiers.Public)]
		public static Edge.MaxOccursParticle MAX_OCCURS_PARTICLE;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void RunStaticInitializer()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 159, 230, 161, 136
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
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

		[LineNumberTable(new byte[]
		{
			3, 104, 115, 142, 203, 109, 143
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		public virtual State makeTransition(State previousState)
		{
			// A CountingState means the previous state is counting repetitions. If this edge leads
			// back to the state being counted, the counter is incremented and that result is
			// returned. For example, a count of 2 on state S with this edge targeting S goes
			// through incrementCounter. Leaving for another state first calls testMinimumReached,
			// which can raise the declared ValidationException if too few repetitions occurred.
			if (previousState is CountingState)
			{
				if (((CountingState)(object)previousState).getUnderlyingState() == (object)targetState)
				{
					return ((CountingState)(object)previousState).incrementCounter();
				}
				((CountingState)(object)previousState).testMinimumReached();
			}
			// A target that needs counting is entered wrapped in a new CountingState whose count
			// starts at 1, for the occurrence just matched.
			if (targetState.requiresCounter())
			{
				return new CountingState(targetState, 1);
			}
			return targetState;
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

		[LineNumberTable(new byte[]
		{
			161, 16, 107, 125, 127, 16, 102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			// Writes an empty edge element holding the term's serializer id and the target state
			// number; the particle is not written.
			serializer.startElement("edge");
			serializer.emitAttribute("term", serializer.getId((SchemaComponent)term, false));
			serializer.emitAttribute("to", String.valueOf(targetState.getStateNumber()));
			serializer.endElement();
		}

		/// <summary>
		/// Here this is the edge from the base content model and de is the edge from the restricted
		/// one, as the messages show. Returns null when de is acceptable and an error message
		/// otherwise; some accepted cases also report a warning through the compiler.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			110, 110, 226, 69, 159, 38, 108, 108,
			103, 199, 112, 230, 70, 104, 104, 134, 125, 230,
			69, 99, 131, 104, 111, 172, 105, 105, 99, 130,
			103, 99, 99, 194, 100, 255, 35, 70, 159, 6,
			230, 70, 99, 99, 99, 99, 99, 99, 127, 5,
			105, 105, 104, 105, 104, 105, 134, 101, 127, 5,
			105, 105, 104, 105, 104, 105, 134, 101, 102, 166,
			102, 166, 102, 166, 111, 255, 17, 71, 159, 8,
			230, 69, 113, 230, 70, 105, 198, 226, 79, 159,
			38, 114, 104, 110, 98, 113, 121, 100, 223, 60,
			130, 104, 114, 100, 101, 130, 106, 130, 139, 255,
			70, 69, 130, 113, 121, 100, 130, 104, 114, 100,
			101, 130, 106, 130, 139, 255, 70, 69, 130, 130,
			122, 127, 4, 166, 126, 166, 130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string matches(Edge de, SchemaCompiler compiler)
		{
			// The same term object on both edges is accepted without any further checks.
			if (term == (object)de.term)
			{
				return null;
			}
			// Element against element with the same fingerprint: each property check below returns
			// on the first failure, in the order written.
			if (term is ElementDecl && de.term is ElementDecl && ((ElementDecl)(object)term).getFingerprint() == ((ElementDecl)(object)de.term).getFingerprint())
			{
				ElementDecl elementDecl = (ElementDecl)(object)term;
				ElementDecl elementDecl2 = (ElementDecl)(object)de.term;
				SchemaType type = elementDecl.getType();
				SchemaType schemaType = elementDecl2.getType();
				if (elementDecl2.isNillable() && !elementDecl.isNillable())
				{
					return "Element in derived type is nillable but element in base type is not";
				}
				if (elementDecl.getFixedValue() != null)
				{
					if (elementDecl2.getFixedValue() == null)
					{
						return "Element in base type has a fixed value, but element in derived type does not";
					}
					if (!Object.instancehelper_equals((object)elementDecl2.getFixedValue().getSchemaComparable(), (object)elementDecl.getFixedValue().getSchemaComparable()))
					{
						return "Element in derived type has a different fixed value from element in base type";
					}
				}
				bool flag = true;
				string text = null;
				// For a simple derived type, isTypeDerivationOK decides, and any message it
				// returns is appended to the error text below.
				if (schemaType.isSimpleType())
				{
					text = UserSimpleType.isTypeDerivationOK((SimpleType)(object)schemaType, type, 0);
					flag = text == null;
				}
				else
				{
					// Walks up the derived type's base chain, as long as each step has derivation
					// method 1, until it reaches a type the base considers the same. Example: if
					// T3 restricts T2 and T2 restricts T1, the base type, the loop goes T3, T2, T1
					// and succeeds. If any step has another method, or the chain runs out, the
					// check fails.
					while (!type.isSameType(schemaType))
					{
						if (schemaType.getDerivationMethod() != 1)
						{
							flag = false;
							break;
						}
						schemaType = schemaType.getBaseType();
						if (schemaType == null)
						{
							flag = false;
							break;
						}
					}
				}
				if (!flag)
				{
					return "Type of element in restricted content model is not validly derived from the type of the corresponding element in base content model" + ((text != null) ? (". " + text) : "");
				}
				if (elementDecl.getFixedValue() != null && !Object.instancehelper_equals((object)elementDecl.getFixedValue().getSchemaComparable(), (object)elementDecl2.getFixedValue().getSchemaComparable()))
				{
					return "Fixed value of element in base content model is not reflected in the corresponding element of the restricted content model";
				}
				// num to num3 count the unique, key and keyref references on the base element, and
				// num4 to num6 count the same kinds on the derived element; other constraint kinds
				// are not counted.
				int num = 0;
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				int num5 = 0;
				int num6 = 0;
				Iterator iterator = elementDecl.getIdentityConstraints().iterator();
				while (iterator.hasNext())
				{
					IdentityConstraintReference identityConstraintReference = (IdentityConstraintReference)(object)iterator.next();
					IdentityConstraint target = identityConstraintReference.getTarget();
					if (target is Unique)
					{
						num++;
					}
					else
					{
						if (target is Key)
						{
							num2++;
						}
						else
						{
							if (target is KeyRef)
							{
								num3++;
							}
						}
					}
				}
				iterator = elementDecl2.getIdentityConstraints().iterator();
				while (iterator.hasNext())
				{
					IdentityConstraintReference identityConstraintReference2 = (IdentityConstraintReference)(object)iterator.next();
					IdentityConstraint target2 = identityConstraintReference2.getTarget();
					if (target2 is Unique)
					{
						num4++;
					}
					else
					{
						if (target2 is Key)
						{
							num5++;
						}
						else
						{
							if (target2 is KeyRef)
							{
								num6++;
							}
						}
					}
				}
				// Only counts are compared: the derived element needs at least as many of each
				// kind. A base with one key and a derived element with none fails here.
				if (num > num4)
				{
					return "Element in base content model has a uniqueness constraint that is not present in the corresponding element of the restricted content model";
				}
				if (num2 > num5)
				{
					return "Element in base content model has a key constraint that is not present in the corresponding element of the restricted content model";
				}
				if (num3 > num6)
				{
					return "Element in base content model has a keyref constraint that is not present in the corresponding element of the restricted content model";
				}
				// Passing the counts does not prove the constraints agree, so any base constraint
				// still produces a warning.
				if (num > 0 || num2 > 0 || num3 > 0)
				{
					compiler.warning("Saxon is not able to verify that the identity constraints defined on element " + elementDecl.getDisplayName() + " are compatible between the base type and the derived type", elementDecl2);
				}
				// If the derived edge ends in a final state, the base edge must end in a final or
				// conditionally final state.
				if (de.getTargetState().isFinalState() && !getTargetState().isFinalState() && !getTargetState().isConditionallyFinalState())
				{
					return "Not final";
				}
				// Every block bit set on the base element must also be set on the derived one; for
				// example, base bits 0b011 against derived bits 0b001 leave 0b010 and fail.
				if ((elementDecl.getBlock() & ~elementDecl2.getBlock()) != 0)
				{
					return "Disallowed substitutions of element in restricted content model (@block) must be a superset of those in the base content model";
				}
				if (!elementDecl.hasSameTypeTable(elementDecl2))
				{
					return "The type table of the element in a restricted content model must be the same as the type table of the element in the base content model";
				}
				return null;
			}
			else
			{
				// A base wildcard that accepts the derived element's namespace: this branch
				// returns null in every case and reports problems only as warnings. A wildcard
				// whose namespace test fails drops through to the final No match.
				if (term is Wildcard && de.term is ElementDecl && ((Wildcard)(object)term).matches(((ElementDecl)(object)de.term).getTargetNamespace()))
				{
					string processContents = ((Wildcard)(object)term).getProcessContents();
					PreparedSchema preparedSchema = compiler.getPreparedSchema();
					if (String.instancehelper_equals(processContents, "skip"))
					{
						return null;
					}
					if (String.instancehelper_equals(processContents, "strict"))
					{
						// Strict: the derived element is checked against the global declaration
						// with the same fingerprint; a missing one only produces a warning.
						ElementDecl elementDecl3 = preparedSchema.getElementDecl(((ElementDecl)(object)de.term).getFingerprint());
						if (elementDecl3 == null)
						{
							string displayName = ((ElementDecl)(object)de.term).getDisplayName();
							compiler.warning("There is no global element declaration named " + Err.wrap(CharSequence.Cast(displayName)) + ", so the strict wildcard in the base type can never be satisfied", (ElementDecl)(object)de.term);
							return null;
						}
						SchemaType type2 = elementDecl3.getType();
						SchemaType schemaType2 = ((ElementDecl)(object)de.term).getType();
						// Climbs the derived element's type chain while each step uses derivation
						// method 1, comparing by reference with the global element's type;
						// reaching that type means the local declaration fits.
						while (schemaType2 != null)
						{
							if (schemaType2 == (object)type2)
							{
								return null;
							}
							if (schemaType2.getDerivationMethod() != 1)
							{
								break;
							}
							schemaType2 = schemaType2.getBaseType();
						}
						string displayName2 = ((ElementDecl)(object)de.term).getDisplayName();
						compiler.warning("The type of the local element declaration named " + Err.wrap(CharSequence.Cast(displayName2)) + " is not derived by restriction from that of the global element" + " with the same name, so the strict wildcard in the base type can never be satisfied", (ElementDecl)(object)de.term);
						return null;
					}
					else
					{
						if (String.instancehelper_equals(processContents, "lax"))
						{
							// Lax works like strict, except that a missing global declaration is
							// accepted silently.
							ElementDecl elementDecl4 = preparedSchema.getElementDecl(((ElementDecl)(object)de.term).getFingerprint());
							if (elementDecl4 == null)
							{
								return null;
							}
							SchemaType type3 = elementDecl4.getType();
							SchemaType schemaType3 = ((ElementDecl)(object)de.term).getType();
							while (schemaType3 != null)
							{
								if (schemaType3 == (object)type3)
								{
									return null;
								}
								if (schemaType3.getDerivationMethod() != 1)
								{
									break;
								}
								schemaType3 = schemaType3.getBaseType();
							}
							string displayName3 = ((ElementDecl)(object)de.term).getDisplayName();
							compiler.warning("The type of the local element declaration named " + Err.wrap(CharSequence.Cast(displayName3)) + " is not derived by restriction from that of the global element" + " with the same name, so the lax wildcard in the base type can never be satisfied", (ElementDecl)(object)de.term);
							return null;
						}
						// Any other processContents value is accepted without checks.
						return null;
					}
				}
				else
				{
					if (term is Wildcard && de.term is Wildcard)
					{
						// The derived wildcard's namespaces must be a subset of the base's, and
						// its processContents may not be less strict, judged by compareStrength
						// returning a positive value.
						if (!((Wildcard)(object)de.term).isSubset((Wildcard)(object)term, compiler.getNamePool()))
						{
							return "The xs:any wildcard in the restricted type allows namespaces that are not permitted by the wildcard in the base type";
						}
						if (((Wildcard)(object)term).compareStrength((Wildcard)(object)de.term) > 0)
						{
							return "The xs:any wildcard in the restricted type has a processContents that is less strict than the processContents in the base type";
						}
						return null;
					}
					else
					{
						// Any other pairing is rejected, such as elements with different
						// fingerprints, or an element in the base against a wildcard in the
						// restricted model.
						return "No match";
					}
				}
			}
		}

		[LineNumberTable(432)]
		static Edge()
		{
			Edge.MAX_OCCURS_PARTICLE = new Edge.MaxOccursParticle(null);
		}
	}
}
