//****************************************************************************
/// <summary>
/// What an incentivized ad or offer wall reports when it grants (or fails to grant) a reward. It is
/// handed by reference to the AdSystem reward listeners.
/// </summary>
public struct RewardInfo
{
	public string m_provider_name;		/// Ad network that delivered the reward, e.g. "Tapjoy".
	public string m_placement_alias;	/// Game-side name of the placement, e.g. "default_video".
	public string m_placement_id;		/// Network-side placement id, when known.
	public bool m_is_offerwall;			/// True for offer walls, false for videos.
	public int m_reward_amount;			/// Points granted; zero or less means nothing was granted.
	public string m_error;				/// Why the reward failed, or null.
	public string m_reward_name;		/// Network-side name of the reward currency, or null.

	public RewardInfo(string provider_name, string placement_alias, string placement_id, bool is_offerwall, int reward_amount, string error, string reward_name)
	{
		m_provider_name = provider_name;
		m_placement_alias = placement_alias;
		m_placement_id = placement_id;
		m_is_offerwall = is_offerwall;
		m_reward_amount = reward_amount;
		m_error = error;
		m_reward_name = reward_name;
	}
}
