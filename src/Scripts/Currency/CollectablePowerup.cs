// The menu and in-game powerup buttons name the collectable item the powerup uses.
public class CollectablePowerup : CollectableCurrencyItem
{
    public CollectablePowerup(Currency collected, Currency c, int refill, int purchase, string dN, string desc) : base(collected, c, refill, purchase, dN, desc)
    {
    }
}
