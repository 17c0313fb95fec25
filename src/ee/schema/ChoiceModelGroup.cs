/*
 * Answers schema-compilation questions for an xs:choice model group by walking the inherited
 * contentModel list of particles. It reports when the group can match empty content and when it is
 * pointless, and marks particles as vulnerable. Validation rejects a nested xs:all before
 * deferring to the base ModelGroup checks.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.type;
using net.sf.saxon.z;
using java.lang;
using java.util;
using org.xml.sax;

namespace com.weldelia.ee.schema
{
public class ChoiceModelGroup : ModelGroup
	{

		[LineNumberTable(10)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChoiceModelGroup() : 
		
				base()
		{
		}

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[LineNumberTable(new byte[]
		{
			159,
			162,
			127,
			1,
			104,
			130,
			98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isEmptiable()
		{
			// A choice is emptiable if any one alternative is, so the loop returns true at the
			// first emptiable particle; an empty content model falls through to false.
			Iterator particles = (base.contentModel).iterator();
			while (particles.hasNext())
			{
				Particle particle = (Particle)particles.next();
				if (particle.isEmptiable())
				{
					return true;
				}
			}
			return false;
		}

		[LineNumberTable(new byte[]
		{
			159,
			176,
			115,
			52
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isPointless(ModelGroup container)
		{
			// The group counts as pointless with no alternatives, with exactly one alternative, or
			// when it sits directly inside another choice.
			return base.contentModel.isEmpty() || base.contentModel.size() == 1 || container is ChoiceModelGroup
			? true
			: false;
		}

		[Throws(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[LineNumberTable(new byte[]
		{
			159,
			130,
			98,
			99,
			127,
			1,
			103,
			130,
			127,
			1,
			104,
			134,
			98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void markVulnerableSubParticles(bool isRepeatable)
		{
			// When the group can repeat, every direct alternative is marked vulnerable first.
			if (isRepeatable)
			{
				Iterator iterator = base.contentModel.iterator();
				while (iterator.hasNext())
				{
					Particle particle = (Particle)iterator.next();
					particle.setVulnerable(true);
				}
			}

			// This second pass runs whether or not the group repeats, so nested groups always get
			// their own marking.
			Iterator particles = base.contentModel.iterator();
			while (particles.hasNext())
			{
				Particle particle = (Particle)particles.next();
				// Only model-group particles are recursed into.
				if (particle is ModelGroupParticle)
				{
					particle.markVulnerableSubParticles();
				}
			}
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTable(new byte[]
		{
			19,
			105,
			108,
			130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool validate(SchemaCompiler compiler)
		{
			// On a nested xs:all the error is reported and false is returned, so base.validate is
			// skipped.
			if (containsAll(false))
			{
				compiler.error("An <xs:choice> model group must not contain an <xs:all> model group", this);
				return false;
			}

			return base.validate(compiler);
		}

		public override string getCompositorName()
		{
			return "choice";
		}

	}
} //namespace com.weldelia.ee.schema
