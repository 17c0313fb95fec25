using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.schema {
	using Location = net.sf.saxon.expr.parser.Location;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using BuiltInType = net.sf.saxon.type.BuiltInType;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SourceLocator = javax.xml.transform.SourceLocator;
	using Locator = org.xml.sax.Locator;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;

	/// <summary>
	/// Used to identify a component in a prepared schema
	/// </summary>
	[ImplementsAttribute(new string[] { "com.weldelia.ee.schema.ComponentReference" })]
	public class TypeReference : SchemaStructure, ComponentReference, Location, SourceLocator, Locator {
		private StructuredQName qName;

		private int fingerprint;
		private bool dangling;
		private SchemaType target;


		/// <param name="fingerprint">   of the target component </param>
		/// <param name="config">        the configuration </param>
		/// <param name="locator">       the location of the reference </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 183, 104, 103, 114, 99, 135, 104, 140, 105 })]
		public TypeReference(int fingerprint, EnterpriseConfiguration config, SourceLocator locator) {
			this.fingerprint = fingerprint;
			// The name is looked up once here and kept. Resolution by tryToResolve uses this name,
			// not the fingerprint.
			qName = config.getNamePool().getStructuredQName(fingerprint);
			if (locator != null) {
				setLocator(locator);
			}
			// Fingerprints below 1024 denote built-in types and are bound at once, without any
			// schema lookup.
			if (fingerprint < 1024) {
				setTarget(BuiltInType.getSchemaType(fingerprint));
			}
			setConfiguration(config);
		}

		/// <summary>
		/// Get the target component. </summary>
		/// <returns> the target component if it has already been resolved. Otherwise a MissingComponentException is thrown. </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		[LineNumberTable(new byte[] { 62, 104, 140, 109, 113, 99, 167 })]
		public virtual SchemaComponent getTarget() {
			if (target == null) {
				throw new MissingComponentExceptionImpl(this);
			}
			// A SimpleTypeDefinition is swapped for its UserSimpleType once that exists, and the
			// swap is kept for later calls. Until then the definition itself is returned.
			if (target is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition) {
				UserSimpleType type = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)target).getSimpleType();
				if (type != null)
				{
					target = type;
				}
			}

			return target;
		}
		
		public virtual void setTarget(SchemaType target) {
			this.target = target;
		}

		public virtual int getTargetFingerprint() {
			return fingerprint;
		}

		public virtual bool isDangling() {
			return dangling;
		}

		/// <summary>
		/// Attempt to resolve the target name in the context of the given schema. </summary>
		/// <param name="compiler">  the schema compiler </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 80, 104, 104, 151, 104, 156, 104, 167 })]
		public virtual void tryToResolve(SchemaCompiler compiler) {
			// A dangling reference is never looked up again. The search tries the schema being
			// compiled first, then the configuration's super schema. Only when both miss is the
			// reference marked dangling.
			if (!dangling) {
				if (target == null) {
					target = compiler.getPreparedSchema().getType(qName);
				}
				if (target == null) {
					target = getConfiguration().getSuperSchema().getType(qName);
				}
				if (target == null) {
					dangling = true;
				}
			}
		}

		public virtual bool isResolved() {
			return target != null;
		}

		/// <summary>
		/// Test whether this type reference refers to a user-defined
		/// anonymous type.
		/// </summary>
		/// <returns> true if the target type is an anonymous type </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(98)]
		public virtual bool isAnonymousType() {
			// Built-in fingerprints below 1024 never count as anonymous, whatever their name.
			// Other targets count only when their name is in the anonymous-type namespace.
			return getTargetFingerprint() > 1023 && getTargetComponentName().hasURI("http://ns.weldelia.com/anonymous-type");
		}

		/// <summary>
		/// Get the name of the target component, if this is a named component.
		/// </summary>
		/// <returns> the name of the target </returns>

		public virtual StructuredQName getTargetComponentName() {
			return qName;
		}

		public virtual int getSymbolSpace() {
			return 803;
		}

	}
}
