/*
 * Represents a schema notation declaration: a name code plus optional public and system
 * identifiers. fixup and validate always succeed and elaborate does nothing. serialize writes a
 * notation element with whichever identifiers are set, and getComponentAsFunction exposes the
 * notation as a function item.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using com.weldelia.functions.hof;
using com.weldelia;
using com.weldelia.config;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.schema {
	[Serializable]
	[Implements(new string[] { "com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.SerializableSchemaComponent" })]
    public class Notation : SchemaStructure, SchemaComponent, UserSchemaComponent, SerializableSchemaComponent
	{
		// Null when absent, in which case serialize omits it.
		private string notationSystemId;

		private int nameCode;

		private string notationPublicId;

		[LineNumberTable(new byte[] { 160, 64, 231, 92 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual FunctionItem getComponentAsFunction()
		{
			// Binds a callable to this notation and wraps it in a function item with the shared
			// component function type.
			NotationFunctionCallable callable = new NotationFunctionCallable(this);
			return new CallableFunctionItem(null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public virtual int getFingerprint()
		{
			// Low 20 bits of the name code, e.g. 0x300005 gives 5.
			return nameCode & 1048575;
		}

		[LineNumberTable((ushort) 121)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getTargetNamespace()
		{
			return getConfiguration().getNamePool().getURI(nameCode);
		}

		[LineNumberTable((ushort) 112)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getName()
		{
			return getConfiguration().getNamePool().getLocalName(nameCode);
		}

		public virtual string getNotationSystemId()
		{
			return notationSystemId;
		}

		public virtual string getNotationPublicId()
		{
			return notationPublicId;
		}

		[LineNumberTable(new byte[]
		{
			159, 188, 104, 103, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Notation(EnterpriseConfiguration config, SourceLocator locator)
		{
			// A configuration is needed because getName and getTargetNamespace resolve nameCode
			// through its name pool.
			setConfiguration(config);
			setLocator(locator);
		}

		public virtual void setNameCode(int nameCode)
		{
			this.nameCode = nameCode;
		}

		public virtual void setNotationSystemId(string systemId)
		{
			notationSystemId = systemId;
		}

		public virtual void setNotationPublicId(string publicId)
		{
			notationPublicId = publicId;
		}

		public virtual bool validate(SchemaCompiler compiler)
		{
			// No rules are checked, so any notation passes.
			return true;
		}

		[LineNumberTable(new byte[]
		{
			90, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.type.SchemaException"
		})]
		public override bool fixup(SchemaCompiler compiler)
		{
			// Records the fixup status and succeeds without resolving anything.
			setFixupStatus(3);
			return true;
		}

		public override void elaborate(SchemaCompiler compiler)
		{
		}

		[LineNumberTable(new byte[]
		{
			110, 105, 107, 108, 113, 118, 145, 104, 145, 104,
			145, 134
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			string id = serializer.getId(this, true);
			serializer.startElement("notation");
			serializer.emitAttribute("id", id);
			serializer.emitAttribute("name", getName());
			// An empty namespace is treated like a missing one and omitted.
			if (getTargetNamespace() != null && global::java.lang.String.instancehelper_length(getTargetNamespace()) > 0)
			{
				serializer.emitAttribute("targetNamespace", getTargetNamespace());
			}
			// Public and system identifiers are each optional and are written only when set.
			if (notationPublicId != null)
			{
				serializer.emitAttribute("publicId", notationPublicId);
			}
			if (notationSystemId != null)
			{
				serializer.emitAttribute("systemId", notationSystemId);
			}
			serializer.endElement();
		}

		[HideFromJava]
		protected Notation(SerializationInfo _param1, StreamingContext _param2) : base(_param1, _param2)
		{
		}
	}
}
