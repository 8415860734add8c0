/*
 * Whether a purchasable item is consumable or non-consumable.
 */
namespace CalbeVio.Billing
{
    public enum ItemType
    {
        Consumable,
        NonConsumable
    }
}
