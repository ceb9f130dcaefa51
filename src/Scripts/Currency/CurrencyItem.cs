/// <summary>
/// Something bought with a currency: Purchase spends refillCost of refillCurrency and returns
/// whether that worked, and subclasses add what the purchase gives.
/// </summary>
public class CurrencyItem
{
    public Currency refillCurrency { get; protected set; }
    public int refillCost { get; protected set; }
    public string displayName { get; protected set; }

    public CurrencyItem(Currency c, int refill, string dN)
    {
        refillCurrency = c;
        refillCost = refill;
        displayName = dN;
    }

    public virtual bool Purchase()
    {
        return refillCurrency.Spend(refillCost);
    }
}
