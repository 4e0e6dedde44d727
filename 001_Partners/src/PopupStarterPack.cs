/// <summary>
/// Shows the product-pack popup for StarterPack.Product, forwarding the UI show source or
/// Untracked.
/// </summary>
public class PopupStarterPack : PopupProductPack
{
    #region Methods
    public override void show(params object[] args)
    {
        base.show(StarterPack.Product, GameHelperTycoon.get_enum(args, UIShowSource.Untracked));
    }
    #endregion
}
