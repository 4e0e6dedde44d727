/// <summary>
/// Names the apps a value can refer to; NONE comes first, so it equals zero and is the default for
/// an unset field.
/// </summary>
public enum AppType
{
  NONE,
  DogRacer,
  HorseFrenzy,
  CoinDozer,
  CoinDozerPro,
  CoinDozerHalloween,
  CoinDozerHalloweenPro,
  CoinDozerSeasons,
  CoinDozerSeasonsPro,
  CoinDozerWorldTour,
  CoinDozerWorldTourPro,
  CookieDozer,
  CookieDozerPro,
  CookieDozerThanksgiving,
  FrogToss,
  Paplinko,
  PrizeClaw,
  PrizeClawSeasons,
  Songz,
  Moviez,
  Slotz,
  TermsOfService,
  PrivacyPolicy,
  PrizeClawTwo,
  CoinDozerPirates,
  BrickBreakerHero,
  CoinDozerCasino,
  TapsToRiches,
  CoinDozerHaunted,
}
