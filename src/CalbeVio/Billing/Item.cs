/*
 * Describes one purchasable item as billing events deliver it, with the price kept as a string.
 * Its values are set only by the constructor or by subclasses.
 */
namespace CalbeVio.Billing
{
  public class Item
  {
    public Item(string identifier, ItemType type, string title, string description, string price)
    {
      Identifier = identifier;
      Type = type;
      Title = title;
      Description = description;
      Price = price;
    }

    public string Identifier { get; protected set; }
    public ItemType Type { get; protected set; }
    public string Title { get; protected set; }
    public string Description { get; protected set; }
    public string Price { get; protected set; }
  }
}
