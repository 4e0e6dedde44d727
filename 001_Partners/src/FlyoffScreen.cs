/// <summary>
/// Flyoffs at screen depth: special resources flying to their counters (crate keys, premium,
/// gold empire and festival currency), the lucky event icon, and texts rising over the screen
/// (the text comes in the choreography options). Each is its own prefab.
/// </summary>
public class FlyoffScreenCrateKey : FlyoffBase { }
public class FlyoffScreenCurrencyFestival : FlyoffBase { }
public class FlyoffScreenCurrencyGoldEmpire : FlyoffBase { }
public class FlyoffScreenCurrencyPremium : FlyoffBase { }
public class FlyoffScreenLuckyEvent : FlyoffBase { }
public class FlyoffScreenTextUp : FlyoffBase { }
public class FlyoffScreenTextUpLuckyEvent : FlyoffBase { }
