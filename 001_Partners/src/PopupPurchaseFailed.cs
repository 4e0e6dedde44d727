/// <summary>
/// Purchase-failed popup relying entirely on PopupBase, adding no members.
/// </summary>
public class PopupPurchaseFailed : PopupBase
{
}
