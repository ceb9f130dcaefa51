/*
 * Keeps energy, and the time the next point comes back, in a SaveFile under key and key plus
 * rechargeKey. Missed recharges are caught up in the constructor and in every Update. Purchase
 * spends the refill currency through the base class, then fills energy to the maximum.
 */
using System;

// Lives: one is used per level played and one comes back every rechargeRate seconds, up to maxEnergy.
// The time the next one comes back is saved, so lives keep recharging while the game is closed.
public class EnergySystem : CurrencyItem
{
    public const string rechargeKey = "_recharge";

    public int energy { get; protected set; }
    public int maxEnergy { get; protected set; }
    public int rechargeRate { get; protected set; }

    public bool energyFull { get { return energy >= maxEnergy; } }
    public bool energyEmpty { get { return energy <= 0; } }
    /// <summary>
    /// Zero once full. While recharging it can go negative until Update catches up.
    /// </summary>
    public TimeSpan rechargeTimer { get { return energyFull ? TimeSpan.Zero : _rechargeTarget - DateTime.UtcNow; } }

    protected SaveFile _file;
    protected string _key;
    protected DateTime _rechargeTarget;
    protected bool _canOverfill;

    public EnergySystem(SaveFile file, string key, int max, int rechargeSeconds, Currency c, int refill, string dN, bool canOverfill) : base(c, refill, dN)
    {
        _file = file;
        _key = key;
        _canOverfill = canOverfill;
        maxEnergy = max;
        rechargeRate = rechargeSeconds;

        // With nothing saved, energy starts full and the recharge target is one period from now.
        energy = _file.GetInt(_key, maxEnergy);
        _rechargeTarget = _file.GetDateTime(_key + rechargeKey, DateTime.UtcNow.AddSeconds(rechargeRate));

        Update();
    }

    public void Update()
    {
        // Adds one point per whole period passed and stops at maxEnergy. For example, with rate
        // 600, energy 2 of 5 and a target 25 minutes ago, targets at -25, -15 and -5 minutes each
        // add a point, ending at 5.
        while (!energyFull && _rechargeTarget <= DateTime.UtcNow)
        {
            energy++;
            _rechargeTarget = _rechargeTarget.AddSeconds(rechargeRate);
        }
    }

    public void Use()
    {
        // While full, the timer is idle, so the first recharge counts from this use. Otherwise the
        // running countdown continues.
        if (energyFull)
            _rechargeTarget = DateTime.UtcNow.AddSeconds(rechargeRate);

        energy--;
    }

    public void Give()
    {
        // With canOverfill, a gift can push energy above maxEnergy. energyFull then stays true,
        // and recharging waits until energy drops back below the maximum.
        if (_canOverfill || !energyFull)
            energy++;
    }

    public void Cheat()
    {
        energy = maxEnergy;
    }

    public override bool Purchase()
    {
        if (!base.Purchase())
            return false;

        Cheat();
        return true;
    }

    /// <summary>
    /// Only stores the values in _file; nothing here writes the file to disk.
    /// </summary>
    public void Save()
    {
        _file.SetInt(_key, energy);
        _file.SetDateTime(_key + rechargeKey, _rechargeTarget);
    }
}
