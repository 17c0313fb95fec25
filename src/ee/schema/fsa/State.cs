namespace com.weldelia.ee.schema.fsa
{
	/// <summary>
	/// A state of the finite state machine that validates element content.
	/// </summary>
	public interface State
	{
		Edge getTransition(int token, UserComplexType type);

		bool isFinalState();

		java.util.Iterator getEdges();

		Edge[] getWildcardEdges();

		java.lang.CharSequence listAllowedElements();
	}
}
