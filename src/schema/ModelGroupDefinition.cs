/*
 * Represents a named model group definition: a model group with a name code, a source location
 * and, when it redefines an earlier group, a link to that group. Validation is guarded by a status
 * so that repeated calls reuse the first result, and it requires the group to have content. For a
 * redefinition, it checks that the new group is a valid restriction of the old one by wrapping
 * each in a temporary complex type and testing subsumption, before delegating to the base
 * ModelGroup checks. It also reports circular group references and serializes itself together with
 * its particles.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using com.weldelia.functions.hof;
using com.weldelia;
using com.weldelia.config;
using com.weldelia.schema;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.schema {
	[Serializable]
	[Implements(new string[] { "com.weldelia.schema.SerializableSchemaComponent" })]
    public class ModelGroupDefinition : ModelGroup, SerializableSchemaComponent {
        private int nameCode;
        // Set for redefinitions; when non-null, validate checks that this group restricts the one
        // it redefines.
        private ModelGroupDefinition redefinedModelGroupDefinition;

		[LineNumberTable(new byte[] { 160, 127, 231, 82 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FunctionItem getComponentAsFunction() {
			// Binds a callable to this definition and wraps it in a function item with the shared
			// component function type.
			ModelGroupDefinitionFunctionCallable callable = new ModelGroupDefinitionFunctionCallable(this);
			return new CallableFunctionItem(null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[LineNumberTable((ushort) 28)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		internal static FunctionItem InvokeComponentAsFunction(ModelGroupDefinition definition)
		{
			// Gives other code access to the base ModelGroup implementation, bypassing this
			// class's override of getComponentAsFunction.
			return definition.GetBaseComponentAsFunction();
		}

		public virtual int getFingerprint()
		{
			// Low 20 bits of the name code; getName and getTargetNamespace instead pass the full
			// code to the name pool.
			return nameCode & 1048575;
		}

		[LineNumberTable((ushort) 88)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getTargetNamespace()
		{
			return getConfiguration().getNamePool().getURI(nameCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort) 209)]
		public virtual bool isSameGroup(ModelGroupDefinition other)
		{
			// Two definitions are the same group if they are one object, or if fingerprint, line,
			// column and system URI all match, so distinct objects built from the same name and
			// source position compare equal.
			if ((object) this != other &&
			    (getFingerprint() != other.getFingerprint() || getLineNumber() != other.getLineNumber() ||
			     getColumnNumber() != other.getColumnNumber() || !UserDefinedType.isSameURI(getSystemId(), other.getSystemId()))) return false;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort) 80)]
		public virtual string getName()
		{
			return getConfiguration().getNamePool().getLocalName(nameCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 190, 104, 103, 103
		})]
		public ModelGroupDefinition(EnterpriseConfiguration config, SourceLocator locator)
		{
			setLocator(locator);
			setConfiguration(config);
		}

		public virtual void setRedefinedModelGroupDefinition(ModelGroupDefinition other)
		{
			redefinedModelGroupDefinition = other;
		}

		public virtual int getNameCode()
		{
			return nameCode;
		}

		public virtual void setNameCode(int nameCode)
		{
			this.nameCode = nameCode;
		}

		[LineNumberTable(new byte[]
		{
			46, 127, 1, 104, 130, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		public override bool isEmptiable()
		{
			// True only when every particle is emptiable; a group with no particles counts as
			// emptiable.
			global::java.util.Iterator iterator = getParticles().iterator();
			while (iterator.hasNext())
			{
				Particle particle = (Particle) iterator.next();
				if (!particle.isEmptiable())
				{
					return false;
				}
			}
			return true;
		}

		[LineNumberTable((ushort) 112)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isPointless(ModelGroup container)
		{
			// The group is pointless when it holds zero or one particle.
			return (contentModel.isEmpty() || contentModel.size() == 1);
		}

		[LineNumberTable(new byte[]
		{
			78, 105, 223, 48, 109, 141, 104
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		public override void lookForCycles(global::java.util.Stack references, SchemaCompiler compiler)
		{
			// Finding this definition already on the references stack is reported as a circular
			// definition.
			if (((global::java.util.Vector) references).contains(this))
			{
				object displayName = getConfiguration().getNamePool().getDisplayName(getFingerprint());
				string str =
					new global::java.lang.StringBuilder().append("The definition of group ")
						.append(Err.wrap(global::java.lang.CharSequence.Cast(displayName))).append(" is circular")
						.toString();
				// The content model is replaced with an empty list before throwing, so later
				// traversal of this group finds no particles.
				contentModel = new global::java.util.ArrayList(20);
				throw new net.sf.saxon.type.SchemaException(str, (SourceLocator) this);
			}
			// Otherwise the check is delegated to the base class with the same stack.
			base.lookForCycles(references, compiler);
		}

		[LineNumberTable(new byte[]
		{
			95, 130, 191, 2, 130, 226, 70, 103, 117, 102,
			104, 103, 226, 72, 107, 114, 107, 109, 110, 104,
			104, 103, 103, 104, 115, 110, 109, 105, 104, 104,
			105, 107, 100, 159, 24, 162, 106, 109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException"
		})]
		public override bool validate(SchemaCompiler compiler)
		{
			int success = 1;
			// Status 2 is set on entry and treated as success, so a recursive reference reached
			// during validation returns true instead of recursing. Statuses 3 and 4 replay a
			// finished result of true or false.
			switch (getValidationStatus())
			{
				case 3:
					return true;
				case 4:
					return false;
				case 2:
					return true;
				default:
					setValidationStatus(2);
					// A missing or empty content model fails at once with status 4, skipping both
					// the redefinition check and the base checks.
					if (contentModel == null || contentModel.isEmpty())
					{
						string text = "The group should contain 'all' or 'sequence' or 'choice'";
						compiler.error(text, this);
						setValidationStatus(4);
						return false;
					}
					if (redefinedModelGroupDefinition != null)
					{
						// Both temporary complex types share one base type reference targeting
						// AnyType, so they differ only in their particle: one wraps this group,
						// the other wraps the redefined group.
						TypeReference typeReference = new TypeReference(
							572, getConfiguration(), this);
						typeReference.setTarget(
							AnyType.getInstance());
						UserComplexType userComplexType = new UserComplexType(
							compiler.getConfiguration(), this);
						ModelGroupParticle modelGroupParticle = new ModelGroupParticle(
							compiler.getConfiguration(), (SourceLocator) null);
						modelGroupParticle.setTarget(this);
						userComplexType.setParticle(modelGroupParticle);
						userComplexType.setVariety(2);
						userComplexType.setBaseTypeReference(
							typeReference);
						userComplexType.validate(compiler);
						UserComplexType userComplexType2 = new UserComplexType(
							compiler.getConfiguration(),
							redefinedModelGroupDefinition);
						ModelGroupParticle modelGroupParticle2 = new ModelGroupParticle(
							compiler.getConfiguration(), (SourceLocator) null);
						modelGroupParticle2.setTarget(
							redefinedModelGroupDefinition);
						userComplexType2.setParticle(modelGroupParticle2);
						userComplexType2.setVariety(2);
						userComplexType2.setBaseTypeReference(
							typeReference);
						userComplexType2.validate(compiler);
						// A non-null result is the reason the restriction fails, and it is
						// appended to the error message.
						string text2 = userComplexType.isSubsumedBy(userComplexType2,
							compiler);
						if (text2 != null)
						{
							compiler.error(
								new global::java.lang.StringBuilder().append("Group ").append(getName())
									.append(" is not a valid restriction of the group that it redefines. ")
									.append(text2).toString(), this);
							success = 0;
						}
					}
					// Base validation runs even after a failed restriction check, and the bitwise
					// AND keeps success only if both passed.
					success &= (base.validate(compiler) ? 1 : 0);
					setValidationStatus((success != 0) ? 3 : 4);
					return success != 0;
			}
		}

		[LineNumberTable(new byte[]
		{
			160, 109, 105, 107, 108, 113, 118, 145, 127, 1,
			103, 98, 102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public override void serialize(SchemaModelSerializer serializer)
		{
			string id = serializer.getId(this, true);
			serializer.startElement("modelGroupDefinition");
			serializer.emitAttribute("id", id);
			serializer.emitAttribute("name", getName());
			// targetNamespace is written only when it is non-null and non-empty.
			if (getTargetNamespace() != null && global::java.lang.String.instancehelper_length(getTargetNamespace()) > 0)
			{
				serializer.emitAttribute("targetNamespace", getTargetNamespace());
			}
			// Each particle serializes itself inside the modelGroupDefinition element, in
			// content-model order.
			global::java.util.Iterator iterator = getParticles().iterator();
			while (iterator.hasNext())
			{
				Particle particle = (Particle) iterator.next();
				particle.serializeParticle(serializer);
			}
			serializer.endElement();
		}

		public override string getCompositorName()
		{
			return "modelGroupDefinition";
		}

		internal FunctionItem GetBaseComponentAsFunction()
		{
			return base.getComponentAsFunction();
		}

		[HideFromJava]
		protected ModelGroupDefinition(SerializationInfo _param1, StreamingContext _param2) : base(_param1, _param2)
		{
		}
	}
}
