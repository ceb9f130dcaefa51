// An item the player keeps a count of (its own currency), bought purchaseAmount at a time with another currency.
public class CollectableCurrencyItem : CurrencyItem
{
    public string description { get; protected set; }
    public int purchaseAmount { get; protected set; }

    public int amount { get { return _collected.amount; } }
    public bool canPurchase { get { return refillCurrency.amount >= refillCost; } }

    protected Currency _collected;

    public CollectableCurrencyItem(Currency collected, Currency c, int refill, int purchase, string dN, string desc) : base(c, refill, dN)
    {
        _collected = collected;
        purchaseAmount = purchase;
        description = desc;
    }

    public override bool Purchase()
    {
        if (!base.Purchase())
            return false;

        _collected.Give(purchaseAmount);
        return true;
    }

    public void Use()
    {
        _collected.Spend(1);
    }
}
