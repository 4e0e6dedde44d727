// Stand-in for the maker's shared library: ABTestManager, here a plain local manager with no server.
// There are no remote tests or groups: variables come from ABVariables and the local overrides file,
// and the test state the game advances to is only recorded.
public class ABTestManager
{
	public enum VariableValueType
	{
		Current,
		Cached,
	}

	#region Properties
	public string CurrentState { get; private set; }
	#endregion

	#region Methods
	public void advance_to_state(string state)
	{
		CurrentState = state;
	}
	#endregion
}
