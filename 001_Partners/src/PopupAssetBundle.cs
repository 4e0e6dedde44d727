/// <summary>
/// Confirmation popup that forces a download of the asset bundle a pending festival or tournament
/// needs. The festival is checked first; if neither is waiting, confirming only dismisses.
/// </summary>
public class PopupAssetBundle : PopupBase
{
    public void on_confirm_click()
    {
        dismiss();

        if (FestivalManager.IsWaitingForAssetBundle)
        {
            AssetBundleManager.force_download_asset_bundle(FestivalManager.ASSET_BUNDLE_TYPE[FestivalManager.ActiveFestival]);
        }
        else if (TournamentManager.IsWaitingForAssetBundle)
        {
            AssetBundleManager.force_download_asset_bundle(AssetBundleType.Tournaments);
        }
    }
}
