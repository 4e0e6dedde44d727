/// <summary>
/// Text that rises from a building on the map (tap income, critical hits, trades); the text comes
/// in the choreography options. Each variant is its own prefab with its own look and depth.
/// </summary>
public class FlyoffBuildingText : FlyoffBase
{
}

public class FlyoffBuildingTextAdvisor : FlyoffBuildingText { }
public class FlyoffBuildingTextCriticalHit : FlyoffBuildingText { }
public class FlyoffBuildingTextCriticalHitAdvisor : FlyoffBuildingText { }
public class FlyoffBuildingTextCriticalHitLuckyEvent : FlyoffBuildingText { }
public class FlyoffBuildingTextCriticalHitMidasTap : FlyoffBuildingText { }
public class FlyoffBuildingTextCriticalHitMidasTapAdvisor : FlyoffBuildingText { }
public class FlyoffBuildingTextLuckyEvent : FlyoffBuildingText { }
public class FlyoffBuildingTextMidasTap : FlyoffBuildingText { }
public class FlyoffBuildingTextMidasTapAdvisor : FlyoffBuildingText { }
public class FlyoffBuildingTextTraded : FlyoffBuildingText { }
