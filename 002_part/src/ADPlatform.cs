/// <summary>
/// Two matching contracts, one for interstitial ads and one for incentivized ads: each can cache or
/// show by placement, query its cache, and take app pause, unpause and quit calls.
/// </summary>
public interface IInterstitial
{
  void show(string placement_alias, string placement_id);

  void cache(string placement_alias, string placement_id);

  /// <summary>
  /// Takes only the placement id, with no alias.
  /// </summary>
  bool has_cached(string placement_id);

  void on_pause();

  void on_unpause();

  void on_quit();
}

public interface IIncentivized
{
  void show(string placement_alias, string placement_id);

  void cache(string placement_alias, string placement_id);

  bool has_cached(string placement_id);

  void on_pause();

  void on_unpause();

  void on_quit();
}
