/// <summary>
/// Reuses PopupProductPack unchanged under its own popup type.
/// </summary>
public class PopupAdvisorProductKingdom : PopupProductPack
{
}
