using System;
using System.Runtime.Serialization;
using com.weldelia.config;
using net.sf.saxon.value;
using IKVM.Attributes;
using IKVM.Runtime;
using System.Runtime.CompilerServices;

namespace com.weldelia.schema
{
	/// <summary> This class holds schema components from a single namespace that
	/// have been compiled into a form that is suitable for implementing schema
	/// validation on documents.
	/// </summary>
	
	[Serializable]
	public class SingleNamespaceSchema:PreparedSchema
	{
		/// <summary>
		/// Holds whatever string was passed to the constructor, but the setter stores a
		/// whitespace-trimmed copy.
		/// </summary>
		private System.String targetNamespace;
		
		virtual public System.String getTargetNamespace()
		{
			return targetNamespace;
		}
		
		[LineNumberTableAttribute(new byte[] { 159, 160, 105, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SingleNamespaceSchema(EnterpriseConfiguration config, System.String targetNamespace)
			: base(config)
		{
			// Stored as given, without the trimming the setter applies.
			this.targetNamespace = targetNamespace;
		}
		
		[LineNumberTableAttribute(new byte[] { 159, 172, 124 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void setTargetNamespace(System.String targetNamespace)
		{
			// Trims whitespace so a namespace read from an attribute value compares equal to the
			// same namespace written without surrounding spaces.
			this.targetNamespace = Whitespace.trim(targetNamespace);
		}

        /// <summary>
        /// Serialization constructor; the target namespace is not restored here, so it relies on
        /// the base class for any state it needs.
        /// </summary>
        [HideFromJava]
		protected SingleNamespaceSchema(SerializationInfo A_1, StreamingContext A_2) : base(A_1, A_2)
		{
		}
	}
}
