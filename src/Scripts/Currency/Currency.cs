/*
 * Holds one integer amount saved under a key of a SaveFile. It is read when built and on Reload,
 * and written only by Save. Give and Spend report each change through onAmountChanged.
 */
using System;

public class Currency
{
    public int amount { get; protected set; }

    // called with the change in amount: positive when given, negative when spent
    public event Action<int> onAmountChanged;

    protected string _key;
    protected int _defaultAmount;

    public Currency(SaveFile file, string key, int defaultAmount, string displayName)
    {
        _key = key;
        _defaultAmount = defaultAmount;

        Reload(file);
    }

    public void Give(int a)
    {
        amount += a;

        if (onAmountChanged != null)
            onAmountChanged(a);
    }

    public bool Spend(int a)
    {
        // A short balance returns false and changes nothing. Spending exactly the amount is
        // allowed and leaves 0.
        if (a > amount)
            return false;

        amount -= a;

        if (onAmountChanged != null)
            onAmountChanged(-a);

        return true;
    }

    public void CopyFrom(Currency c)
    {
        // CopyFrom raises no onAmountChanged.
        amount = c.amount;
    }

    public void Reload(SaveFile file)
    {
        amount = file.GetInt(_key, _defaultAmount);
    }

    public void Save(SaveFile file)
    {
        file.SetInt(_key, amount);
    }
}
