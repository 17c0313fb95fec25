// Stand-in for the base engine's SchemaComponent: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface SchemaComponent
	{
		// The function type of the property functions that components hand out; the stand-in has
		// no function types of its own, so it holds none.
		public static readonly FunctionItemType COMPONENT_FUNCTION_TYPE = null;

		SchemaComponent.ValidationStatus getValidationStatus();

		int getRedefinitionLevel();

		net.sf.saxon.om.Function getComponentAsFunction();

		public enum ValidationStatus
		{
			UNVALIDATED,
			VALIDATING,
			VALIDATED,
			INVALID,
			INCOMPLETE,
			VALID
		}

		public const int INVALID = 1;

		public const int UNVALIDATED = 2;

		public const int VALIDATED = 3;

		public const int VALIDATING = 4;
	}
}
