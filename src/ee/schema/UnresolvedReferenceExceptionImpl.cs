namespace com.weldelia.ee.schema
{

	using System;
	using System.Runtime.CompilerServices;
	using StreamingContext = System.Runtime.Serialization.StreamingContext;
	using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
	using Configuration = net.sf.saxon.Configuration;
	using UnresolvedReferenceException = net.sf.saxon.type.UnresolvedReferenceException;

	/// <summary>
	/// This class holds information about a reference that could not be resolved.
	/// </summary>
	/// <seealso cref= UnresolvedReferenceException </seealso>
	[Serializable]
	public class UnresolvedReferenceExceptionImpl : UnresolvedReferenceException
	{
		private ComponentReference reference;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ref"> the component reference that could not be resolved </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnresolvedReferenceExceptionImpl(ComponentReference @ref) : base("Unresolved reference to schema component")
		{
			this.reference = @ref;
		}

		/// <summary>
		/// Get the component reference that could not be resolved </summary>
		/// <returns> the component reference </returns>
		public virtual ComponentReference getComponentReference()
		{
			return reference;
		}

		/// <summary>
		/// Get a message describing the error condition: the kind and name of the referenced
		/// component, and the line number and system identifier where the reference occurs.
		/// </summary>
		/// <returns> a message explaining the problem </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getMessage()
		{
			try {
				// Any failure while building the detailed text, such as a missing configuration,
				// falls back to the fixed message given to the base constructor.
				string kind = SymbolSpace.getSymbolSpaceName(reference.getSymbolSpace());
				string name = reference.getTargetComponentName().getClarkName();
				// For example: "The schema contains an unresolved reference to type {ns}local at
				// line 12 in file.xsd".
				return "The schema contains an unresolved reference to " + kind + ' ' + name + " at line " + reference.getLineNumber() + " in " + reference.getSystemId();
			} catch (Exception) {
				// no action, fall through and return the standard message
				return base.getMessage();
			}
		}
	}

}
