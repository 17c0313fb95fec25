/*
 * Particle is an abstract schema particle that stores minOccurs/maxOccurs bounds and a vulnerable
 * flag, and leaves validation, compilation, fixup, serialization and per-element lookups to
 * subclasses. The static computeParticleCardinality turns a pair of bounds into an integer
 * cardinality code. getComponentAsFunction wraps the particle in a one-argument function. When
 * called with a property name, that function reads the particle's current state and returns the
 * matching value.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.schema
{
	[Implements(new string[] { "com.weldelia.ee.schema.UserSchemaComponent" })]
	public abstract class Particle : SimpleComponentReference, UserSchemaComponent, net.sf.saxon.type.SchemaComponent
	{
		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public abstract bool isPointless(ModelGroup mg);

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public abstract bool isEmptiable();

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public abstract bool validate(SchemaCompiler sc);

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public abstract net.sf.saxon.type.SchemaType getElementParticleType(int elementName);

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public abstract int getElementParticleCardinality(int elementName);

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public abstract bool containsElementWildcard();

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public abstract void gatherAllPermittedElements(net.sf.saxon.z.IntHashSet ihs, bool ignoreWildcards);

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public abstract void compile(SchemaCompiler sc);

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public abstract override bool fixup(SchemaCompiler sc);

		[Throws(new string[] { "net.sf.saxon.trans.XPathException", "net.sf.saxon.type.MissingComponentException" })]
		public abstract void serializeParticle(SchemaModelSerializer sms);

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public abstract Term getTerm();

		public int getMinOccurs()
		{
			return minOccurs;
		}

		public int getMaxOccurs()
		{
			return maxOccurs;
		}

		public void setVulnerable(bool vulnerable)
		{
			this.vulnerable = vulnerable;
		}

		// The base implementation does nothing, so a particle whose subclass does not override
		// this marks no sub-particles.
		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		public virtual void markVulnerableSubParticles()
		{
		}

		public void setMinOccurs(int minOccurs)
		{
			// The value is stored without any check, so callers must keep it consistent with
			// maxOccurs themselves.
			this.minOccurs = minOccurs;
		}

		public void setMaxOccurs(int maxOccurs)
		{
			// Stored unchecked; -1 (UNBOUNDED) means no upper limit both in
			// computeParticleCardinality and in the property function.
			this.maxOccurs = maxOccurs;
		}

		[LineNumberTable(new byte[] { 159, 169, 232, 69, 231, 69, 231, 72 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Particle()
		{
			// A new particle defaults to exactly one occurrence, bounds (1, 1), and is not
			// vulnerable until the setters change it.
			maxOccurs = 1;
			minOccurs = 1;
			vulnerable = false;
		}

		public bool isVulnerable()
		{
			return vulnerable;
		}

		public static int computeParticleCardinality(int minOccurs, int maxOccurs)
		{
			// UNBOUNDED (-1) and any maxOccurs above 1 both count as repeating. For example, (0,
			// -1) fails the next test and returns 57344.
			if (maxOccurs == -1 || maxOccurs > 1)
			{
				if (minOccurs >= 1)
				{
					// Repeating with minOccurs 1 or more, for example (1, -1), (1, 5) or (2, -1), gives this code.
					// A minOccurs of 0 gives the next one.
					return 49152;
				}
				return 57344;
			}
			else
			{
				// With maxOccurs 1, (0, 1) returns 24576, while (1, 1) or any other minOccurs
				// returns 16384.
				if (maxOccurs == 1)
				{
					if (minOccurs == 0)
					{
						return 24576;
					}
					return 16384;
				}
			}
			// Reached only when maxOccurs is 0 or a negative other than -1. For example, (0, 0)
			// returns 0.
			return 0;
		}

		[LineNumberTable(new byte[] { 160, 170, 231, 87 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.Function getComponentAsFunction()
		{
			// The callable holds a reference to this particle, so each call reads the bounds and
			// term as they are at call time.
			Particle.ComponentCallable callable = new Particle.ComponentCallable(this);
			// Arity 1: the single argument is the name of the property to look up.
			return new net.sf.saxon.functions.CallableFunction(1, callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[EnclosingMethod(null, "getComponentAsFunction", "()Lnet.sf.saxon.om.Function;")]
		[SpecialName]
		internal class ComponentCallable : java.lang.Object, net.sf.saxon.expr.Callable
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Particle particle;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(284)]
			internal ComponentCallable(Particle particle)
			{
				this.particle = particle;
			}

			[LineNumberTable(new byte[] { 160, 172, 110, 159, 160, 96, 157, 142, 159, 0, 110, 157, 191, 0, 152 })]
			[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				// Only the string value of the first item in the first argument is used as the
				// property name.
				string stringValue = arguments[0].head().getStringValue();
				string text = stringValue;
				int propertyIndex = -1;
				// The case labels must equal the Java String.hashCode of each property name. The
				// equals check inside each case guards against hash collisions, and any
				// unrecognised name leaves propertyIndex at -1.
				switch (java.lang.String.instancehelper_hashCode(text))
				{
				case -706008171:
					if (java.lang.String.instancehelper_equals(text, "min occurs"))
					{
						propertyIndex = 2;
					}
					break;
				case 3556460:
					if (java.lang.String.instancehelper_equals(text, "term"))
					{
						propertyIndex = 4;
					}
					break;
				case 94742904:
					if (java.lang.String.instancehelper_equals(text, "class"))
					{
						propertyIndex = 0;
					}
					break;
				case 1116959811:
					if (java.lang.String.instancehelper_equals(text, "max occurs"))
					{
						propertyIndex = 3;
					}
					break;
				case 1683336114:
					if (java.lang.String.instancehelper_equals(text, "implementation"))
					{
						propertyIndex = 1;
					}
					break;
				}
				java.lang.CharSequence charSequence;
				// The index chosen above selects the result type: a string for class, the particle
				// itself for implementation, integers for the bounds, and a nested function for
				// term.
				switch (propertyIndex)
				{
				case 0:
					charSequence = java.lang.CharSequence.Cast("Particle");
					return new net.sf.saxon.value.StringValue(charSequence);
				case 1:
					return new net.sf.saxon.value.ObjectValue(particle);
				case 2:
					return new net.sf.saxon.value.Int64Value((long)particle.getMinOccurs(), net.sf.saxon.type.BuiltInAtomicType.INTEGER, false);
				case 3:
					// Any negative maxOccurs, UNBOUNDED included, is reported as the string
					// "unbounded". A maxOccurs of 5 instead yields the integer 5.
					if (particle.getMaxOccurs() < 0)
					{
						charSequence = java.lang.CharSequence.Cast("unbounded");
						return new net.sf.saxon.value.StringValue(charSequence);
					}
					return new net.sf.saxon.value.Int64Value((long)particle.getMaxOccurs(), net.sf.saxon.type.BuiltInAtomicType.INTEGER, false);
				case 4:
					// Delegating to the term's own component function lets a caller walk from the
					// particle into its term with the same property-name interface.
					return ((net.sf.saxon.type.SchemaComponent)(object)particle.getTerm()).getComponentAsFunction();
				}
				// An unrecognised property name yields an empty sequence rather than an error.
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}

		// The sentinel stored in maxOccurs for a particle with no upper limit.
		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public const int UNBOUNDED = -1;

		private int maxOccurs;

		private int minOccurs;

		// Written only by setVulnerable and read only by isVulnerable in this class.
		private bool vulnerable;
	}
}
