/// <summary>
/// Prices a refill as refillCost plus incrementCount times refillIncrement; cost 50, increment 10
/// and count 3 give 80. Purchase spends that sum from refillCurrency, and CheckCanPurchase compares
/// it with the currency's amount.
/// </summary>
public class IncrementalCurrencyItem : CurrencyItem
{
    public int refillIncrement { get; protected set; }

    public IncrementalCurrencyItem(Currency c, int refill, int increment, string dN) : base(c, refill, dN)
    {
        refillIncrement = increment;
    }


    public virtual bool Purchase(int incrementCount)
    {
        return refillCurrency.Spend(refillCost + incrementCount * refillIncrement);
    }

    public virtual bool CheckCanPurchase(int incrementCount)
    {
        return refillCost + (incrementCount * refillIncrement) <= refillCurrency.amount;
    }

    public virtual int GetTotalRefillCost(int incrementCount)
    {
        return refillCost + incrementCount * refillIncrement;
    }
}
