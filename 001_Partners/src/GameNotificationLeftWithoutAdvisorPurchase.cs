/// <summary>
/// Decides whether the left-without-advisor-purchase notification may be scheduled: its A/B flag
/// must be on and the player must currently afford at least one advisor gacha spin priced in soft
/// currency.
/// </summary>
public class GameNotificationLeftWithoutAdvisorPurchase : GameNotificationImmediate
{
    public override string AlertTypeId { get { return EnumCache.NOTIFICATION_TYPE[NotificationType.LeftWithoutAdvisorPurchase]; } }
    public override NotificationType NotificationType { get { return NotificationType.LeftWithoutAdvisorPurchase; } }
    public override bool IsSchedulable
    {
        get
        {
            if (!ABVariables.NOTIFICATIONS_LEFT_WITHOUT_ADVISOR_PURCHASE.Value)
            {
                return false;
            }

            ProductAdvisorGachaSpin[] advisor_spin_products = ProductManager.ProductsAdvisorGachaSpin;
            for (int a = 0; a < advisor_spin_products.Length; a++)
            {
                ProductAdvisorGachaSpin advisor_spin_product = advisor_spin_products[a];
                // Spins priced in any other currency never make the notification schedulable.
                if (!PlayerResourceManager.is_currency_soft(advisor_spin_product.Price.PlayerResourceType))
                {
                    continue;
                }
                if (!PlayerResourceManager.has_amount(advisor_spin_product.Price))
                {
                    continue;
                }
                // The first affordable soft-currency spin is enough; later products are not
                // checked.
                return true;
            }
            return false;
        }
    }
}
