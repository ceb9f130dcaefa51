/*
 * Tracks progress toward a level goal with cumulative tallies and per-turn tallies that grow
 * together. StartTurn clears the per-turn tallies, and Rewind subtracts them from the totals, so
 * StartTurn must come before each turn for Rewind to undo only that turn. The reader constructor
 * and Serialize use one field order: settings name, needed, then spawnCount. Progress counts are
 * not stored.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class LevelGoal : IGoal
{
    public int count { get; protected set; }
    public int rawCount { get; protected set; }
    public int turnCount { get; protected set; }
    public int rawTurnCount { get; protected set; }

    public int spawned { get; protected set; }

    public int needed;
    public int spawnCount;

    public UIGoalImage display { get; protected set; }

    public bool complete
    {
        get { return count >= needed; }
    }
    public int remaining
    {
        // Clamped at zero: needed 5 and count 7 give 0 rather than -2.
        get { return Mathf.Max(needed - count, 0); }
    }
    public int amountNeeded { get { return needed; } }

    public Color color { get { return settings.color; } }
    public Sprite sprite { get { return settings.sprite; } }
    public Sprite largeSprite { get { return settings.largeSprite; } }
    public LevelGoalSettings settings;

    public LevelGoal() { }

    public LevelGoal(BinaryReader reader)
    {
        settings = LevelGoalSettings.LoadSettings(reader.ReadString());
        needed = reader.ReadInt32();
        spawnCount = reader.ReadInt32();
    }
    
    public void SetDisplay(UIGoalImage d)
    {
        display = d;
    }

    public void Spawn()
    {
        spawned++;
    }

    public void CountPoints(int p, int r)
    {
        // p feeds the counted tallies and r the raw ones. With count 6 and p 3, count becomes 9
        // and turnCount grows by 3, which Rewind later takes back off.
        count += p;
        rawCount += r;

        turnCount += p;
        rawTurnCount += r;
    }

    public void CountBonus(int b)
    {
        count += b;
        rawCount += b;

        turnCount += b;
        rawTurnCount += b;
    }

    public void StartTurn()
    {
        turnCount = 0;
        rawTurnCount = 0;
    }

    public void Rewind()
    {
        // Turn tallies are left unchanged, so a second Rewind in the same turn subtracts them
        // again.
        count -= turnCount;
        rawCount -= rawTurnCount;
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(settings.name);
        writer.Write(needed);
        writer.Write(spawnCount);
    }
}
