/// <summary>
/// Resource icons flying over popups and the map to the resource's counter: soft currency of
/// each lineage (01 plain, 02 with Midas Tap), prestige currency of each lineage (00) and lucky
/// event income. Each is its own prefab.
/// </summary>
public class FlyoffPopupCurrencySoftA01 : FlyoffBase { }
public class FlyoffPopupCurrencySoftA02 : FlyoffBase { }
public class FlyoffPopupCurrencySoftB01 : FlyoffBase { }
public class FlyoffPopupCurrencySoftB02 : FlyoffBase { }
public class FlyoffPopupCurrencySoftC01 : FlyoffBase { }
public class FlyoffPopupCurrencySoftC02 : FlyoffBase { }
public class FlyoffPopupCurrencyPrestigeA00 : FlyoffBase { }
public class FlyoffPopupCurrencyPrestigeB00 : FlyoffBase { }
public class FlyoffPopupCurrencyPrestigeC00 : FlyoffBase { }
public class FlyoffPopupLuckyEvent : FlyoffBase { }
