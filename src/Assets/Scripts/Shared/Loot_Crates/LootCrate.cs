/*
 * A time-limited offer of a store item; expired and timeRemaining compare against the current UTC
 * time, so timeRemaining turns negative after expiry.
 */
using UnityEngine;
using System;

public class LootCrate
{
    public StoreItem			item					{	get; protected set;		}
    public DateTime				expirationTime			{	get; protected set;		}

    public bool					expired					{	get { return DateTime.UtcNow > expirationTime;					}	}

    public TimeSpan				timeRemaining			{	get { return expirationTime - DateTime.UtcNow;					}	}

    public LootCrate(StoreItem item, DateTime expirationTime)
    {
        this.item						= item;
        this.expirationTime				= expirationTime;
    }
}
