/*
 * Reports whether the local clock is inside fixed seasonal windows, recomputed from the current
 * year on every property read.
 */
using UnityEngine;
using System;

public static class Holidays
{
    public static bool isHalloween
    {
        get
        {
            // The window runs from Oct 17 00:00 to Nov 1 00:00, both ends exclusive.
            DateTime halloween = new DateTime(DateTime.Now.Year, 10, 31);

            return DateTime.Now > halloween.AddDays(-14) && DateTime.Now < halloween.AddDays(1);
        }
    }

    public static bool isChristmas
    {
        get
        {
            DateTime xmas = new DateTime(DateTime.Now.Year, 12, 25);

            // The window runs from Dec 4 00:00 to Dec 26 00:00, both ends exclusive.
            return DateTime.Now > xmas.AddDays(-21) && DateTime.Now < xmas.AddDays(1);
        }
    }

    public static bool isEaster
    {
        get
        {
            // Fixed calendar dates, not derived from that year's Easter.
            DateTime easterStart = new DateTime(DateTime.Now.Year, 3, 13);
            DateTime easterEnd = new DateTime(DateTime.Now.Year, 4, 2);

            return DateTime.Now > easterStart && DateTime.Now < easterEnd;
        }
    }
}
